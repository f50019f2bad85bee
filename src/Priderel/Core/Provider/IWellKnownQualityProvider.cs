/*
 * Declares two lookups that engine code can depend on instead of searching repositories itself:
 * one returns specific qualities by the role the game gives them, the other returns the current
 * world.
 */
using System.Collections.Generic;

namespace Priderel.Core.Provider
{
    /// <summary>
    /// The qualities the game itself reads, as the repository's canonical instances.
    /// </summary>
    public interface IWellKnownQualityProvider
    {
        Quality Hull();
        Quality MaxHull();
        Quality Crew();
        Quality Quarters();
        Quality CurrentLocomotive();
        Quality FuelConsumption();
        Quality SupplyConsumption();
        Quality Date();
        Quality Supplies();
        Quality Hunger();
        Quality HungerPangs();
        Quality Fuel();
        Quality Terror();
        Quality Condition();
        Quality Experience();
        Quality ExplorationExperience();
        Quality Level();
        Quality LevelSpend();
        Quality MaxHold();
        Quality OccupiedHold();
        Quality KeyOfDreams();
        Quality Sovereigns();
        Quality InCombat();
        Quality Scout();
        /// <summary>
        /// The only member that returns several qualities; every other quality member returns
        /// exactly one.
        /// </summary>
        IEnumerable<Quality> Officers();
        /// <summary>
        /// Takes a plain quality id rather than a Quality, so a caller can test an id without
        /// resolving it first.
        /// </summary>
        bool IsHighwayQuality(int qualityId);
        Quality Iron();
        Quality Mirrors();
        Quality Veils();
        Quality Hearts();
    }

    public interface IWorldProvider
    {
        World CurrentWorld();
    }
}
