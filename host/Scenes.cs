// The scenes the game loads, built plainly in code (no scene files), and the master installer's inspector fields.
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Setup;
using Galdelio.Assets.Code.Galdelio.Game.Tutorial;
using Galdelio.Assets.Code.Galdelio.Tests;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Assets.Scenes;
using Priderel.Core.DataInterfaces;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace Galdelio.Hosting
{
    public static class Scenes
    {
        public const string TitleScreen = "Title Screen";

        public static MasterInstaller MasterInstaller()
        {
            var gameObject = new GameObject("MasterInstaller");
            Object.DontDestroyOnLoad(gameObject);
            var installer = gameObject.AddComponent<MasterInstaller>();
            installer.SpriteLibrary = Resources.Load<WellKnownSpriteProvider>("Installer/WellKnownSpriteProvider");
            installer.Music = Resources.Load<MusicTracks>("Installer/MusicTracks");
            installer.SFX = Resources.Load<SFXList>("Installer/SFXList");
            installer.Snapshots = Resources.Load<SnapshotList>("Installer/SnapshotList");
            // The snapshots are the master mixer's own, as in the mixer asset.
            var mixer = Resources.Load<AudioMixer>("Audio/Mastering/Master");
            installer.Snapshots.Default = mixer.FindSnapshot("Default");
            installer.Snapshots.DipEnvironment = mixer.FindSnapshot("DipEnvironment");
            return installer;
        }

        public static void Register()
        {
            SceneManager.RegisterScene(TitleScreen, scene =>
            {
                var title = New("Title Screen").AddComponent<TitleScreen>();
                title.AlphaNotesGO = New("Alpha Notes", title.transform);
                New("EventSystem").AddComponent<EventSystem>();
            });
            SceneManager.RegisterScene("Init Game", scene =>
            {
                New("InitGame").AddComponent<InitGame>();
                New("Startup").AddComponent<Startup>().UISceneName = "UI";
                New("EventSystem").AddComponent<EventSystem>();
                PlayerCamera();
            });
            // The controls page's Done button calls its presenter, as wired in the prefab.
            var controls = Resources.Load<ControlsPresenter>("Prefabs/UI/Views/Main Menu/Controls/GaldelioControlMapper");
            controls.DoneButton.onClick.AddPersistentListener(controls, nameof(ControlsPresenter.OnClickDone));
            SceneManager.RegisterScene("UI", scene => New("EventSystem").AddComponent<EventSystem>());
            RegisterTesters();
        }

        /// <summary>The editor's scene testers and a tutorial prompt, each a scene of its own.</summary>
        private static void RegisterTesters()
        {
            // A ship falling through a label's trigger; the tester passes once the label is discovered.
            SceneManager.RegisterScene("World Label Test", scene =>
            {
                var label = New("Label");
                label.transform.position = new Vector3(100000, -100);
                var area = label.AddComponent<BoxCollider2D>();
                area.isTrigger = true;
                area.size = new Vector2(200, 20);
                var behaviour = label.AddComponent<LabelBehavior>();
                behaviour.textMesh = New("Text", label.transform).AddComponent<TextMesh>();
                behaviour.expMesh = New("Exp", label.transform).AddComponent<TextMesh>();
                var ship = New("Ship");
                ship.tag = "Player";
                ship.transform.position = new Vector3(100000, 0);
                ship.AddComponent<Rigidbody2D>().gravityScale = 0;
                ship.AddComponent<CircleCollider2D>();
                var tester = New("WorldLabelTests").AddComponent<WorldLabelTests>();
                tester.label = behaviour;
                tester.ship = ship.transform;
            });
            SceneManager.RegisterScene("AI Test", scene => New("AITestTester").AddComponent<AITestTester>().tactic = Resources.Load<Tactic>("AI/Tactics/Close In"));
            SceneManager.RegisterScene("Long Distance Path Test", scene => New("LongDistancePathTester").AddComponent<LongDistancePathTester>());
            SceneManager.RegisterScene("IoC Test", scene => New("IoCTest").AddComponent<IoCTest>());
            // A tutorial prompt where the locomotive is, so it is touched as the scene starts.
            SceneManager.RegisterScene("Tutorial Test", scene =>
            {
                var go = New("Tutorial");
                var player = Object.FindObjectOfType<PlayerController>();
                if (player != null) go.transform.position = player.transform.position;
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                var tutorial = go.AddComponent<TutorialBehaviour>();
                tutorial.TutorialId = 7;
                tutorial.Text = go.AddComponent<TextMeshPro>();
                tutorial.Text.text = "Press [Interact] to dock";
            });
        }

        /// <summary>The player's camera, with the skybox it scales when zooming.</summary>
        private static void PlayerCamera()
        {
            var camera = New("PlayerCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<PlayerCamera>().Skybox = New("Skybox", camera.transform).transform;
        }

        /// <summary>A scene for each SceneData the configuration's regions reach.</summary>
        public static void RegisterProcedural()
        {
            var regions = ProjectContext.Instance.Container.Resolve<IConfiguration>().BaseGameRegions ?? new RegionData[0];
            var rings = regions.SelectMany(r => new[] { r.Core, r.Inner, r.Outer }).Where(r => r != null);
            var scenes = rings.SelectMany(r => (r.EssentialLandmarks ?? new List<EssentialScene>()).Select(e => e.Scene)
                .Concat(new[] { r.Discoveries, r.Spectacles, r.Decorations }.SelectMany(c => c?.Library?.ScenesInLibrary ?? new List<SceneData>())));
            foreach (var data in scenes.Where(s => s != null).Distinct())
            {
                SceneManager.RegisterScene(data.name, scene => Procedural(data));
            }
        }

        private static void Procedural(SceneData data)
        {
            var root = New(data.name);
            if (Object.FindObjectOfType<PlayerCamera>() == null)
            {
                // A scene started on its own (playtest) brings the camera Init Game would hold.
                PlayerCamera();
            }
            var behaviour = root.AddComponent<SceneBehaviour>();
            behaviour.ScenesData = data;
            behaviour.Landmarks = (data.LandmarkDatas ?? new List<LandmarkData>()).Select(landmark =>
            {
                var gameObject = New(landmark.Name, root.transform);
                gameObject.transform.localPosition = landmark.LocalPosition;
                var landmarkBehaviour = Landmark(gameObject, landmark);
                landmarkBehaviour.LandmarkName = landmark.Name;
                landmarkBehaviour.InstanceId = landmark.ID;
                return landmarkBehaviour;
            }).ToArray();
            behaviour.NodeGraph = Graph(root.transform, data.Radius);
            if (data.Type == ProcType.Decoration)
            {
                // A decoration's art (the Rocks) is solid: a blank obstacle of hard surface at its centre.
                var obstacle = New("Obstacle", root.transform).AddComponent<CircleCollider2D>();
                obstacle.radius = data.Radius / 3f;
                obstacle.sharedMaterial = new PhysicsMaterial2D("Hard Surface");
            }
            // A background layer, drawn with parallax when the preference allows.
            New("Parallax", root.transform).AddComponent<ParallaxLayer>();
        }

        /// <summary>The scene's path-finding graph: a centre node and a ring of eight, each joined to its neighbours; the ring nodes are exits.</summary>
        private static NodeGraph Graph(Transform root, float radius)
        {
            var graph = New("NodeGraph", root).AddComponent<NodeGraph>();
            graph.Radius = radius;
            graph.connectedNodes = new List<AStarNode>();
            var centre = Node(graph, Vector2.zero, false);
            var ring = Enumerable.Range(0, 8).Select(i => Node(graph, Quaternion.Euler(0, 0, i * 45f) * Vector3.up * radius * 0.75f, true)).ToList();
            for (var i = 0; i < ring.Count; i++)
            {
                ring[i].connectedNodes.AddRange(new AStarNode[] { centre, ring[(i + 1) % 8], ring[(i + 7) % 8] });
                centre.connectedNodes.Add(ring[i]);
            }
            return graph;
        }

        private static PathFindingNode Node(NodeGraph graph, Vector2 position, bool exit)
        {
            var node = New("Node", graph.transform).AddComponent<PathFindingNode>();
            node.transform.localPosition = position;
            node.exitNode = exit;
            node.connectedNodes = new List<AStarNode>();
            return node;
        }

        private static LandmarkBehaviour Landmark(GameObject gameObject, LandmarkData landmark)
        {
            switch (landmark.Type)
            {
                case LandmarkType.Port:
                    // The port's inspector fields (ids of src/Resources/Content/settings.json and areas.json) and its docking trigger.
                    var port = gameObject.AddComponent<PortBehaviour>();
                    var major = landmark.Name == "Port Ash";
                    port.IsMajorPort = major;
                    port.SettingId = major ? 2 : 3;
                    port.ListofAreas = major ? new List<int> { 2, 3 } : new List<int> { 4 };
                    var trigger = gameObject.AddComponent<BoxCollider2D>();
                    trigger.size = new Vector2(70f, 120f);
                    trigger.isTrigger = true;
                    return port;
                case LandmarkType.Discovery:
                    // The discovery's storylet is the content's event of its name, given once injected; it is found by flying into its trigger.
                    var discovery = gameObject.AddComponent<DiscoveryBehaviour>();
                    var container = ProjectContext.Instance.Container;
                    container.Inject(discovery);
                    discovery.Init(container.Resolve<IEventRepository>().GetAll().First(e => e.Name == landmark.Name).Id);
                    Trigger(gameObject);
                    return discovery;
                case LandmarkType.Spectacle:
                    // The Weeping Arch's inspector fields; it is found by flying into its trigger.
                    var spectacle = gameObject.AddComponent<SpectacleBehaviour>();
                    spectacle.Description = "Black water weeps from the arch and falls away into nothing.";
                    spectacle.ExperienceGained = 50;
                    spectacle.TerrorChange = 5;
                    Trigger(gameObject);
                    return spectacle;
                case LandmarkType.Label:
                    var label = gameObject.AddComponent<LabelBehavior>();
                    label.LType = landmark.LabelType;
                    label.textMesh = New("Label", gameObject.transform).AddComponent<TextMesh>();
                    label.textMesh.text = landmark.Label;
                    label.expMesh = New("Experience", gameObject.transform).AddComponent<TextMesh>();
                    // The label is found by flying through its trigger.
                    Trigger(gameObject);
                    return label;
                default: return gameObject.AddComponent<LandmarkBehaviour>();
            }
        }

        /// <summary>The trigger a landmark is found by when the locomotive flies into it.</summary>
        private static void Trigger(GameObject gameObject)
        {
            var trigger = gameObject.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 150f;
        }

        private static GameObject New(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name);
            if (parent != null) gameObject.transform.SetParent(parent, false);
            return gameObject;
        }
    }
}
