/*
 * Drives the survival HUD by having every property setter store its value and redraw its own text
 * or bar at once, so callers only assign values. Hull and MaxHull share UpdateHull, and Crew and
 * Quarters share UpdateCrew. Heat, Hold, OccupiedHold and PlayerIsDocked all pass through
 * UpdateOther, which shows the hold while docked and the heat otherwise, in the same title, text
 * and bar. Echo bars take fractions, while the percent fields keep rounded whole numbers for the
 * tooltips. Init seeds every value and binds tooltip callbacks that read the current state each
 * time they are shown. The two warning methods switch their glow animations only when the warning
 * state changes.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Utilities;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class SurvivalHudPresenter : Presenter, ISurvivalHudPresenter
	{
		public EchoBar FuelEchoBar;
		public Text FuelValueText;
		public EchoBar SuppliesEchoBar;
		public Text SuppliesValueText;
		public EchoBar TerrorEchoBar;
		public BoolAnimationTrigger TerrorGlow;
		public Text ConditionValueText;
		public Image HullBarImage;
		public BoolAnimationTrigger HullGlow;
		public Text HullValueText;
		public Image OtherBarImage;
		public Text OtherValueTitle;
		public Text OtherValueText;
		public Text CrewValueText;
		public HUDEffectGridPresenter EffectsGrid;
		
		private bool _playerIsDocked;

		private int _fuel;
		/// <summary>
		/// Whole-number percentage left in the current fuel barrel, written by UpdateFuelPercentage
		/// and read by FuelTooltip.
		/// </summary>
		public int _fuelPercent;
		private int _supplies;
		public int _suppliesPercent;
		/// <summary>
		/// Terror level kept as the integer percentage it arrives in, for TerrorTooltip.
		/// </summary>
		private int _terrorPercent;
		private int _condition;
		private int _hull;
		private int _maxHull;
		private int _heat;
		private int _occupiedHold;
		private int _hold;
		private int _crew;
		private int _quarters;
		/// <summary>
		/// Records whether each glow is currently on, so a warning animation is triggered only on a
		/// change of state and not on every call.
		/// </summary>
		private bool _displayingTerrorWarning = false;
		private bool _displayingHullWarning = false;

		[Inject]
		private IWellKnownQualityProvider _wellKnownQualityProvider;
		public bool PlayerIsDocked
		{
			get { return _playerIsDocked; }
			set
			{
				_playerIsDocked = value;
				// Docking decides whether the shared bar shows the hold or the heat, so the bar is
				// redrawn whenever this changes.
				UpdateOther();
			}
		}
		
		public int Fuel
		{
			get { return _fuel; }
			set
			{
				_fuel = value;
				FuelValueText.text = value.ToString();
			}
		}
		
		public int Supplies
		{
			get { return _supplies; }
			set
			{
				_supplies = value;
				SuppliesValueText.text = value.ToString();
			}
		}

		public int Condition
		{
			get { return _condition; }
			set
			{
				_condition = value;
				ConditionValueText.text = value.ToString();
			}
		}

		public int Hull
		{
			get { return _hull; }
			set
			{
				_hull = value;
				// Hull and MaxHull redraw separately, so setting one after the other briefly shows
				// the new Hull against the old MaxHull.
				UpdateHull();
			}
		}
		
		public int MaxHull
		{
			get { return _maxHull; }
			set
			{
				_maxHull = value;
				UpdateHull();
			}
		}
		
		public int Heat
		{
			get { return _heat; }
			set
			{
				_heat = value;
				UpdateOther();
			}
		}
		
		public int OccupiedHold
		{
			get { return _occupiedHold; }
			set
			{
				_occupiedHold = value;
				UpdateOther();
			}
		}
		
		public int Hold
		{
			get { return _hold; }
			set
			{
				_hold = value;
				UpdateOther();
			}
		}

		public int Crew
		{
			get { return _crew; }
			set
			{
				_crew = value;
				UpdateCrew();
			}
		}
		
		public int Quarters
		{
			get { return _quarters; }
			set
			{
				_quarters = value;
				UpdateCrew();
			}
		}
		
		
		public void UpdateFuelPercentage(float percentage)
		{
			FuelEchoBar.SetValue(percentage);
			// Converts the fraction to a rounded percentage: 0.456 becomes 45.6 and then 46.
			_fuelPercent = Mathf.RoundToInt(percentage * 100f);
		}
		public void UpdateSuppliesPercentage(float percentage)
		{
			SuppliesEchoBar.SetValue(percentage);
			_suppliesPercent = Mathf.RoundToInt(percentage * 100f);
		}
		
		public void UpdateTerrorPercentage(int terrorLevel)
		{
			// Divides by 100f so the division is done in floats: 75 becomes 0.75, whereas 75 / 100
			// in integers would be 0.
			TerrorEchoBar.SetValue(terrorLevel / 100f);
			_terrorPercent = terrorLevel;
		}

		public void TriggerTerrorWarning(bool terrorIncreased)
		{
			// A repeated true call while the glow is on does nothing, and so does a false call
			// while it is off.
			if (!_displayingTerrorWarning && terrorIncreased)
			{
				_displayingTerrorWarning = true;
				TerrorGlow.TriggerAnimation(true);
			}
			else if (_displayingTerrorWarning && !terrorIncreased)
			{
				_displayingTerrorWarning = false;
				TerrorGlow.TriggerAnimation(false);
			}
		}
		
		public void TriggerHullWarning(bool hullDamaged)
		{
			if (!_displayingHullWarning && hullDamaged)
			{
				_displayingHullWarning = true;
				HullGlow.TriggerAnimation(true);
			}
			else if (_displayingHullWarning && !hullDamaged)
			{
				_displayingHullWarning = false;
				HullGlow.TriggerAnimation(false);
			}
		}

		public void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects)
		{
			EffectsGrid.UpdateManifestEffects(effects);
		}
		
		public void UpdateHull()
		{
			HullValueText.text = Hull + "/" + MaxHull;
			// With MaxHull 0 only the text changes and the bar keeps its last fill. Hull 30 of 40
			// gives "30/40" and a fill of 0.75. The float cast prevents integer division.
			if (MaxHull != 0)
				HullBarImage.fillAmount = (float) Hull / MaxHull;
		}
		
		public void UpdateCrew()
		{
			CrewValueText.text = Crew + "/" + Quarters;
		}

		public void UpdateOther()
		{
			if (PlayerIsDocked)
				UpdateHold();
			else
				UpdateHeat();
		}

		public void UpdateHold()
		{
			OtherValueTitle.text = "HOLD";
			OtherValueText.text = OccupiedHold + "/" + Hold;
			// Skips the bar when capacity is 0. For example, 6 of 8 gives a fill of 0.75.
			if (Hold != 0)
				OtherBarImage.fillAmount = (float) OccupiedHold / Hold;
		}

		public void UpdateHeat()
		{
			OtherValueTitle.text = "HEAT";
			OtherValueText.text = Heat + "%";
			// Treats heat as a 0–100 percentage: 60 shows "60%" and fills the bar to 0.6.
			OtherBarImage.fillAmount = Heat / 100f;
		}

		public void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies, int startingCondition, int startingTerrorValue, bool isPlayerDocked, int playerHull, int playerMaxHull, int startingCrew, int startingQuarters)
		{
			Fuel = startingFuel;
			// The echo bars are seeded with SetInitialValue rather than SetValue, unlike the later
			// percentage updates.
			FuelEchoBar.SetInitialValue(percentageFuel);
			Supplies = startingSupplies;
			SuppliesEchoBar.SetInitialValue(percentageSupplies);
			Condition = startingCondition;
			TerrorEchoBar.SetInitialValue(startingTerrorValue / 100f);
			// Redraws the shared bar using whatever heat and hold values are already stored.
			PlayerIsDocked = isPlayerDocked;
			Hull = playerHull;
			MaxHull = playerMaxHull;
			Crew = startingCrew;
			Quarters = startingQuarters;
			
			// Each tooltip takes a method rather than a fixed string, so its text is built from
			// the values current at display time.
			Tooltip.Bind(FuelEchoBar.gameObject, "Fuel", FuelTooltip);
			Tooltip.Bind(SuppliesEchoBar.gameObject, "Supplies", SuppliesTooltip);
			Tooltip.Bind(TerrorEchoBar.gameObject, "Terror", TerrorTooltip);
			Tooltip.Bind(CrewValueText.gameObject, "Crew", CrewTooltip);
			Tooltip.Bind(HullBarImage.gameObject, "Hull", HullTooltip);
			// The shared bar always gets the Heat title and heat text, whether it is showing hold
			// or heat.
			Tooltip.Bind(OtherBarImage.gameObject, "Heat", HeatTooltip);
		}
		
		
		private string FuelTooltip()
		{
			return Fuel + "x barrels in hold. " 
				+ _fuelPercent + "% remaining in current barrel.";
		}
		
		private string SuppliesTooltip()
		{
			return Supplies + "x crates in hold. " + _suppliesPercent + "% remaining in current crate.";
		}

		private string TerrorTooltip()
		{
			// The description comes from the Condition value through the provider, and the terror
			// percentage is appended, as in " (40%)".
			return "Current condition: " + _wellKnownQualityProvider.Condition().QualityLevelDescription(Condition)
				+ " (" + _terrorPercent + "%)";
		}

		private string CrewTooltip()
		{
			return Crew + " crew members on board";
		}

		private string HullTooltip()
		{
			return Hull + "/" + MaxHull;
		}

		private string HeatTooltip()
		{
			return Heat + "%";
		}

		/// <summary>
		/// Dispose destroys the whole HUD object, while Hide and Show below only deactivate or
		/// reactivate it and keep its state.
		/// </summary>
		public override void Dispose()
		{
			Object.Destroy(gameObject);
		}

		public void HideHUDUiObject()
		{
			gameObject.SetActive(false);
		}

		public void ShowHUDUiObject()
		{
			gameObject.SetActive(true);
		}


		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/SurvivalHUD"; }
		}
	}
}
