// Stand-in for Candlelight's HyperText (Candlelight.UI.HyperText, HyperTextStyles): a text component with shared styles.
using UnityEngine;
using UnityEngine.UI;

namespace Candlelight
{
    /// <summary>The package's root namespace, which src/ imports; the members it uses live in Candlelight.UI.</summary>
    public static class CandlelightPackage
    {
    }
}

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
