// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: selection state.
// Stand-in only: the host clicks with SendPointerClick (down, up, click).

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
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
            // Disabling the current system leaves current null even while another event system is
            // enabled, whereas Unity falls back to the next enabled one.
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
            // A nested call made during a selection is dropped silently here, whereas Unity logs
            // an error before it returns.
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

        private static void ResetStatics()
        {
            _current = null;
        }

        private static PointerEventData NewPointerData(GameObject target)
        {
            return new PointerEventData(_current) { pointerPress = target, clickCount = 1 };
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
    }
}
