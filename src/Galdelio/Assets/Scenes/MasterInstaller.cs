/*
 * Registers the application's services, configuration assets, pools and factories with the Zenject
 * container so other code can receive them by injection. Most registrations are written out by
 * hand and use AsSingle, so each contract resolves to one shared instance per container.
 * Reflection passes then scan the executing assembly for concrete subclasses of Repository<>,
 * Controller and Presenter. Each one found is bound to its most specific interface, or for
 * presenters to a matching factory. All steps write into the inherited Container, and the
 * installer reads from nothing but its own inspector fields.
 */
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Galdelio.Assets.Code.Priderel.Core.Interfaces;
using Galdelio.Assets.Code.Priderel.Core.Provider;
using Galdelio.Assets.Code.Priderel.Data;
using Priderel.Data.BaseClasses;
using Priderel.Presentation.Formatters;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Pools;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Audio.Services;
using Galdelio.Assets.Code.Galdelio.Game.BehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Data.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Formatters;
using Galdelio.Assets.Code.Galdelio.Game.Fetches;
using Galdelio.Assets.Code.Galdelio.Game.Level_Mechanics;
using Galdelio.Assets.Code.Galdelio.Game.MemoryPools;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Repositories;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.FormatHelpers;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Assets.Code.Galdelio.UI.Tooltips;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Audio;
using Zenject;
using AudioSource = UnityEngine.AudioSource;
using IInstantiator = Galdelio.Assets.Code.Galdelio.Game.Services.IInstantiator;
using InputManager = Rewired.InputManager;

namespace Galdelio.Assets.Scenes {
    /// <summary>
    /// This class "installs" bindings that are shared between all scenes
    /// </summary>
    public class MasterInstaller : MonoInstaller<MasterInstaller>
    {
        /// <summary>
        /// Inspector-assigned asset references; unlike the resource-loaded bindings below, these
        /// four are bound with FromInstance, so the container hands out exactly the objects set
        /// here rather than creating new ones.
        /// </summary>
        public WellKnownSpriteProvider SpriteLibrary;
        public MusicTracks Music;
        public SFXList SFX;
        public SnapshotList Snapshots;

        /// <summary>
        /// Zenject calls this while installing the context. Bind calls only register recipes:
        /// instances are built when first resolved, except where NonLazy forces creation during
        /// install.
        /// </summary>
        public override void InstallBindings()
        {
            // Config
            Container.Bind<IConfiguration>().To<Configuration>().FromScriptableObjectResource("Configuration/Galdelio Configuration").AsSingle();
            Container.Bind<ILevelProgression>().To<LevelProgression>().FromScriptableObjectResource("Configuration/Galdelio Level Progression").AsSingle();

            // Providers
            Container.Bind<IWellKnownSpriteProvider>().To<WellKnownSpriteProvider>().FromInstance(SpriteLibrary).AsSingle(); 

            // Bound as concrete types with no interface, so consumers must inject MusicTracks,
            // SFXList and SnapshotList directly.
            Container.Bind<MusicTracks>().FromInstance(Music).AsSingle();
            Container.Bind<SFXList>().FromInstance(SFX).AsSingle();
            Container.Bind<SnapshotList>().FromInstance(Snapshots).AsSingle();

            // Plain C# classes: the container constructs them itself and fills their constructor
            // dependencies from these same bindings.
            Container.Bind<ILogger>().To<ConsoleLogger>().AsSingle();
            Container.Bind<IFileHelper>().To<FileHelper>().AsSingle();
            Container.Bind<IDeserializationService>().To<BinarySerializationService>().AsSingle();
            Container.Bind<IBinarySerializationService>().To<BinarySerializationService>().AsSingle();
            Container.Bind<IJsonSerializationService>().To<JsonSerializationService>().AsSingle();
            Container.Bind<IJsonToBinaryConverter>().To<JsonToBinaryConverter>().AsSingle();
            Container.Bind<IJsonSerializer>().To<JsonSerializer>().AsSingle();
            Container.Bind<ISceneLoader>().To<SceneLoader>().AsSingle();
            Container.Bind<IRandomUtility>().To<RandomUtility>().AsSingle();
            Container.Bind<IPreferencesService>().To<PreferencesService>().AsSingle();


            // UI Director
            Container.Bind<IUIDirector>().To<UIDirector>().FromComponentInNewPrefabResource("Prefabs/UI/UI Director").AsSingle();


            // Tooltip and InteractionPrompt are bound as plain classes, separately from the
            // presenter factories bound further down.
            Container.Bind<ITooltip>().To<Tooltip>().AsSingle();
            Container.Bind<IInteractionPrompt>().To<InteractionPrompt>().AsSingle();

            // Input
            Container.Bind<IPlayerInput>().To<RewiredPlayerInput>().AsSingle();
            // NonLazy makes the container instantiate the Rewired input manager prefab during
            // install, even if nothing ever injects InputManager.
            Container.Bind<InputManager>().FromComponentInNewPrefabResource("Prefabs/InitGame/Rewired Input Manager").AsSingle().NonLazy();

            // Generation
            Container.Bind<IProcGenUtility>().To<ProcGenUtility>().AsSingle();
            // Self-binding: LandmarkHandler is requested by its class type, not through an
            // interface.
            Container.Bind<LandmarkHandler>().AsSingle();
            Container.Bind<IWorldGenerator>().To<WorldGenerator>().AsSingle();
            Container.Bind<IWorldManager>().To<WorldManager>().AsSingle();
            Container.Bind<ILocomotiveService>().To<LocomotiveService>().AsSingle(); 
        
            // Factories
            Container.Bind<PrefabFactory<PlayerController>>().AsSingle();
            // Each PrefabFactory binding is keyed by its closed generic type, so
            // PrefabFactory<PlayerController> and PrefabFactory<LocomotiveProperties> are separate
            // singletons.
            Container.Bind<PrefabFactory<LocomotiveProperties>>().AsSingle();

            // Pools
            Container.BindMemoryPool<TransientMessage, TransientMessagePool>().WithInitialSize(2).ExpandByOneAtATime()
                .FromComponentInNewPrefabResource("Prefabs/Messages/TransientMessage")
                .UnderTransformGroup("Transient Messages");

            // Services
            Container.Bind<IOnScreenMessageService>().To<OnScreenMessageService>().AsSingle();

            // Misc
            Container.Bind<MetaNodeGraph>().FromComponentInNewPrefabResource("Prefabs/InitGame/MetaNodeGraph").WithGameObjectName("MetaNodeGraph").AsSingle();
            // FromComponentInHierarchy searches the already-loaded scene, so a PlayerCamera
            // component must exist there when this is first resolved.
            Container.Bind<PlayerCamera>().FromComponentInHierarchy().AsSingle();

            // Weapons
            Container.Bind<IEquipmentService>().To<EquipmentService>().AsSingle();
            Container.Bind<IProjectileService>().To<ProjectileService>().AsSingle();
            // Loaded from Resources like the other libraries; these ScriptableObject assets hold
            // authored data rather than runtime state.
            Container.Bind<IEquipmentLibrary>().To<EquipmentLibrary>().FromScriptableObjectResource("Equipment/EquipmentLibrary").AsSingle();

            // Spawning
            Container.Bind<ISpawnService>().To<SpawnService>().AsSingle();
            // Each AI service is bound beside its matching ScriptableObject library, which is
            // registered further down.
            Container.Bind<ITacticService>().To<TacticService>().AsSingle();
            Container.Bind<IAgentService>().To<AgentService>().AsSingle();
            Container.Bind<IPassionService>().To<PassionService>().AsSingle();
            Container.Bind<IAvailableDiscoveries>().To<AvailableDiscoveries>().AsSingle(); 

            // Libraries
            Container.Bind<ISpawnGroupLibrary>().To<SpawnGroupLibrary>().FromScriptableObjectResource("Procedural Generation/Spawning/SpawnGroupLibrary").AsSingle();
            Container.Bind<ITacticLibrary>().To<TacticLibrary>().FromScriptableObjectResource("AI/TacticLibrary").AsSingle();
            Container.Bind<IPassionLibrary>().To<PassionLibrary>().FromScriptableObjectResource("AI/PassionLibrary").AsSingle();
            Container.Bind<IHeatConsequenceLibrary>().To<HeatConsequenceLibrary>().FromScriptableObjectResource("Heat/ConsequenceLibrary").AsSingle();
            Container.Bind<IScoutLibrary>().To<ScoutLibrary>().FromScriptableObjectResource("Scouts/ScoutLibrary").AsSingle();
            // Each of these libraries is one ScriptableObject asset resolved by Resources path; a
            // missing asset fails only when the library is first resolved.
            Container.Bind<IWrathLibrary>().To<WrathLibrary>().FromScriptableObjectResource("AI/WrathLibrary").AsSingle(); 

            ///Pandora Services
            Container.Bind<ICharacterObservable>().To<CharacterObservable>().AsSingle();
            // These are ordinary AsSingle bindings; their grouping under the label above changes
            // nothing for Zenject.
            Container.Bind<ICharacterUpdateHandler>().To<CharacterUpdateHandler>().AsSingle();
            Container.Bind<IInstantiator>().To<Instantiator>().AsSingle();
            Container.Bind<IMessageDisplayFetch>().To<MessageDisplayFetch>().AsSingle();
            Container.Bind<ICharacterService>().To<CharacterService>().AsSingle();
            Container.Bind<ICharacterProgressionService>().To<CharacterProgressionService>().AsSingle();
            Container.Bind<IExoticEffectService>().To<ExoticEffectService>().AsSingle();
            Container.Bind<IStoryletService>().To<StoryletService>().AsSingle();
            Container.Bind<IWellKnownQualityProvider>().To<GaldelioWellKnownQualityProvider>().AsSingle();
            Container.Bind<IDockingService>().To<DockingService>().AsSingle();
            Container.Bind<IShopService>().To<ShopService>().AsSingle();
            Container.Bind<IScoutService>().To<ScoutService>().AsSingle();
            // ITime and IUnityTime are separate contracts with separate implementations.
            Container.Bind<ITime>().To<Time>().AsSingle();
            Container.Bind<IUnityTime>().To<UnityTime>().AsSingle();
            Container.Bind<IGameState>().To<GameState>().AsSingle();

            // Presentation
            Container.Bind<IStoryFormatter>().To<GaldelioStoryFormatter>().AsSingle();
            // Presentation helpers are plain-class singletons like the services above.
            Container.Bind<IDynamicTokenReplacement>().To<DynamicTokenReplacement>().AsSingle();

            //Factories
            Container.BindFactory<TooltipPresenter, TooltipFactory>();
            // BindFactory registers InteractionPromptFactory, which creates a new
            // InteractionPromptPresenter on each Create call instead of returning a singleton.
            Container.BindFactory<InteractionPromptPresenter, InteractionPromptFactory>();
            // Starts with 100 pre-built node instances from the prefab, so pathfinding can take
            // nodes from the pool instead of instantiating them one by one.
            Container.BindMemoryPool<PathFindingNode, PathFindingNode.PathFindNodePool>().WithInitialSize(100).FromComponentInNewPrefabResource("Prefabs/AI/PathFindingNode");

            // Bound after the tooltip factory, though the order of Bind calls only matters if a
            // type is registered twice.
            Container.Bind<ITooltipHelper>().To<TooltipHelper>().AsSingle();
            
            
            // The reflection-driven passes run after the hand-written bindings; each helper writes
            // straight into Container.
            BindRepositories();
            BindControllers();
            BindPresenterFactories();
            BindAudio();

            // Temporary
            Container.Bind<ITutorialService>().To<TutorialService>().AsSingle();
            // Ordinary singletons; nothing in this installer treats them differently from the
            // services above.
            Container.Bind<IPlaytestService>().To<PlaytestService>().AsSingle();
        }

        /// <summary>
        /// Hand-written repository bindings come first, then every concrete Repository&lt;&gt;
        /// subclass in the executing assembly is bound to its most specific repository interface.
        /// </summary>
        private void BindRepositories() {
            Container.Bind<ICharacterRepository>().To<CharacterRepository>().AsSingle();
            Container.Bind<IWorldProvider>().To<WorldProvider>().AsSingle();
            Container.Bind<IRepositoryManager>().To<RepositoryManager>().AsSingle();
            Container.Bind<IWorldDataRepository>().To<WorldDataRepository>().AsSingle();

            // A raw generic walk is needed because
            // typeof(Repository<>).IsAssignableFrom(typeof(Repository<Ship>)) is false for an open
            // generic.
            List<Type> repositoryTypes = GetDerivedClassesGeneric(typeof(Repository<>));

            foreach (Type repositoryType in repositoryTypes) {
                // Reads the element type from the direct base class. For a class ShipRepository :
                // Repository<Ship> this gives Ship; a non-generic direct base has no generic
                // arguments, and First then throws.
                Type containedType = repositoryType.BaseType.GetGenericArguments().First();
                Type baseInterface = typeof(IRepository<>).MakeGenericType(containedType);
                // Continuing the example, if ShipRepository implements IShipRepository :
                // IRepository<Ship>, that interface is returned. With no derived interface,
                // IRepository<Ship> itself is returned.
                Type specificInterface = GetImplementedInterfaceThatImplements(repositoryType, baseInterface);

                // The non-generic Bind overloads take Type arrays because the types are only known
                // at run time.
                Container.Bind(new[] { specificInterface }).To(new[] { repositoryType }).AsSingle();
            }
        }

        /// <summary>
        /// Binds each concrete Controller subclass to its most specific IController-derived
        /// interface; any failure stops installation with the controller's name in the message.
        /// </summary>
        private void BindControllers() {
            // GetDerivedClasses excludes abstract types, and interfaces count as abstract, so only
            // concrete controller classes are returned.
            List<Type> controllerTypes = GetDerivedClasses(typeof(Controller));

            foreach (Type controllerType in controllerTypes) {
                try {
                    // Throws InvalidOperationException when the class implements no interface
                    // assignable to IController.
                    Type specificInterface = GetImplementedInterfaceThatImplements(controllerType, typeof(IController));

                    Container.Bind(new[] { specificInterface }).To(new[] { controllerType }).AsSingle();
                }
                catch (Exception exception) {
                    // The rethrow keeps the original exception as InnerException and adds the
                    // offending type's name.
                    throw new Exception(controllerType.Name + " does not implement an interface inheriting from IController", exception);
                }
            }
        }

        /// <summary>
        /// Binds an IPresenterFactory&lt;T&gt; for each concrete Presenter subclass rather than the
        /// presenter itself, so consumers create presenters on demand through the factory.
        /// </summary>
        private void BindPresenterFactories() {
            List<Type> presenterTypes = GetDerivedClasses(typeof(Presenter));

            foreach (Type presenterType in presenterTypes) {
                // Unlike BindControllers there is no try/catch here, so a presenter without an
                // IPresenter-derived interface surfaces the bare InvalidOperationException.
                Type specificInterface = GetImplementedInterfaceThatImplements(presenterType, typeof(IPresenter));
                Type factoryInterface = typeof(IPresenterFactory<>).MakeGenericType(specificInterface);
                // For FooPresenter implementing IFooPresenter, this binds
                // IPresenterFactory<IFooPresenter> to PresenterFactory<FooPresenter,
                // IFooPresenter>.
                Type factoryType = typeof(PresenterFactory<,>).MakeGenericType(presenterType, specificInterface);

                Container.Bind(new[] { factoryInterface }).To(new[] { factoryType }).AsSingle();
            }
        }

        /// <summary>
        /// Loads the master AudioMixer from Resources and sets up pooled AudioSources for music and
        /// sound effects.
        /// </summary>
        private void BindAudio() {
            Container.Bind<AudioMixer>().FromResource("Audio/Mastering/Master").AsSingle();

            // Both pools parent their instances under the same "Audio Sources" group. Music starts
            // with one source and SFX with ten, and each grows by one when empty.
            Container.BindMemoryPool<AudioSource, MusicSourcePool>().WithInitialSize(1).ExpandByOneAtATime().FromComponentInNewPrefabResource("Prefabs/Audio/MusicSource").UnderTransformGroup("Audio Sources");
            Container.BindMemoryPool<AudioSource, SFXSourcePool>().WithInitialSize(10).ExpandByOneAtATime().FromComponentInNewPrefabResource("Prefabs/Audio/SFXSource").UnderTransformGroup("Audio Sources");

            Container.Bind<IMusicService>().To<MusicService>().AsSingle();
            Container.Bind<ISFXService>().To<SFXService>().AsSingle();
        }

        /// <summary>
        /// Scans only the assembly containing this installer; types in other assemblies are never
        /// found.
        /// </summary>
        private static List<Type> GetDerivedClassesGeneric(Type genericBaseType) {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t => IsSubclassOfRawGeneric(genericBaseType, t) && !t.IsAbstract).ToList();
        }

        private static List<Type> GetDerivedClasses(Type baseType) {
            // t != baseType drops the base class itself; IsAssignableFrom also matches indirect
            // subclasses.
            return Assembly.GetExecutingAssembly().GetTypes().Where(t => t != baseType && baseType.IsAssignableFrom(t) && !t.IsAbstract).ToList();
        }

        /// <summary>
        /// Walks up the base-class chain, comparing generic type definitions. For ShipRepository :
        /// Repository&lt;Ship&gt; it checks ShipRepository, then Repository&lt;Ship&gt;, whose
        /// definition Repository&lt;&gt; matches.
        /// </summary>
        static bool IsSubclassOfRawGeneric(Type generic, Type toCheck) {
            // Stopping at object or null ends the walk once the root of the hierarchy is reached
            // without a match.
            while (toCheck != null && toCheck != typeof(object)) {
                // Reducing a closed generic to its definition lets Repository<Ship> and
                // Repository<Item> both match Repository<>.
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur) {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Returns the most derived interface assignable to baseInterface (GetInterfaces lists a base
        /// class's interfaces first). baseInterface is assignable to itself, so it is returned when
        /// nothing derives from it. First throws InvalidOperationException when nothing matches.
        /// </summary>
        static Type GetImplementedInterfaceThatImplements(Type type, Type baseInterface) {
            var candidates = type.GetInterfaces().Where(baseInterface.IsAssignableFrom).ToList();
            // Example: with candidates {IController, IFooController}, IController is assignable
            // from IFooController and is skipped, so IFooController is returned. Two unrelated
            // derived interfaces both pass, and the earlier one wins.
            return candidates.First(i => !candidates.Any(o => o != i && i.IsAssignableFrom(o)));
        }
    }
}
