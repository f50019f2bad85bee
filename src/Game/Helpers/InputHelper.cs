/*
 * Replaces control tokens in text with sprite tags for the keys bound to those controls. The
 * readable key name for each control comes from the player input.
 */
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using System;
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class InputHelper
    {
        /// <summary>
        /// string.Replace matches these keys exactly and case-sensitively, so text must spell each
        /// token as written here.
        /// </summary>
        private static Dictionary<string, ControlOption> _inputs = new Dictionary<string, ControlOption>
        {
            { "[Interact]", ControlOption.Interact },
            { "[scout]" , ControlOption.Scout },
            { "[fire1]" , ControlOption.Fire1 },
            { "[fire2]" , ControlOption.Fire2 }
        };

        public static string ReplaceInputTokens(this string content, IPlayerInput input)
        {
            foreach (var replacement in _inputs)
            {
                content = content.Replace(replacement.Key, GetKeyDescription(input.ReturnReadableKeyname(replacement.Value)));
            }
            return content;
        }

        private static string GetKeyDescription(string key)
        {
            // Wraps the lower-cased key name in a sprite tag, e.g. "E" gives <sprite
            // name="key_e">.
            return "<sprite name=\"key_" + key.ToLower() + "\">";
        }
    }
}
