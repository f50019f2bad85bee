/*
 * Builds modal alerts: each method creates a message presenter on the director's modal layer, sets
 * its title and text, and adds buttons through the button factory, wiring each click with a UniRx
 * subscription. Basic adds a single close button. WithTwoButtons adds a close button and then an
 * action button, and a click on the action button hands the action to the director's crossfade and
 * closes the alert.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers {
    public class AlertController : Controller, IAlertController {
        private readonly IPresenterFactory<IAlertMessagePresenter> _messageFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IUIDirector _director;

        public AlertController(
            IPresenterFactory<IAlertMessagePresenter> messageFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory) {
            _messageFactory = messageFactory;
            _buttonFactory = buttonFactory;
        }

        public void Basic(string title, string message) {
            var alert = _messageFactory.Create(Director.Modal);
            alert.Init(title, message);
            var button = _buttonFactory.Create(alert.ButtonContainer());
            button.ButtonText = "Close";
            button.WhenClickButton.Subscribe(x => {
                alert.Close();
            });
        }

        public void WithTwoButtons(string title, string message, string buttonMessage, Action buttonAction, string closeButton) {
            var alert = _messageFactory.Create(Director.Modal);
            alert.Init(title, message);
            var button = _buttonFactory.Create(alert.ButtonContainer());
            // Both button labels fall back to defaults when given null or empty text.
            button.ButtonText = string.IsNullOrEmpty(closeButton) ? "Close" : closeButton;
            button.WhenClickButton.Subscribe(x => {
                alert.Close();
            });
            // The action button is created after the close button, so it is added to the container
            // second.
            var actionButton = _buttonFactory.Create(alert.ButtonContainer());
            actionButton.ButtonText = string.IsNullOrEmpty(buttonMessage) ? "Okay" : buttonMessage;
            actionButton.WhenClickButton.Subscribe(x => {
                ActionThenClose(buttonAction, alert);
            });
        }

        private void ActionThenClose(Action actionToExecute, IAlertMessagePresenter alertPresenter) {
            // The action is not called here but handed to Director.Crossfade, and the alert closes
            // straight afterwards without waiting for it.
            Director.Crossfade(2, actionToExecute);
            alertPresenter.Close();
        }
    }
}
