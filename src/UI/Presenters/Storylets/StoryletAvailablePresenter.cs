/*
 * Fills the panel that lists an area's available storylets with the area title and description. It
 * disposes any previous event previews before reuse. When there are no events, it appends an
 * italic note saying nothing is available.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	public class StoryletAvailablePresenter : PanelPresenter, IStoryletAvailablePresenter
    {
        public HyperText Title;
        public HyperText Description;
        public List<IEventPreviewPresenter> EventPreviews = new List<IEventPreviewPresenter>();

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StoryletAvailable"; }
        }

        public void Initialize(Area area, bool noEvents)
        {
            // Dispose on EventPreviewPresenter destroys each card's GameObject. Clearing the list
            // afterwards drops the now-destroyed references.
            if (EventPreviews.Any())
            {
                EventPreviews.ForEach(x => x.Dispose());
                EventPreviews.Clear();
            }

            Title.text = area.Name;
            Description.text = area.Description;
            if (noEvents)
            {
                // The blank-line separator is added only when there is a description. Description
                // "A quiet street" becomes "A quiet street\n\n<i>No stories…</i>", and an empty
                // description yields just the italic note.
                if (!string.IsNullOrEmpty(Description.text))
                {
                    Description.text += "\n\n";
                }
                Description.text += "<i>No stories available here at this time.</i>";
            }
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Always true for this panel.
        /// </summary>
        public override bool HasSecondary
        {
            get { return true; }
        }
    }
}
