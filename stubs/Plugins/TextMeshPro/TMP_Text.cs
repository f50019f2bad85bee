// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshPro and TextMeshProUGUI (text components; no rendering).
using UnityEngine;

namespace TMPro
{
    /// <summary>Holds the text and its colour.</summary>
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField]
        private string m_text = string.Empty;

        [SerializeField]
        private Color m_fontColor = Color.white;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public float alpha
        {
            get { return m_fontColor.a; }
            set { m_fontColor.a = value; }
        }
    }

    /// <summary>Text placed in the world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>Text placed on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
