/*
 * Runs the cargo jettison modal, in which each unit of every carried good appears as an icon that
 * the player moves between the hold and the jettison area. _holdItems counts, per good id, the
 * units still in the hold. Every transfer updates that count and the occupied-hold display.
 * Confirming writes each remaining count back to the character as the good's quality level.
 * Cancelling discards the changes. Either path disposes the presenter and clears the
 * InJettisonModal flag that OpenJettison set.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using ModestTree;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Jettison;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class JettisonController : Controller, IJettisonController
    {
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IPresenterFactory<IJettisonPresenter> _jettisonPresenterFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;

        private IJettisonPresenter _jettisonPresenter;
        /// <summary>
        /// Maps a good's quality id to the number of its units left in the hold; it is rebuilt on
        /// each opening and cleared on confirm or cancel.
        /// </summary>
        private Dictionary<int, int> _holdItems;

        public JettisonController(ICharacterService characterService,
            IGameState gameState,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IQualityRepository qualityRepository,
            IPresenterFactory<IJettisonPresenter> jettisonPresenterFactory,
            IPresenterFactory<IThingPossessionPresenter> holdItemFactory)
        {
            _characterService = characterService;
            _gameState = gameState;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _jettisonPresenterFactory = jettisonPresenterFactory;
            _holdItemFactory = holdItemFactory;
        }

        /// <summary>
        /// Passing a dock makes this a docked jettison: cancel is always allowed, and confirming
        /// may also undock.
        /// </summary>
        public void OpenJettison(int maxHold, int occupiedHold, PortBehaviour dockBehaviour = null)
        {
            var jettisonAtDock = dockBehaviour != null;
            var canCancel = jettisonAtDock;

            _gameState.InJettisonModal = true;

            _jettisonPresenter = _jettisonPresenterFactory.Create(Director.Modal);

            // At sea, cancel is only offered when the hold is not over capacity; with maxHold 10
            // and occupiedHold 12 the player can only confirm.
            if (!jettisonAtDock && occupiedHold <= maxHold)
            {
                canCancel = true;
            }

            _jettisonPresenter.Initialise(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), canCancel);

            BuildCargoList();
            if (jettisonAtDock)
            {
                _jettisonPresenter.CancelJettison.Subscribe(x => CancelJettison());
                _jettisonPresenter.ConfirmJettison.Subscribe(x => JettisonGoodsAtDock(dockBehaviour));
            }
            else
            {
                if (canCancel)
                {
                    _jettisonPresenter.CancelJettison.Subscribe(x => CancelJettison());
                }
                _jettisonPresenter.ConfirmJettison.Subscribe(x => JettisonGoods());
            }
        }

        /// <summary>
        /// Undocks only when the jettison brought occupied hold to no more than max hold; otherwise
        /// the ship stays docked with the modal already closed.
        /// </summary>
        public void JettisonGoodsAtDock(PortBehaviour dockBehaviour)
        {
            JettisonGoods();
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
            {
                dockBehaviour.Undock();
            }
        }

        public void JettisonGoods()
        {
            // Each good's level is set to the count left in the hold: with 5 units carried and 2
            // moved to jettison, the good is set to level 3, and a good fully moved is set to 0.
            _holdItems.ForEach(x => _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_qualityRepository.Get(x.Key), x.Value));
            _jettisonPresenter.Dispose();
            _gameState.InJettisonModal = false;
            _holdItems.Clear();
        }

        public void CancelJettison()
        {
            _jettisonPresenter.Dispose();
            _gameState.InJettisonModal = false;
            _holdItems.Clear();
        }

        /// <summary>
        /// Creates one presenter per unit, so a good at level 3 shows as three icons.
        /// Dictionary.Add throws if the same good id appears twice in the possessions.
        /// </summary>
        private void BuildCargoList()
        {
            _holdItems = new Dictionary<int, int>();

            var goods = _characterService.GetPossessionsForCategory(Category.Goods);

            foreach (var good in goods)
            {
                _holdItems.Add(good.Id, good.Level);
                for (var i = 0; i < good.Level; i++)
                {
                    var holdItem = _holdItemFactory.Create(_jettisonPresenter.Hold);
                    holdItem.Init(good, true);

                    holdItem.SetButton(() => TransferToJettison(holdItem));
                }
            }

            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);
        }

        private void TransferToJettison(IThingPossessionPresenter item)
        {
            item.Trans.SetParent(_jettisonPresenter.Jettison, false);
            item.SetButton(() => TransferToHold(item));
            // Each icon stands for one unit, so a move changes its good's count by exactly one;
            // the total shown is then recomputed from every count.
            _holdItems[item.Possession.Id]--;
            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);
            _jettisonPresenter.UpdateCanCancel(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
        }

        /// <summary>
        /// Reverses TransferToJettison, so an icon can move back and forth any number of times
        /// before confirm.
        /// </summary>
        private void TransferToHold(IThingPossessionPresenter item)
        {
            item.Trans.SetParent(_jettisonPresenter.Hold, false);
            item.SetButton(() => TransferToJettison(item));
            _holdItems[item.Possession.Id]++;
            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);
            _jettisonPresenter.UpdateCanCancel(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
        }
    }
}
