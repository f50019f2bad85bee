// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshPro (text components; no rendering).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A graphic holding text; its colour is the Graphic's.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
    }

    /// <summary>Text placed in the world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
