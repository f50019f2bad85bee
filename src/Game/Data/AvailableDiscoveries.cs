/*
 * Keeps an ordered list of (discovery behaviour, storylet id) pairs the player can currently act
 * on, and hides the interaction prompt once that list is empty. Callers add pairs as discoveries
 * become reachable and remove them afterwards; interaction goes through
 * GoToLastAvailableStoryletId, which acts on the most recently added pair.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Priderel.Core.DataInterfaces;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    /// <summary>
    /// The discoveries whose trigger the player is inside, latest last; interacting opens the
    /// latest one's storylet.
    /// </summary>
    public class AvailableDiscoveries : IAvailableDiscoveries
    {
        private readonly IEventRepository _eventRepository;
        private readonly IStoryletController _storyletController;
        private readonly IInteractionPrompt _interactionPrompt;

        public AvailableDiscoveries(IEventRepository eventRepository, IStoryletController storyletController, IInteractionPrompt interactionPrompt)
        {
            _eventRepository = eventRepository;
            _storyletController = storyletController;
            _interactionPrompt = interactionPrompt;
            Discoveries = new List<KeyValuePair<DiscoveryBehaviour, int>>();
        }

        public List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries { get; set; }

        public bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour)
        {
            return _eventRepository.Get(storyletId) != null;
        }

        public void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour)
        {
            var discovery = new KeyValuePair<DiscoveryBehaviour, int>(discBehaviour, storyletId);
            // KeyValuePair compares both key and value, so the same behaviour with another
            // storylet id is a separate entry, while an exact repeat is ignored.
            if (!Discoveries.Contains(discovery))
            {
                Discoveries.Add(discovery);
            }
        }

        public void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // Removing a pair that is not listed changes nothing, but the prompt check still runs.
            Discoveries.Remove(discovery);
            ShouldWeRemovePrompt();
        }

        /// <summary>
        /// Opens the latest discovery's must event and marks it discovered; one that does not
        /// persist is then destroyed.
        /// </summary>
        public void GoToLastAvailableStoryletId()
        {
            if (!Discoveries.Any())
            {
                return;
            }
            var discovery = Discoveries.Last();
            _storyletController.GoToDiscoveryMustEvent(discovery.Value);
            discovery.Key.Discovered();
            // A persisting discovery stays listed, so interacting again reopens the same storylet.
            if (!discovery.Key.Persists)
            {
                // Removal comes before destruction, so the list never holds a destroyed behaviour,
                // and the prompt hides if this was the last entry.
                RemoveDiscovery(discovery);
                discovery.Key.HandleDestruction();
            }
        }

        public bool CanInteract(bool keyReleased)
        {
            return keyReleased && Discoveries.Any();
        }

        public void ShouldWeRemovePrompt()
        {
            if (!Discoveries.Any())
            {
                _interactionPrompt.Hide();
            }
        }

        public void ResetDiscoveries()
        {
            Discoveries.Clear();
        }
    }
}
