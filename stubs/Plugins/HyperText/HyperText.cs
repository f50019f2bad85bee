// Stand-in for Candlelight's HyperText (Candlelight.UI.HyperText, HyperTextStyles): a text component with shared styles.
using UnityEngine;
using UnityEngine.UI;

namespace Candlelight.UI
{
    /// <summary>Style asset shared by many texts; the font size is the one setting src/ changes.</summary>
    public class HyperTextStyles : ScriptableObject
    {
        public int FontSize = 14;
    }

    /// <summary>A Text whose markup (links, tags) is kept as written.</summary>
    public class HyperText : Text
    {
    }
}
