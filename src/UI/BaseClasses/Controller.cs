/*
 * Base for UI controllers that receives the UI director and alert controller by property
 * injection.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.BaseClasses
{
    public abstract class Controller : IController
    {        
        [Inject]
        public IUIDirector Director { get; set; }

        [Inject]
        public IAlertController Alerter { get; set; }
    }
}
