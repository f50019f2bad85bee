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

    /// <summary>Text placed in the world; its bounds are estimated at one unit a character, one line high.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        public Color faceColor { get; set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(text.Length, 1f, 0f));
        public void ForceMeshUpdate() { }
    }
}
