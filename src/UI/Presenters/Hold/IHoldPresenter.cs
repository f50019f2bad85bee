/*
 * Contract for the hold panel, which is initialised from the ship's presentation data. It exposes
 * RectTransform containers for the diagram, hold and prospect contents so callers can place child
 * views there. It also takes occupied and maximum hold plus three enhancement pairs, and exposes
 * its jettison and close buttons.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface IHoldPresenter : IPanelPresenter
    {
        void Initialise(PossessionPresentation shipPresentation);
        void SetOccupiedHold(int current, int max);
        void SetEnhancements(KeyValuePair<int, int> quarters, KeyValuePair<int, int> hold, KeyValuePair<int, int> hull);
        RectTransform GetDiagramContainer();
        RectTransform GetHoldContainer();
        RectTransform GetProspectContainer();
        Button JettisonButton { get; }
        Button CloseButton { get; }
    }
}
