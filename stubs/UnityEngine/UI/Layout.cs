// Stand-in for Unity's UnityEngine.UI layout groups: settings only, no layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment;
    }

    public class HorizontalLayoutGroup : LayoutGroup { }
}
