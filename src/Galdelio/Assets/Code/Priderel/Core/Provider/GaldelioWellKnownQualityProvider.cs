/*
 * Resolves the game's named qualities against the quality repository on demand. Every named getter
 * goes through Named, which keeps a name-to-id map built from the repository and then fetches the
 * quality by id, so callers always get the repository's current instance. The map is rebuilt when
 * it is empty, or when a remembered id no longer points at a quality of that name, which is how
 * reloaded content is noticed. Officers and IsHighwayQuality build on the same lookups and on the
 * full quality list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;

namespace Galdelio.Assets.Code.Priderel.Core.Provider
{
    /// <summary>
    /// The qualities the game names, found in the quality repository by their name (ignoring case).
    /// Ids are remembered, but the repository's own instance is always returned, so == holds. A
    /// quality missing from the content gives null.
    /// </summary>
    public class GaldelioWellKnownQualityProvider : IWellKnownQualityProvider
    {
        private readonly IQualityRepository _qualityRepository;
        /// <summary>
        /// Not readonly because Named replaces the whole map on each rebuild rather than clearing
        /// it in place.
        /// </summary>
        private Dictionary<string, int> _idsByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public GaldelioWellKnownQualityProvider(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        public Quality Hull() { return Named("Hull"); }
        public Quality MaxHull() { return Named("Max Hull"); }
        public Quality Crew() { return Named("Crew"); }
        public Quality Quarters() { return Named("Quarters"); }
        public Quality CurrentLocomotive() { return Named("Current Locomotive"); }
        public Quality FuelConsumption() { return Named("Fuel Consumption"); }
        public Quality SupplyConsumption() { return Named("Supply Consumption"); }
        public Quality Date() { return Named("Date"); }
        public Quality Supplies() { return Named("Supplies"); }
        public Quality Hunger() { return Named("Hunger"); }
        public Quality HungerPangs() { return Named("Hunger Pangs"); }
        public Quality Fuel() { return Named("Fuel"); }
        public Quality Terror() { return Named("Terror"); }
        public Quality Condition() { return Named("Condition"); }
        public Quality Experience() { return Named("Experience"); }
        public Quality ExplorationExperience() { return Named("Exploration Experience"); }
        public Quality Level() { return Named("Level"); }
        public Quality LevelSpend() { return Named("Level Spend"); }
        public Quality MaxHold() { return Named("Max Hold"); }
        public Quality OccupiedHold() { return Named("Occupied Hold"); }
        public Quality KeyOfDreams() { return Named("Key of Dreams"); }
        public Quality Sovereigns() { return Named("Sovereigns"); }
        public Quality InCombat() { return Named("In Combat"); }
        public Quality Scout() { return Named("Scout"); }
        public Quality Iron() { return Named("Iron"); }
        public Quality Mirrors() { return Named("Mirrors"); }
        public Quality Veils() { return Named("Veils"); }
        public Quality Hearts() { return Named("Hearts"); }

        /// <summary>
        /// The slots officers are assigned to, in id order.
        /// </summary>
        public IEnumerable<Quality> Officers()
        {
            // Companions pointing at the same slot instance list it once after Distinct; ToList
            // fixes the result, so later repository changes do not show through it.
            return _qualityRepository.GetAll()
                .Where(x => x.Category == Category.Companion && x.AssignToSlot != null)
                .Select(x => x.AssignToSlot).Distinct().OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// The four highways are the base stats.
        /// </summary>
        public bool IsHighwayQuality(int qualityId)
        {
            // Each highway is looked up afresh through Named; a highway missing from the content
            // is null and skipped, so if all four are missing the result is false.
            return new[] { Iron(), Mirrors(), Veils(), Hearts() }.Any(x => x != null && x.Id == qualityId);
        }

        private Quality Named(string name)
        {
            int id;
            // A remembered id is trusted only if the repository still has a quality with this name
            // at that id; otherwise control falls through to a rebuild.
            if (_idsByName.TryGetValue(name, out id))
            {
                var quality = _qualityRepository.Get(id);
                if (quality != null && string.Equals(quality.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return quality;
                }
            }
            else if (_idsByName.Count > 0)
            {
                // The map is already built and lacks this name, so the content has no such
                // quality; returning here avoids rescanning the repository on every call for a
                // missing name.
                return null;
            }

            // First use, or the content was reloaded: learn the ids again.
            _idsByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Walking in ascending id order and keeping the first entry means that when two
            // qualities share a name in any case, the lowest id wins; nameless qualities are
            // skipped since they cannot be keys.
            foreach (var quality in _qualityRepository.GetAll().Where(x => x.Name != null).OrderBy(x => x.Id))
            {
                if (!_idsByName.ContainsKey(quality.Name))
                {
                    _idsByName.Add(quality.Name, quality.Id);
                }
            }
            // A name still absent after the rebuild gives null; an empty repository leaves the map
            // empty, so the next call rebuilds again.
            return _idsByName.TryGetValue(name, out id) ? _qualityRepository.Get(id) : null;
        }
    }
}
