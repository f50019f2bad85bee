// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: selection and pointer state.
// Stand-in only: the host sends pointer input with SendPointerEnter/Exit/Down/Up/Click and SendSubmit/SendCancel.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private static GameObject _hovered;
        private GameObject _selected;
        private bool _selecting;

        static EventSystem()
        {
            EngineLoop.Resetting += ResetStatics;
        }

        public static EventSystem current
        {
            get { return _current; }
            set { _current = value; }
        }

        [System.NonSerialized] public GameObject firstSelectedGameObject;

        public bool sendNavigationEvents = true;

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        public bool alreadySelecting
        {
            get { return _selecting; }
        }

        protected override void OnEnable()
        {
            if (_current == null)
            {
                _current = this;
            }
        }

        protected override void Start()
        {
            if (firstSelectedGameObject != null && _selected == null)
            {
                SetSelectedGameObject(firstSelectedGameObject);
            }
        }

        protected override void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting || selected == _selected)
            {
                return;
            }
            _selecting = true;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.deselectHandler);
            _selected = selected;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.selectHandler);
            _selecting = false;
        }

        /// <summary>True while the pointer is over a UI object (one the host sent SendPointerEnter to).</summary>
        public bool IsPointerOverGameObject()
        {
            return _hovered != null && _hovered.activeInHierarchy;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
        }

        /// <summary>Stand-in only: the object the pointer is over, or null.</summary>
        public static GameObject hoveredGameObject
        {
            get { return _hovered; }
        }

        private static void ResetStatics()
        {
            _current = null;
            _hovered = null;
        }

        private static PointerEventData NewPointerData(GameObject target)
        {
            return new PointerEventData(_current) { pointerEnter = _hovered, pointerPress = target, clickCount = 1 };
        }

        /// <summary>Stand-in only: moves the pointer onto target; exit goes to the objects left, enter to those entered (Unity's hierarchy rule).</summary>
        public static void SendPointerEnter(GameObject target)
        {
            var oldChain = Chain(_hovered);
            var newChain = Chain(target);
            _hovered = target;
            var data = NewPointerData(null);
            foreach (var go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                }
            }
            foreach (var go in newChain)
            {
                if (!oldChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                }
            }
        }

        /// <summary>Stand-in only: moves the pointer off target (off everything when target is null or hovered).</summary>
        public static void SendPointerExit(GameObject target = null)
        {
            if (target == null || Chain(_hovered).Contains(target))
            {
                SendPointerEnter(null);
            }
        }

        /// <summary>Stand-in only: presses on target (null: on empty space), clearing a selection elsewhere. Returns the object that took the press.</summary>
        public static GameObject SendPointerDown(GameObject target)
        {
            if (_current != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != _current._selected)
            {
                _current.SetSelectedGameObject(null);
            }
            var press = ExecuteEvents.ExecuteHierarchy(target, NewPointerData(target), ExecuteEvents.pointerDownHandler);
            return press != null ? press : ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
        }

        /// <summary>Stand-in only: releases on target; sends the click when it lands on the pressed object.</summary>
        public static void SendPointerUp(GameObject target, GameObject pressed)
        {
            var data = NewPointerData(pressed);
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (clickHandler != null && clickHandler == pressed)
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>Stand-in only: a full click (down, up, click) on target, e.g. a Button's GameObject.</summary>
        public static void SendPointerClick(GameObject target)
        {
            SendPointerUp(target, SendPointerDown(target));
        }

        /// <summary>Stand-in only: the submit key on the selected object (or target when given).</summary>
        public static bool SendSubmit(GameObject target = null)
        {
            var go = target != null ? target : _current?._selected;
            return ExecuteEvents.ExecuteHierarchy(go, new BaseEventData(_current), ExecuteEvents.submitHandler) != null;
        }

        /// <summary>Stand-in only: the cancel key on the selected object (or target when given).</summary>
        public static bool SendCancel(GameObject target = null)
        {
            var go = target != null ? target : _current?._selected;
            return ExecuteEvents.ExecuteHierarchy(go, new BaseEventData(_current), ExecuteEvents.cancelHandler) != null;
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                list.Add(t.gameObject);
            }
            return list;
        }
    }
}
