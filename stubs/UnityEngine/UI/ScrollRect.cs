// Stand-in for Unity's UnityEngine.UI.ScrollRect: its settings (no content movement).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public bool vertical = true;
    }
}
