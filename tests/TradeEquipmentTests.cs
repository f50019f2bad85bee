/*
 * Tests shops, the shipyard, the hold and jettisoning against a real new game. Docked starts the
 * host on a fresh random data folder, clicks through the opening dialogs and calls Port Ash's Dock
 * directly, then hands back the project container for resolving services. Each test then changes
 * the captain's qualities directly, drives the screens with host commands and direct button
 * clicks, and reads the results back from the captain. Row finds a button on a shop row by the
 * row's visible title, so the tests depend on a Title text sitting next to the named buttons under
 * a shared parent.
 */
using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Jettison;
using Galdelio.Game.Data;
using Priderel.Interfaces.Enums;
using Galdelio.Hosting;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galdelio.Tests
{
    /// <summary>Trade, shipyard, hold and equipment: a new game through the host, docked at Port Ash.</summary>
    [Collection("Engine")]
    public class TradeEquipmentTests
    {
        private static DiContainer Docked()
        {
            // A new random folder on every call keeps saves from earlier tests from being listed
            // or continued.
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            Host.Execute("click New Game");
            Host.Execute("wait 300");
            // Dismisses the opening screens in order, with a short wait after each so the next one
            // has appeared before it is clicked.
            foreach (var step in new[] { "click Cast off", "click Onwards!", "click CloseButton" })
            {
                Host.Execute(step);
                Host.Execute("wait 40");
            }
            // What the port's docking trigger calls when the locomotive enters it.
            UnityEngine.Object.FindObjectsOfType<PortBehaviour>().First(p => p.LandmarkName == "Port Ash").Dock();
            // A short wait lets the port's screen come up after docking.
            Host.Execute("wait 2");
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// Only active titles are matched, so the buy list and the sell list, which both carry a
        /// "Crates of Tea" row, are told apart by whichever one is showing. First throws when no
        /// row with that title is visible.
        /// </summary>
        private static Button Row(string title, string button) =>
            UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == "Title" && t.text == title && t.gameObject.activeInHierarchy)
                .transform.parent.Find(button).GetComponent<Button>();

        [Fact]
        public void TheChandleryBuysAndSellsForSovereignsAndRefusesWhatTheCaptainCannotPayOrLacks()
        {
            var container = Docked();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IQualityRepository>();
            var sovereigns = qualities.Get(18);
            var tea = qualities.Get(50);
            // Sixty Sovereigns is enough for one 50-Sovereign crate but not for two at 100, which
            // sets up both the refusal and the purchase.
            captain.AcquireQualityAtExplicitLevel(sovereigns, 60);
            var screen = Host.Execute("click Chandlery");
            Assert.Contains("Title: Crates of Tea\nButtonText: Buy\n", screen);
            Assert.Contains("Cost: - <quad class=\"currency\"> 50\n", screen);

            // The captain sells no tea: the sell row refuses.
            Host.Execute("click SellButton");
            Assert.False(Row("Crates of Tea", "Button").IsInteractable());
            Host.Execute("click BuyButton");

            // Two crates (100) are more than 60 sovereigns: refused; one (50) is bought.
            Row("Crates of Tea", "MoreButton").onClick.Invoke();
            Row("Crates of Tea", "MoreButton").onClick.Invoke();
            Assert.Contains("Title: Crates of Tea\nButtonText: Buy\nQuantityOfItems: 2\n", screen = Host.Execute("show"));
            Assert.Contains("Cost: - <quad class=\"currency\"> 100\n", screen);
            Assert.False(Row("Crates of Tea", "Button").IsInteractable());
            Row("Crates of Tea", "LessButton").onClick.Invoke();
            Assert.True(Row("Crates of Tea", "Button").IsInteractable());
            // Buying one crate leaves 60 − 50 = 10 Sovereigns and one crate aboard.
            Row("Crates of Tea", "Button").onClick.Invoke();
            Assert.Equal(10, captain.GetEffectiveQualityLevel(sovereigns));
            Assert.Equal(1, captain.GetEffectiveQualityLevel(tea));

            // Selling it back pays 40.
            Host.Execute("click SellButton");
            // One press on the sell side sets the quantity to one; selling then pays 10 + 40 = 50
            // Sovereigns and empties the hold of tea.
            Row("Crates of Tea", "MoreButton").onClick.Invoke();
            Row("Crates of Tea", "Button").onClick.Invoke();
            Assert.Equal(50, captain.GetEffectiveQualityLevel(sovereigns));
            Assert.Equal(0, captain.GetEffectiveQualityLevel(tea));
            // Its row no longer shows a count owned.
            Assert.Contains("Title: Crates of Tea\nButtonText: Sell\nQuantityOfItems: 1\nMoreButton [button]\n", Host.Execute("show"));
            // Two crates coming aboard while the row shows let it sell one again.
            captain.AcquireQuality(tea, 2);
            Assert.True(Row("Crates of Tea", "Button").IsInteractable());
        }

        [Fact]
        public void ACrewRowStaysShutWithNoFreeQuartersAfterAnotherPurchase()
        {
            var container = Docked();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IQualityRepository>();
            var quarters = container.Resolve<IWellKnownQualityProvider>().Quarters();
            var crew = container.Resolve<IWellKnownQualityProvider>().Crew();
            // 500 Sovereigns means cost never blocks the hire. Crew is then raised to the Quarters
            // level, so no quarter is free.
            captain.AcquireQualityAtExplicitLevel(qualities.Get(18), 500);
            captain.AcquireQualityAtExplicitLevel(crew, captain.GetEffectiveQualityLevel(quarters));
            // The chandlery hires crew too, as a shop's availability can offer any quality.
            var chandlery = container.Resolve<IShopService>().GetShopsGivenSetting(captain.Setting.Id).First(s => s.Name == "Chandlery");
            // The shop's list is changed before the chandlery opens, so the Crew row, costing 10
            // Sovereigns, is built with the rest.
            chandlery.Availabilities.Add(new Priderel.Core.Availability { Quality = crew, PurchaseQuality = qualities.Get(18), Cost = 10 });
            Host.Execute("click Chandlery");

            // Every quarter is taken: one hire is refused, before and after a crate of tea is bought.
            Row("Crew", "MoreButton").onClick.Invoke();
            Assert.False(Row("Crew", "Button").IsInteractable());
            // A separate purchase makes the rows refresh; the crew row must still refuse after
            // that refresh.
            Row("Crates of Tea", "MoreButton").onClick.Invoke();
            Row("Crates of Tea", "Button").onClick.Invoke();
            Assert.Equal(1, captain.GetEffectiveQualityLevel(qualities.Get(50)));
            Assert.False(Row("Crew", "Button").IsInteractable());
        }

        [Fact]
        public void TheShipyardListsItsLocomotivesWithTheirTradeStats()
        {
            var container = Docked();
            var screen = Host.Execute("click Shipyard");

            // Every stat line must appear in this exact order, directly after the locomotive's
            // title.
            Assert.Contains("Title: Hound-class Locomotive\nArmour: 80\nQuarters: 12\nHold: 30\nHandling: 0\nCost: 1000\n", screen);
        }

        [Fact]
        public void TheHoldEquipsIntoAFittingSlotOnlyDockedAndTheEnhancementFollowsTheItem()
        {
            var container = Docked();
            var captain = (GaldelioCharacter)container.Resolve<ICharacterService>().CurrentCharacter;
            // The level before fitting; the plates are expected to raise it by exactly 10.
            var maxHull = container.Resolve<IQualityRepository>().Get(4);
            var before = captain.GetEffectiveQualityLevel(maxHull);
            captain.AcquireQualityAtExplicitLevel(container.Resolve<IQualityRepository>().Get(50), 5);
            Host.Execute("click HoldButton");

            // The hold: five crates of tea fill a quarter of the 20 hold slots; seven prospect slots.
            var hold = UnityEngine.Object.FindObjectOfType<HoldPresenter>();
            Assert.Equal(5, hold.HoldGrid.GetComponentsInChildren<ThingPossessionPresenter>().Count(t => t.Possession.Name == "Crates of Tea"));
            // Five crates in the 20 hold slots gives 5 / 20 = 0.25 on the bar.
            Assert.Equal(0.25f, hold.HoldBar.value);
            Assert.Equal(7, hold.ProspectsGrid.GetComponentsInChildren<ProspectSlotPresenter>().Length);
            // Both lookups search the scene again on every call, so each use finds the presenters
            // that are currently on screen.
            Func<IEquipmentPresenter> plates = () => UnityEngine.Object.FindObjectsOfType<EquipmentPresenter>()
                .Cast<IEquipmentPresenter>().First(p => p.Equipment.AssociatedQuality.Name == "Riveted Plates");
            Func<Category, Button> slot = category => UnityEngine.Object.FindObjectsOfType<EquipmentSlotPresenter>()
                .First(s => ((IEquipmentSlotPresenter)s).Slot.Category == category).Button;

            // Picking the plates lights the plating slot; a weapon slot cannot take them.
            ((EquipmentPresenter)plates()).MoveItem.onClick.Invoke();
            Assert.False(slot(Category.SmallWeapon).IsInteractable());
            slot(Category.Plating).onClick.Invoke();
            Assert.Equal(before + 10, captain.GetEffectiveQualityLevel(maxHull));
            // The HUD's hull follows it.
            var hull = captain.GetEffectiveQualityLevel(container.Resolve<IQualityRepository>().Get(3));
            // After one frame the HUD shows the current hull, read from quality 3, over the raised
            // maximum.
            Assert.Contains("HullValueText: " + hull + "/" + (before + 10) + "\n", Host.Execute("wait 1"));
            var platingSlot = captain.Slots.First(s => s.Category == Category.Plating);
            // Calling the equipment service directly on the first slot is refused as well, not
            // just the button.
            Assert.False(container.Resolve<IEquipmentService>().TryEquip(captain.Slots[0], plates().Equipment).IsSuccess);

            // Clicking the slotted plates unequips them.
            ((EquipmentPresenter)plates()).MoveItem.onClick.Invoke();
            Assert.Null(platingSlot.EquippedItem);
            Assert.Equal(before, captain.GetEffectiveQualityLevel(maxHull));

            // Away from a dock, equipment stays as it is.
            container.Resolve<IGameState>().IsDocked = false;
            Assert.False(container.Resolve<IEquipmentService>().TryEquip(platingSlot, plates().Equipment).IsSuccess);
            Assert.Equal(before, captain.GetEffectiveQualityLevel(maxHull));
        }

        [Fact]
        public void OverCapacityTheJettisonScreenDropsGoodsToFitAndThenLetsTheCaptainGo()
        {
            var container = Docked();
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IQualityRepository>();
            var tea = qualities.Get(50);
            var state = container.Resolve<IGameState>();
            // Tea is set two above the level of quality 15, so exactly two crates have to go.
            captain.AcquireQualityAtExplicitLevel(tea, captain.GetEffectiveQualityLevel(qualities.Get(15)) + 2);
            // Undocking is what checks the hold and opens the jettison screen.
            UnityEngine.Object.FindObjectsOfType<PortBehaviour>().First(p => p.LandmarkName == "Port Ash").Undock();
            Host.Execute("wait 2");

            // Over capacity the screen opens and cannot be cancelled; two crates go over the side.
            var jettison = UnityEngine.Object.FindObjectOfType<JettisonPresenter>();
            Assert.True(state.InJettisonModal);
            Assert.False(jettison.CancelJettisonButton.IsInteractable());
            // The hold's presenters are looked up again before each click, and each click moves
            // one crate out, two in all.
            jettison.Hold.GetComponentsInChildren<ThingPossessionPresenter>()[0].MoveItem.onClick.Invoke();
            jettison.Hold.GetComponentsInChildren<ThingPossessionPresenter>()[0].MoveItem.onClick.Invoke();
            jettison.ConfirmJettisonButton.onClick.Invoke();
            Host.Execute("wait 2");

            // After confirming, tea is back at the level of quality 15 and matches quality 16, and
            // the modal has closed.
            Assert.Equal(captain.GetEffectiveQualityLevel(qualities.Get(15)), captain.GetEffectiveQualityLevel(tea));
            Assert.Equal(captain.GetEffectiveQualityLevel(tea), captain.GetEffectiveQualityLevel(qualities.Get(16)));
            Assert.False(state.InJettisonModal);
        }
    }
}
