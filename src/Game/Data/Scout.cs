/*
 * ScriptableObject asset holding the settings of one scout, matched to its quality by QualityId;
 * new assets start with the field defaults set here.
 */
using Priderel.Core.Attributes;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    [CreateAssetMenu(fileName = "Scout", menuName = "Galdelio Objects/Equipment/Scout/Scout", order = 12)]
    [Serializable]
    public class Scout : ScriptableObject
    {
        public int QualityId;
        public GameObject AnimationPrefab;
        public Detail Detail = Detail.Perceptive;
        public float SearchRadius = 10000f;
        public float TimeTaken = 1f;
        public int ReturnedLandmarks = 3;
        public string SomethingFound = "Something Found";
        public string NothingFound = "Nothing Found";
    }
}
