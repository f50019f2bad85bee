/*
 * Holds shared green, orange and red challenge colours in static fields, which are mutable rather
 * than readonly.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Colors {
    public static class UIColors {
        public static Color ChallengeGreen = new Color(0.54f, 0.78f, 0.42f);
        public static Color ChallengeOrange = new Color(0.83f, 0.53f, 0.2f);
        public static Color ChallengeRed = new Color(0.8f, 0.23f, 0.23f);
    }
}
