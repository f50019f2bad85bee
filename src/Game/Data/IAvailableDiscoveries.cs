/*
 * Tracks discoveries as pairs of a DiscoveryBehaviour and a storylet id. It can check for, add,
 * remove and reset entries, and holds interaction checks tied to key release and the prompt.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public interface IAvailableDiscoveries
    {
        bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour);
        void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour);
        void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery);
        void GoToLastAvailableStoryletId();
        bool CanInteract(bool keyReleased);
        void ShouldWeRemovePrompt();
        void ResetDiscoveries();
        /// <summary>
        /// A list rather than a dictionary, so one behaviour may appear with several storylet ids.
        /// The setter lets callers replace the list whole.
        /// </summary>
        List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries { get; set; }
    }
}
