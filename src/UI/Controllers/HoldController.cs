/*
 * Shows and hides the locomotive hold panel, where equipment moves between the locomotive's slots
 * and the hold and where goods take up hold space. Toggle switches between Show and Hide using
 * _currentlyOpen. Show creates the hold and locomotive presenters, pauses the game and calls
 * RedrawHold, which rebuilds every slot, prospect and hold cell from the current character.
 * Clicking an unslotted hold item calls ListenForSlot, which highlights compatible slots and arms
 * them to equip it, while clicking an equipped item unequips it. Both go through the equipment
 * service and redraw the whole panel on success. Hide destroys the panel and unpauses only if no
 * other Director panel remains open.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PriderelAssemble;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.Qualities;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class HoldController : Controller, IHoldController
    {
        private readonly IPresenterFactory<IHoldPresenter> _holdFactory;
        private readonly IPresenterFactory<ISlotPresenter> _slotFactory;
        private IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;
        private readonly IPresenterFactory<IProspectSlotPresenter> _prospectSlotFactory;
        private readonly IPresenterFactory<ILocoPresenter> _locoPresenterFactory;
        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;

        private readonly IJettisonController _jettisonController;
        private readonly IGameState _gameState;
        private readonly IEquipmentService _equipmentService;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ISFXService _sfxService;
     

        /// <summary>
        /// True between Show and the following Hide. Toggle reads it to choose the next action.
        /// </summary>
        private bool _currentlyOpen;
        private IHoldPresenter _holdPresenter;
        
        /// <summary>
        /// Presenters for the locomotive's equipment slots. DisplaySlots rebuilds them on each
        /// redraw, and ListenForSlot scans them.
        /// </summary>
        private readonly List<IEquipmentSlotPresenter> _slots = new List<IEquipmentSlotPresenter>();
        private readonly List<IProspectSlotPresenter> _prospects = new List<IProspectSlotPresenter>();

        /// <summary>
        /// Holds both the frame cells and the item presenters placed in them for the hold grid,
        /// hence the base IPresenter type. RedrawHold destroys every entry before rebuilding.
        /// </summary>
        private readonly List<IPresenter> _holdSlots = new List<IPresenter>();

        /// <summary>
        /// Created in each Show from the locomotive's image name. DisplaySlots asks it for each
        /// slot's rectangle, so it must exist before RedrawHold runs.
        /// </summary>
        private ILocoPresenter _locoPresenter;

        public HoldController(IPresenterFactory<IHoldPresenter> holdFactory,
            IPresenterFactory<ISlotPresenter> slotFactory,
            IPresenterFactory<IThingPossessionPresenter> holdItemFactory,
            IPresenterFactory<IProspectSlotPresenter> prospectSlotFactory,
            IPresenterFactory<ILocoPresenter> locoPresenterFactory,
            IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
            IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory,
            IJettisonController jettisonController,
            IGameState gameState,
            IEquipmentService equipmentService,
            ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            ISFXService sfxService)
        {
            _holdFactory = holdFactory;
            _slotFactory = slotFactory;
            _holdItemFactory = holdItemFactory;
            _prospectSlotFactory = prospectSlotFactory;
            _locoPresenterFactory = locoPresenterFactory;
            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;

            _jettisonController = jettisonController;
            _gameState = gameState;
            _equipmentService = equipmentService;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _sfxService = sfxService;
        }

        public void Toggle()
        {
            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        private void Show()
        {
            // The Director picks the panel position. Value is the parent the hold is created
            // under, and Key is the position it is registered at.
            var focusPanel = Director.GetCorrectPanel();
            
            _holdPresenter = _holdFactory.Create(focusPanel.Value, string.Empty);
            _holdPresenter.SetToggleFunctions(Show, Hide);
            Director.SetPanel(_holdPresenter, focusPanel.Key);
            
            // The equipped locomotive supplies both the panel's initial data and the image name
            // that picks the locomotive diagram.
            var model = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());

            _holdPresenter.Initialise(model);
            _holdPresenter.JettisonButton.SetOnClick(OpenJettison);
            _holdPresenter.CloseButton.SetOnClick(Hide);

            _locoPresenter = _locoPresenterFactory.Create(_holdPresenter.GetDiagramContainer(), model.ImageName);

            RedrawHold();

            _currentlyOpen = true;

            // The ForceNotify form notifies listeners even when GamePaused was already true, for
            // example when another panel had already paused the game.
            _gameState.GamePaused.SetValueAndForceNotify(true);
        }

        private void RedrawHold()
        {
            var maxHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            var locomotive = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            // The locomotive is fetched again instead of reusing Show's model, so an equip or
            // unequip made since Show is reflected.
            var quartersEnhancement = locomotive.Enhancements[_wellKnownQualityProvider.Quarters()];
            var holdEnhancement = locomotive.Enhancements[_wellKnownQualityProvider.MaxHold()];
            var hullEnhancement = locomotive.Enhancements[_wellKnownQualityProvider.MaxHull()];
            var quartersLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());
            var holdLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            var hullLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());

            // Each pair splits a level into the enhancement and the remainder. With a Quarters
            // enhancement of 2 and an effective Quarters level of 5, the pair passed is (2, 3).
            _holdPresenter.SetEnhancements(
                new KeyValuePair<int, int>(quartersEnhancement, quartersLevel - quartersEnhancement),
                new KeyValuePair<int, int>(holdEnhancement, holdLevel - holdEnhancement),
                new KeyValuePair<int, int>(hullEnhancement, hullLevel - hullEnhancement));

            
            // Occupied hold is shown against the same maxHold that sizes the hold grid below.
            _holdPresenter.SetOccupiedHold(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()), maxHold);

            // Old presenters are destroyed before each list is cleared and refilled, so repeated
            // redraws do not pile up duplicate cells.
            _slots.ForEach(x => x.Destroy());
            _slots.Clear();
            // Relies on _locoPresenter from Show for slot placement.
            DisplaySlots();
            
            _prospects.ForEach(x => x.Destroy());
            _prospects.Clear();
            // Always builds seven prospect slots, each initialised without data from this
            // controller.
            DisplayProspects(7);
            
            _holdSlots.ForEach(x => x.Destroy());
            _holdSlots.Clear();
            DisplayHoldSlots(maxHold);
        }

        private void DisplaySlots()
        {
            // One presenter per character slot, placed at the diagram rectangle for the slot's
            // category and type. Occupied slots also get their equipped item drawn in.
            foreach (var slot in _characterService.CurrentCharacter.Slots)
            {
                var equipmentSlotPresenter = _equipmentSlotPresenterFactory.Create(_locoPresenter.GetSlotRect(slot.Category, slot.Type), string.Empty);
                equipmentSlotPresenter.Init(slot);
                _slots.Add(equipmentSlotPresenter);

                if (slot.EquippedItem != null)
                {
                    AddEquipmentToSlot(equipmentSlotPresenter, slot.EquippedItem);
                }
            }
        }

        private void ListenForSlot(IEquipmentPresenter equipmentPres)
        {
            // Compatible slots are highlighted and wired to equip this item. Every other slot is
            // made non-interactable, so only valid targets respond.
            for (int index = 0; index < _slots.Count; index++)
            {
                // Declared inside the loop body, so each click closure captures its own slot
                // rather than the last one.
                IEquipmentSlotPresenter slot = _slots[index];
                if (EquipmentHelper.CanEquip(slot.Slot, equipmentPres.Equipment.AssociatedQuality.Category))
                {
                    slot.Highlight();
                    slot.SetOnClick(() => EquipItem(slot, equipmentPres));
                }
                else
                {
                    slot.Interactable(false);
                }
            }
        }

        private void EquipItem(IEquipmentSlotPresenter slotPresenter, IEquipmentPresenter equipmentPresenter)
        {
            // On failure nothing is redrawn and the service's message appears in an alert. On
            // success the whole hold is rebuilt, which destroys the slot presenters carrying
            // ListenForSlot's highlights and handlers.
            var res = _equipmentService.TryEquip(slotPresenter.Slot, equipmentPresenter.Equipment);
            if (res.IsSuccess)
            { 
                RedrawHold();
                _sfxService.Play(_sfxService.SFXList.Equip, false);
            }
            else
            {
                Alerter.Basic("Warning!", res.Message);
            }
        }

        private void UnequipItem(IEquipmentSlotPresenter slotPresenter)
        {
            // Mirrors EquipItem with the same redraw-or-alert outcome, but plays the unequip
            // sound.
            var res = _equipmentService.TryUnequip(slotPresenter.Slot);
            if (res.IsSuccess)
            {
                RedrawHold();
                _sfxService.Play(_sfxService.SFXList.Unequip, false);
            }
            else
            {
                Alerter.Basic("Warning!", res.Message);
            }
        }
        
        private void AddEquipmentToSlot(IEquipmentSlotPresenter slotPresenter, IEquipment equipment)
        {
            // The item presenter sits in the slot's quality container, and clicking it unequips
            // from that slot.
            var equipmentPresenter = _equipmentPresenterFactory.Create(slotPresenter.QualityContainer, string.Empty);
            equipmentPresenter.Init(equipment, _characterService.GetQuality(equipment.AssociatedQuality));
            equipmentPresenter.SetButton(() => UnequipItem(slotPresenter), "\n\n<b><i>Click to unequip this item</i></b>");
        }

        /// <summary>
        /// Fills the hold grid in order: one cell per unslotted equipment item, then one cell per
        /// level of each Goods possession, then empty cells up to maxHold. With maxHold 10, two
        /// unslotted items and one Goods possession at level 3, five cells are filled and five
        /// empty ones are added. If filled cells exceed maxHold, no empty cells are added and none
        /// are removed.
        /// </summary>
        private void DisplayHoldSlots(int maxHold)
        {
            var posList = _characterService.GetPossessionsForCategory(Category.Goods);
            var unslotted = _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter);

            var filledSlots = 0;
            foreach (var equipment in unslotted)
            {
                var itemSlot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty);               
                var equipmentPresenter = _equipmentPresenterFactory.Create(itemSlot.QualityContainer, string.Empty);
                
                equipmentPresenter.Init(equipment, _characterService.GetQuality(equipment.AssociatedQuality));
                // Clicking a hold item does not equip it directly. It starts ListenForSlot so a
                // target slot can then be picked.
                equipmentPresenter.SetButton(() => ListenForSlot(equipmentPresenter), "\n\n<b><i>Click to equip this item</i></b>");
                _holdSlots.Add(itemSlot);
                // Both the frame and its content are tracked so RedrawHold can destroy them
                // together.
                _holdSlots.Add(equipmentPresenter);

                filledSlots++;
            }

            foreach (var pos in posList)
            {
                // A possession at level n takes n separate cells, each showing the same
                // possession.
                for (var x = 0; x < pos.Level; x++)
                {
                    var itemSlot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty);
                    var qualityImage = _holdItemFactory.Create(itemSlot.QualityContainer, string.Empty);

                    qualityImage.Init(pos, true);

                    _holdSlots.Add(itemSlot);
                    _holdSlots.Add(qualityImage);

                    filledSlots++;
                }
            }

            var diff = maxHold - filledSlots;
            if (diff > 0)
            {
                for (var i = 0; i < diff; i++)
                {
                    var emptySlot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty);
                    
                    _holdSlots.Add(emptySlot);
                }
            }
        }

        private void DisplayProspects(int count)
        {
            for (var i = 0; i < count; i++)
            {
                var prospectSlot = _prospectSlotFactory.Create(_holdPresenter.GetProspectContainer(), string.Empty);
                prospectSlot.Init();
                _prospects.Add(prospectSlot);
            }
        }

        private void Hide()
        {
            // The panel position is released with the Director before the presenter is destroyed.
            Director.ClearPanel(_holdPresenter.CurrentLocation);
            _holdPresenter.Destroy();
            _slots.Clear();
            _prospects.Clear();
            _holdSlots.Clear();
            _currentlyOpen = false;
            
            // The game stays paused while any other Director panel is still open.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        private void OpenJettison()
        {
            // Skipped while a jettison modal is already open, so repeated clicks do not open
            // another. The modal receives the maximum and occupied hold levels, read fresh from
            // the character.
            if (!_gameState.InJettisonModal)
            {
                _jettisonController.OpenJettison(
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()),
                    null);
            }
        }
    }
}
