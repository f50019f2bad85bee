/*
 * Shows and hides a panel through actions supplied by SetToggleFunctions, falling back to
 * activating or deactivating the GameObject. CurrentLocation holds the panel's order slot.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.BaseClasses
{
    public abstract class PanelPresenter : Presenter, IPanelPresenter
    {
        private Action _show;
        private Action _hide;

        private PanelOrder _currentLocation;

        public PanelOrder CurrentLocation { get { return _currentLocation; } set { _currentLocation = value; } }

        public abstract bool HasSecondary { get; }
        
        public void Show()
        {
            if (_show != null)
                _show();
            else
                gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (_hide != null)
                _hide();
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Each action is checked separately, so a null for one falls back to SetActive in that
        /// direction only.
        /// </summary>
        public void SetToggleFunctions(Action show, Action hide)
        {
            _show = show;
            _hide = hide;
        }
    }
}
