using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
    /// <summary>
    /// Debug window that exposes container transforms for stat, date, quality and warp editors, and
    /// turns its buttons into click streams.
    /// </summary>
    public class DebugPresenter : Presenter, IDebugPresenter
    {
        public RectTransform GenericStatAdjustContainer;
        public RectTransform DateAdjusterContainer;
        public RectTransform QualitiesFilterList;
        public RectTransform QualitiesPossessedList;
        public RectTransform WarpPointsList;
        public Button RepositoriesButton;
        public Button RefreshButton;
        public Button GenerateWorldButton;
        public Button RefreshWarpButton;
        public Text DetailsText;

        public override string PrefabPath { get { return "Prefabs/UI/Views/Debug/DebugWindow"; } }

        /// <summary>
        /// Disposing destroys the whole window GameObject, so any view handed out from it goes too.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public RectTransform GenericEditor()
        {
            return GenericStatAdjustContainer;
        }

        public RectTransform DateEditor()
        {
            return DateAdjusterContainer;
        }

        public RectTransform GetQualityList()
        {
            return QualitiesFilterList;
        }

        public RectTransform GetQPosList()
        {
            return QualitiesPossessedList;
        }

        public RectTransform GetWarpList()
        {
            return WarpPointsList;
        }

        /// <summary>
        /// Each read builds a new click observable; a caller has to subscribe to the value it gets
        /// back.
        /// </summary>
        public IObservable<Unit> UpdateRepositories
        {
            get { return RepositoriesButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> Refresh
        {
            get { return RefreshButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> SpawnWorld
        {
            get { return GenerateWorldButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> RefreshWarp
        {
            get { return RefreshWarpButton.OnClickAsObservable(); }
        }

        /// <summary>
        /// Setting and area are dereferenced without checks and must not be null; only the event
        /// may be null, which shows as "none".
        /// </summary>
        public void SetupDetails(Setting setting, Area area, global::Priderel.Core.Event theEvent)
        {
            DetailsText.text = "<b>Setting: </b> " + setting.Name + "\n<b>Area: </b> " + area.Name + "\n<b>AtEvent: </b> ";
            if (theEvent == null)
            {
                DetailsText.text += "<i>none</i>";
            }
            else
            {
                // Shows the event name followed by its id in brackets, for example "Storm (42)".
                DetailsText.text += theEvent.Name + " ("+theEvent.Id+")";
            }
        }
    }
}
