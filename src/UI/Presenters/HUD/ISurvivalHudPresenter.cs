/*
 * Contract for the survival HUD. Init seeds the fuel, supplies, condition, terror, hull, crew and
 * quarters readouts and the docked state in one call. After that, callers adjust single figures
 * through the settable properties and the Update and Trigger methods.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
    public interface ISurvivalHudPresenter : IPresenter
    {
        /// <summary>
        /// Fuel and supplies take both a starting amount and a fraction for their bars;
        /// isPlayerDocked says whether the locomotive is in port.
        /// </summary>
        void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies, int startingCondition, int startingTerror, bool isPlayerDocked, int startingHull, int startingMaxHull, int startingCrew, int startingQuarters);
        void UpdateFuelPercentage(float percentage);
        void UpdateSuppliesPercentage(float percentage);
        /// <summary>
        /// UpdateHull and UpdateCrew take no arguments, unlike the percentage updates, so any new
        /// values must reach the presenter beforehand, for example through the settable properties.
        /// </summary>
        void UpdateHull();
        void UpdateCrew();
        int Fuel { get; set; }
        int Supplies { get; set; }
        int Condition { get; set; }
        int Hull { get; set; }
        int MaxHull { get; set; }
        int Hold { get; set; }
        int OccupiedHold { get; set; }
        int Heat { get; set; }
        int Crew { get; set; }
        int Quarters { get; set; }
        void UpdateTerrorPercentage(int terrorLevel);
        void TriggerTerrorWarning(bool terrorIncreased);
        void TriggerHullWarning(bool hullDamaged);
        /// <summary>
        /// Takes the whole list of manifest effects in one call rather than one effect at a time.
        /// </summary>
        void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects);
        /// <summary>
        /// Hide and show form a pair for the whole HUD object.
        /// </summary>
        void HideHUDUiObject();
        void ShowHUDUiObject();
    }
}
