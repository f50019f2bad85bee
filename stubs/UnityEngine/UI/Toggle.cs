// Stand-in for Unity's UnityEngine.UI Toggle: on/off state firing onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool _isOn;
        [NonSerialized] private ToggleEvent _onValueChanged;

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged ?? (_onValueChanged = new ToggleEvent()); }
            set { _onValueChanged = value; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // There is no toggle group here, while in Unity switching a grouped toggle on
                // switches the others off, and a group can forbid all being off.
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(_isOn);
            }
        }

        /// <summary>Flips the toggle, when active and interactable; returns whether it did.</summary>
        private bool InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            isOn = !isOn;
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }
}
