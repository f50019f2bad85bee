/*
 * Unity asset holding the game's tunables as serialized private fields, each exposed read-only
 * through an IConfiguration property except EditorMode, which can also be set at run time. Most
 * properties return the stored value unchanged; the path properties join it to Application paths
 * every time they are read, and DataRootDirectoryUrl leaves absolute URIs and rooted paths as they
 * are. Field defaults apply only to a newly created asset, since values saved in the asset replace
 * them.
 */
using System;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data.ScriptableObjects
{
    /// <summary>
    /// The game's tuning asset (Resources "Configuration/Galdelio Configuration"). The directory
    /// values are stored relative and handed out as full paths: DataDirectory under
    /// persistentDataPath, ResourcesDirectory and a relative DataRootDirectoryUrl under the
    /// application's folder.
    /// </summary>
    [CreateAssetMenu(fileName = "Galdelio Configuration", menuName = "Galdelio Objects/Configuration/Configuration", order = 1)]
    public class Configuration : ScriptableObject, IConfiguration
    {
        [Header("Paths")]
        [SerializeField] private string _gameVersion = "0.1.0";
        [SerializeField] private string _dataDirectory = "data";
        /// <summary>
        /// Unlike the other directories, RootStorageDirectory is handed out as stored, not joined
        /// to any application path.
        /// </summary>
        [SerializeField] private string _rootStorageDirectory = "storage";
        [SerializeField] private string _resourcesDirectory = "Resources/Content";
        /// <summary>
        /// With this default, DataRootDirectoryUrl and ResourcesDirectory resolve to the same
        /// folder, so DownloadJson sees a file URI and copies the packaged JSON instead of fetching
        /// over the network.
        /// </summary>
        [SerializeField] private string _dataRootDirectoryUrl = "Resources/Content";

        [Header("World")]
        [SerializeField] private RegionData[] _baseGameRegions = new RegionData[0];
        [SerializeField] private float _procGenPadding;
        [SerializeField] private bool _editorMode;
        [SerializeField] private Vector2 _minResolution;
        [SerializeField] private int _highWildernessAreaId;
        [SerializeField] private int _highWildernessSettingId;
        [SerializeField] private string _defaultPlayerName;
        [SerializeField] private int _maxPlayerLevel;
        [SerializeField] private Vector2 _playerStartLocation;
        [SerializeField] private int _globalSpawnRate = 100;
        [SerializeField] private int _spawnDistance;
        [SerializeField] private int _layoutDistance;
        [SerializeField] private int _fogMaskTileWidth = 500;

        [Header("Damage and survival")]
        [SerializeField] private float _cooldownBetweenDamage;
        [SerializeField] private int _baseDamage;
        [SerializeField] private int _someDamageModifier;
        [SerializeField] private int _lotsDamageModifier;
        [SerializeField] private float _fuelConsumptionModifier;
        [SerializeField] private float _supplyConsumptionModifier;
        [SerializeField] private int _terrorUpdatePeriod;
        [SerializeField] private int _agentTimeoutCheckSeconds;
        [SerializeField] private float _thermalTerrorMultiplier;
        [SerializeField] private float _combatAggroRange;
        [SerializeField] private float _suppliesConsumedByScout;
        [SerializeField] private int _provocationTime;

        [Header("Heat")]
        [SerializeField] private int _heatThreshold;
        [SerializeField] private float _heatPerUnitsLinear;
        [SerializeField] private float _heatPerUnitsAngular;
        [SerializeField] private float _heatPerUnitsLateral;
        [SerializeField] private int _heatDissipation;
        [SerializeField] private float _heatCheckFailRate;
        [SerializeField] private int _heatThresholdGrace;
        [SerializeField] private int _heatFailedGrace;
        [SerializeField] private int _heatRecoveryLevel;
        [SerializeField] private int _heatHullDamageThreshold;
        [SerializeField] private int _heatHullDamage;

        /// <summary>
        /// Returned exactly as stored in the asset, not read from the build.
        /// </summary>
        public string GameVersion { get { return _gameVersion; } }
        /// <summary>
        /// Rebuilt on every read; if _dataDirectory is itself rooted, Path.Combine returns it
        /// unchanged and persistentDataPath is ignored.
        /// </summary>
        public string DataDirectory { get { return Path.Combine(Application.persistentDataPath, _dataDirectory); } }
        public string RootStorageDirectory { get { return _rootStorageDirectory; } }
        /// <summary>
        /// Resolved against Application.dataPath on every read, with the same rooted-path rule as
        /// DataDirectory.
        /// </summary>
        public string ResourcesDirectory { get { return Path.Combine(Application.dataPath, _resourcesDirectory); } }

        public string DataRootDirectoryUrl
        {
            get
            {
                // An absolute URI or a rooted path is returned unchanged; anything else, like the
                // default "Resources/Content", is joined to Application.dataPath.
                return Uri.IsWellFormedUriString(_dataRootDirectoryUrl, UriKind.Absolute) || Path.IsPathRooted(_dataRootDirectoryUrl)
                    ? _dataRootDirectoryUrl
                    : Path.Combine(Application.dataPath, _dataRootDirectoryUrl);
            }
        }

        /// <summary>
        /// Returns the stored array itself, empty by default rather than null, so callers can
        /// iterate without a null check, and any change they make alters the asset's own data.
        /// </summary>
        public RegionData[] BaseGameRegions { get { return _baseGameRegions; } }
        public float ProcGenPadding { get { return _procGenPadding; } }
        /// <summary>
        /// The only setter; it writes the asset's field directly, and in the editor changes made to
        /// a ScriptableObject at run time persist in the asset.
        /// </summary>
        public bool EditorMode { get { return _editorMode; } set { _editorMode = value; } }
        public Vector2 MinResolution { get { return _minResolution; } }
        public int HighWildernessAreaId { get { return _highWildernessAreaId; } }
        public int HighWildernessSettingId { get { return _highWildernessSettingId; } }
        public string DefaultPlayerName { get { return _defaultPlayerName; } }
        public int MaxPlayerLevel { get { return _maxPlayerLevel; } }
        public Vector2 PlayerStartLocation { get { return _playerStartLocation; } }
        public int GlobalSpawnRate { get { return _globalSpawnRate; } }
        public int SpawnDistance { get { return _spawnDistance; } }
        public int LayoutDistance { get { return _layoutDistance; } }
        public float CooldownBetweenDamage { get { return _cooldownBetweenDamage; } }
        public int BaseDamage { get { return _baseDamage; } }
        public int SomeDamageModifier { get { return _someDamageModifier; } }
        public int LotsDamageModifier { get { return _lotsDamageModifier; } }
        public float FuelConsumptionModifier { get { return _fuelConsumptionModifier; } }
        public float SupplyConsumptionModifier { get { return _supplyConsumptionModifier; } }
        public int TerrorUpdatePeriod { get { return _terrorUpdatePeriod; } }
        public int AgentTimeoutCheckSeconds { get { return _agentTimeoutCheckSeconds; } }
        public float ThermalTerrorMultiplier { get { return _thermalTerrorMultiplier; } }
        public int HeatThreshold { get { return _heatThreshold; } }
        public float HeatPerUnitsLinear { get { return _heatPerUnitsLinear; } }
        public float HeatPerUnitsAngular { get { return _heatPerUnitsAngular; } }
        public float HeatPerUnitsLateral { get { return _heatPerUnitsLateral; } }
        public int HeatDissipation { get { return _heatDissipation; } }
        public float HeatCheckFailRate { get { return _heatCheckFailRate; } }
        public int HeatThresholdGrace { get { return _heatThresholdGrace; } }
        public int HeatFailedGrace { get { return _heatFailedGrace; } }
        public int ProvocationTime { get { return _provocationTime; } }
        public int HeatRecoveryLevel { get { return _heatRecoveryLevel; } }
        public int HeatHullDamageThreshold { get { return _heatHullDamageThreshold; } }
        public int HeatHullDamage { get { return _heatHullDamage; } }
        public int FogMaskTileWidth { get { return _fogMaskTileWidth; } }
        public float CombatAggroRange { get { return _combatAggroRange; } }
        public float SuppliesConsumedByScout { get { return _suppliesConsumedByScout; } }
    }
}
