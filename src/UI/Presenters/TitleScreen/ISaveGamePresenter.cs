/*
 * Contract for one save game entry. InitSaveGameProperties fills the captain, location, save time
 * and version as strings, and the text fields and controls object are exposed.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface ISaveGamePresenter : IPresenter
    {
        void InitSaveGameProperties(string captainsName, string location, string savedOn, string gameVersion);
        GameObject ControlsObject { get; }
        HyperText CaptainsName { get; }
        HyperText Details { get; }
    }
}
