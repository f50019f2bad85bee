/*
 * Shows one dock button in world space above a given dock, and RemoveDockingButton destroys that
 * button and clears the reference.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class DockingUIController : Controller, IDockingUIController
    {
        private readonly IPresenterFactory<IDockButtonPresenter> _dockButtonPresenterFactory;

        IDockButtonPresenter _dockButton;

        public DockingUIController(IPresenterFactory<IDockButtonPresenter> dockButtonPresenterFactory)
        {
            _dockButtonPresenterFactory = dockButtonPresenterFactory;
        }

        public void DisplayDockingButton(GameObject dock)
        {
            _dockButton = _dockButtonPresenterFactory.Create(Director.World, string.Empty);

            // Placed 300 units above the dock at z = 1, e.g. a dock at (50, 20) puts the button at
            // (50, 320, 1).
            _dockButton.Trans.position = new Vector3(dock.transform.position.x, dock.transform.position.y + 300f, 1);
        }

        public void RemoveDockingButton()
        {
            _dockButton.Destroy();
            _dockButton = null;
        }
    }
}
