// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshPro (text components; no rendering).
using System.Linq;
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
        public float fontSize = 36f;

        public Color faceColor { get; set; } = Color.white;

        /// <summary>Local extent of the text as of the last ForceMeshUpdate (half an em per character, one per line).</summary>
        public Bounds bounds { get; private set; }

        public void ForceMeshUpdate()
        {
            var lines = text.Split('\n');
            var size = new Vector3(lines.Max(l => l.Length) * fontSize * 0.5f, lines.Length * fontSize, 0f);
            bounds = new Bounds(Vector3.zero, size);
        }
    }
}
