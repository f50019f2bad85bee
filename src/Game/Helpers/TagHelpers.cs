/*
 * Extension methods that check whether a GameObject's or Component's Unity tag equals the name of
 * a TagName value. If reading the tag throws, the error is logged and false is returned.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class TagHelpers
    {
        public static bool HasTag(this GameObject taggableObject, TagName tag)
        {
            try
            {
                // Compares with the enum member's name, so the Unity tag must be spelled exactly
                // like that member.
                return taggableObject.tag == tag.ToString();
            }
            catch(System.Exception e)
            {
                Debug.Log("Error in tag match" + e.Message);
            }
            return false;
        }

        public static bool HasTag(this Component taggableObject, TagName tag)
        {
            try
            {
                return taggableObject.tag == tag.ToString();
            }
            catch (System.Exception e)
            {
                Debug.Log("Error in tag match" + e.Message);
            }
            return false;
        }
    }
}
