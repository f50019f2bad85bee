/*
 * Exposes game-wide settings: storage and data locations, base regions, resolution, player start
 * values, spawning, damage and consumption tuning, heat rules, fog tile width and combat range.
 * Every member is read-only except EditorMode, so it is the only setting callers can change
 * through this contract.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Config
{
    public interface IConfiguration
    {
        string GameVersion { get; }
        string DataDirectory { get; }
        string RootStorageDirectory { get; }
        string ResourcesDirectory { get; }
        string DataRootDirectoryUrl { get; }

        RegionData[] BaseGameRegions { get; }
        float ProcGenPadding { get; }

        /// <summary>
        /// The only property with a setter.
        /// </summary>
        bool EditorMode { get; set; }
        Vector2 MinResolution { get; }
        int HighWildernessAreaId { get; }
        int HighWildernessSettingId { get; }

        string DefaultPlayerName { get; }
        int MaxPlayerLevel { get; }

        Vector2 PlayerStartLocation { get; }
        int GlobalSpawnRate { get; }
        int SpawnDistance { get; }
        int LayoutDistance { get; }
        float CooldownBetweenDamage { get; }
        int BaseDamage { get; }
        int SomeDamageModifier { get; }
        int LotsDamageModifier { get; }
        float FuelConsumptionModifier { get; }
        float SupplyConsumptionModifier { get; }
        int TerrorUpdatePeriod { get; }
        int AgentTimeoutCheckSeconds { get; }
        float ThermalTerrorMultiplier { get; }

        /// <summary>
        /// Per-unit heat gain is a float for linear, angular and lateral movement. Thresholds,
        /// grace periods, dissipation, recovery and hull damage are whole numbers, so mixing the
        /// two in arithmetic needs conversion.
        /// </summary>
        int HeatThreshold { get;  }
        float HeatPerUnitsLinear { get;  }
        float HeatPerUnitsAngular { get;  }
        float HeatPerUnitsLateral { get;  }
        int HeatDissipation { get;  }
        float HeatCheckFailRate { get;  }
        int HeatThresholdGrace { get;  }
        int HeatFailedGrace{ get;  }
        int ProvocationTime { get;  }
        int HeatRecoveryLevel{ get; }
        int HeatHullDamageThreshold { get; }
        int HeatHullDamage { get; }

        int FogMaskTileWidth { get; }
        float CombatAggroRange { get; }
        float SuppliesConsumedByScout { get; }
    }
}
