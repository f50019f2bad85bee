/*
 * Checks the game's art components by stepping the engine frame by frame and reading back
 * positions, scales, frames and animator parameters. Two tests start a whole game through Host and
 * steer it with Host.Execute commands. The others build bare GameObjects after EngineLoop.Reset,
 * set each component's fields while its object is inactive, then activate it. Time moves only
 * through EngineLoop.Step or "wait n", both counted in frames at 60 to a second, so each frame
 * count below is really a duration. Near compares vectors within a distance, and Controller builds
 * throwaway animator controllers for the trigger checks.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using Galdelio.Assets.Code.Galdelio.Art.Animations.Flocking;
using Galdelio.Assets.Code.Galdelio.Art.Interactions;
using Galdelio.Assets.Code.Galdelio.Art.Managers;
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Hosting;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using Zenject;

namespace Galdelio.Tests
{
    /// <summary>
    /// The Engine collection stops xUnit from running these tests in parallel with others in it,
    /// since they share one engine loop, scene and project context.
    /// </summary>
    [Collection("Engine")]
    public class ArtTests
    {
        // Fields are set while the object is inactive, so Awake sees them.
        static GameObject Inactive(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // With worldPositionStays false the object keeps local position zero, so it sits at
            // its parent's origin; a null parent leaves it at the scene root.
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// One EngineLoop.Step is one frame. The frame counts in these tests assume 60 frames to a
        /// second, as the zoom and spinner checks show.
        /// </summary>
        static void Steps(int n)
        {
            for (var i = 0; i < n; i++) EngineLoop.Step();
        }

        /// <summary>
        /// Passes when the points are less than tolerance apart (0.01 units by default); on failure
        /// the message prints both.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
            Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

        static void AddCamera() => new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

        /// <summary>
        /// Builds a controller in code in which each name becomes a Trigger parameter, read back
        /// later with GetBool. States are optional and give a clip length to wait out.
        /// </summary>
        static RuntimeAnimatorController Controller(string[] triggers, params AnimatorState[] states) => new RuntimeAnimatorController
        {
            parameters = triggers.Select(t => new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger }).ToArray(),
            states = states
        };

        // A new game through the host, its opening storylet left and no marauder about.
        static void NewGame()
        {
            // Each game gets a new, empty data folder under the temp path, so options or saves
            // left by an earlier test are not read back.
            System.Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()));
            Host.Start();
            // Clicks through the title and the opening storylet, waiting 300 frames for the game
            // to load and 60 after each panel.
            foreach (var step in new[] { "click New Game", "wait 300", "click Cast off", "wait 60", "click Onwards!", "wait 60", "click CloseButton", "wait 60" }) Host.Execute(step);
            foreach (var agent in Object.FindObjectsOfType<AgentController>()) Object.Destroy(agent.gameObject);
        }

        [Fact]
        public void PlayerCameraZoomsOutWhenFastAndShakesOnImpact()
        {
            NewGame();
            var player = Object.FindObjectOfType<PlayerController>().transform;
            var camera = Object.FindObjectOfType<PlayerCamera>();

            Host.Execute("hold Move_Vertical 1");
            // Holds forward thrust and polls one frame at a time, for at most 180 frames (three
            // seconds), until momentum reaches Fast; the zoom is timed from that frame.
            for (var i = 0; i < 180 && player.GetComponent<PlayerController>().CurrentMomentum != PlayerMomentum.Fast; i++) Host.Execute("wait 1");
            // One zoom runs from fast momentum on: it is done ZoomSpeed (a second) later.
            Host.Execute("wait 60");
            // Zoomed out, the orthographic size is 540 × 1.2 = 648, checked to one decimal place,
            // and the skybox scales by the same 1.2.
            Assert.Equal(540f * 1.2f, camera.GetComponent<Camera>().orthographicSize, 1);
            Near(new Vector3(1.2f, 1.2f, 1.2f), camera.Skybox.localScale);
            Host.Execute("release Move_Vertical");
            // After release, 300 frames (five seconds) let momentum drop and the zoom return to
            // 540 with a unit skybox.
            Host.Execute("wait 300");
            Assert.Equal(540f, camera.GetComponent<Camera>().orthographicSize, 1);
            Near(Vector3.one, camera.Skybox.localScale);

            // The largest 2D offset from the player over ten frames is kept rather than one
            // sample. 200 frames later the camera must be back within 0.1 of the player.
            camera.ShakeCamera(2f, 0.5f);
            var shaken = 0f;
            for (var i = 0; i < 10; i++)
            {
                Host.Execute("wait 1");
                shaken = Mathf.Max(shaken, Vector2.Distance(camera.transform.position, player.position));
            }
            Host.Execute("wait 200");

            Assert.True(shaken > 0.5f);
            Assert.True(Vector2.Distance(camera.transform.position, player.position) < 0.1f);
        }

        [Fact]
        public void ParallaxLayersAndShipParallaxMoveWithTheirDrivers()
        {
            NewGame();
            var player = Object.FindObjectOfType<PlayerController>().transform;
            var layer = Object.FindObjectOfType<ParallaxLayer>().transform;
            // Start positions of the locomotive and the first parallax layer, so both moves are
            // measured as differences.
            var from = new[] { player.position, layer.position };
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 60");
            Host.Execute("release Move_Vertical");

            // The layer moves Depth (a tenth) of the locomotive's move.
            Assert.True(player.position.y - from[0].y > 50f);
            Near((player.position - from[0]) * 0.1f, layer.position - from[1]);

            // A bare ShipParallax with one hull and an offset range of -2 to 2. It is driven
            // through an AgentAnimationManager that is given an Animator and this parallax.
            var hull = new GameObject("Hull").transform;
            var parallax = new GameObject("Ship").AddComponent<ShipParallax>();
            parallax.Trans = new[] { hull };
            parallax.Min = -2;
            parallax.Max = 2;
            var manager = new GameObject("Agent").AddComponent<AgentAnimationManager>();
            manager.Animator = manager.gameObject.AddComponent<Animator>();
            manager.Parallax = parallax;

            // A turn of 1 with no other movement. After 30 frames the hull is partway to its
            // limit, and after 600 more it has settled at Min, checked to two decimal places.
            manager.SetMovementProperties(1f, 0f, 0f, Vector3.zero);
            Steps(30);
            var half = hull.localPosition.x;
            Steps(600);

            // Turning right (positive turn) shifts the offset the other way, toward Min.
            Assert.InRange(half, -1.99f, -0.1f);
            Assert.Equal(-2f, hull.localPosition.x, 2);

            // A layer set up again keeps its children's size, and with parallax off gives them back their own.
            var background = Inactive("Background");
            var sprite = new GameObject("Sprite").transform;
            sprite.SetParent(background.transform, false);
            var backgroundLayer = background.AddComponent<ParallaxLayer>();
            // The layer is built by hand, so it is injected from the project context that
            // NewGame's host set up, and only then activated.
            ProjectContext.Instance.Container.Inject(backgroundLayer);
            background.SetActive(true);
            // InitPosition runs after activation. ParallaxLayer.SetActive is static, called on the
            // type rather than on this layer.
            backgroundLayer.InitPosition();
            ParallaxLayer.SetActive(true);
            // With parallax on, the child's scale becomes 1/0.9 ≈ 1.11, which cancels a 0.9 layer
            // scale (0.9 × 1.11 = 1). With parallax off it is back at 1.
            Near(Vector3.one / 0.9f, sprite.localScale);
            ParallaxLayer.SetActive(false);
            Near(Vector3.one, sprite.localScale);
        }

        [Fact]
        public void SwarmletsFlockAfterTheirTargetAndAreReplacedWhenKilled()
        {
            EngineLoop.Reset();
            var target = new GameObject("Target").transform;
            // The swarmlet template has a fixed size of 1, a top speed of 10 and no sprites to
            // tint. It is made active before the swarm, which copies it.
            var prefab = Inactive("Swarmlet");
            prefab.AddComponent<SortingGroup>();
            var swarmlet = prefab.AddComponent<Swarmlet>();
            swarmlet.MaxSpeed = 10;
            swarmlet.MinSize = swarmlet.MaxSize = 1;
            swarmlet.SpritesToTint = new SpriteRenderer[0];
            prefab.SetActive(true);
            var death = Inactive("Death");
            // A swarm of five placed within radius 1, chasing target. Its animation manager and
            // Animator are set before activation, like the other fields.
            var swarmGo = Inactive("Swarm");
            var swarm = swarmGo.AddComponent<SwarmController>();
            swarm.Prefab = prefab;
            swarm.DeathPrefab = death;
            swarm.SwarmCount = 5;
            swarm.SwarmRadius = 1;
            swarm.MoveTarget = target;
            swarm.AgentAnimationManager = swarmGo.AddComponent<AgentAnimationManager>();
            swarm.AgentAnimationManager.Animator = swarmGo.AddComponent<Animator>();
            swarmGo.SetActive(true);

            // Two frames let the swarm spawn around the origin before the target jumps 20 units
            // along x; the next 60 frames are one second of chase.
            Steps(2);
            target.position = new Vector3(20, 0, 0);
            Steps(60);

            var members = Object.FindObjectsOfType<Swarmlet>();
            Assert.Equal(5, members.Length);
            // The template is not among the five: by now it is destroyed, and a destroyed Unity
            // object compares equal to null.
            Assert.True(prefab == null);
            // 6 to 10 units a second toward the target, from within 1 unit of the origin.
            Assert.All(members, m => Assert.InRange(m.transform.position.x, 4f, 12f));

            // The swarm moves on without touching the swarmlets killed before it.
            var errors = 0;
            // Exceptions raised while frames run are counted through the log, so the test can
            // assert that the kill caused none.
            Application.logMessageReceived += (m, s, t) => errors += t == LogType.Exception ? 1 : 0;
            swarm.Kill();
            Steps(10);
            Assert.Empty(Object.FindObjectsOfType<Swarmlet>());
            Assert.Equal(0, errors);
            // Each of the five killed swarmlets leaves one death effect under the swarm; clones
            // keep the prefab's name as their prefix.
            Assert.Equal(5, swarmGo.transform.Cast<Transform>().Count(t => t.name.StartsWith("Death")));
        }

        [Fact]
        public void FollowersTrailTheirTargets()
        {
            // Four kinds of follower are built side by side, moved in one frame, and checked after
            // 1, 11 and 131 frames.
            EngineLoop.Reset();
            var head = Inactive("Head");
            // Two links start one and two units below the head, which is Offset 1 apart, and they
            // must stay within that distance while the head moves.
            var links = Enumerable.Range(1, 2).Select(i => new GameObject("Link" + i).transform).ToArray();
            links[0].SetParent(head.transform, false);
            links[0].localPosition = new Vector3(0, -1);
            links[1].SetParent(head.transform, false);
            links[1].localPosition = new Vector3(0, -2);
            var follower = head.AddComponent<Follower>();
            follower.Children = links;
            follower.Offset = 1;
            follower.followSpeed = 10;
            head.SetActive(true);

            var tail = Inactive("Tail");
            var segments = Enumerable.Range(1, 2).Select(i => new GameObject("Segment" + i).transform).ToArray();
            segments[0].SetParent(tail.transform, false);
            segments[0].localPosition = new Vector3(0, -2);
            segments[1].SetParent(tail.transform, false);
            segments[1].localPosition = new Vector3(0, -3);
            tail.AddComponent<RotationFollower>().Children = segments;
            tail.SetActive(true);

            var chainHead = Inactive("ChainHead");
            var sprites = Enumerable.Range(1, 2).Select(i => new GameObject("Sprite" + i).transform).ToArray();
            // TimeOffset 5: the chain turns toward the head's rotation over several frames rather
            // than copying it.
            var chain = chainHead.AddComponent<SpriteFollowChain>();
            chain.Children = sprites;
            chain.TimeOffset = 5;
            chainHead.SetActive(true);

            var ikTarget = new GameObject("IKTarget").transform;
            // The IK follower reaches the target's position (3,4) in one frame, but at FollowSpeed
            // 6 its 90° rotation takes many frames.
            var ik = Inactive("IK").AddComponent<IKFollower>();
            ik.Target = ikTarget;
            ik.FollowSpeed = 6;
            ik.gameObject.SetActive(true);

            // Twenty vertices make ten rows of two, which the follower rewrites each frame in the
            // filter's own mesh.
            var mesh = new Mesh { vertices = new Vector3[20] };
            var tentacle = Inactive("Tentacle");
            var filter = tentacle.AddComponent<MeshFilter>();
            filter.sharedMesh = mesh;
            var meshFollower = tentacle.AddComponent<MeshFollower>();
            meshFollower.Mesh = filter;
            meshFollower.Length = 1;
            meshFollower.Width = 0.5f;
            tentacle.SetActive(true);

            // One frame with everything still at its set-up layout lets each component start from
            // it. Then all heads move at once and one more frame runs.
            Steps(1);
            head.transform.position = new Vector3(10, 0);
            // Rotated 90°, the tail's down axis points along +x, so the first segment, 2 units
            // down, lands at (7,0).
            tail.transform.position = new Vector3(5, 0); tail.transform.rotation = Quaternion.Euler(0, 0, 90);
            chainHead.transform.eulerAngles = new Vector3(0, 0, 90);
            ikTarget.position = new Vector3(3, 4); ikTarget.rotation = Quaternion.Euler(0, 0, 90);
            tentacle.transform.position = new Vector3(5, 0);
            Steps(1);

            // Each segment sits its start distance behind the one before, along that one's down axis.
            Near(new Vector3(7, 0), segments[0].position);
            Near(segments[0].position - segments[0].up * 3, segments[1].position);
            Near(new Vector3(3, 4), ik.transform.position);
            Assert.InRange(ik.transform.eulerAngles.z, 1f, 89f);
            // The root row (last pair of vertices) hangs one unit below the root, Width to each side, in the
            // filter's own space.
            Near(new Vector3(0.5f, -1), filter.mesh.vertices[19]);
            Near(new Vector3(-0.5f, -1), filter.mesh.vertices[18]);
            // The writes went to filter.mesh, the filter's own copy, while the shared mesh made
            // above still holds the twenty vectors it was created with.
            Assert.Equal(mesh.vertices, new Vector3[20]);

            // Ten frames on, the chain is in the middle of its turn toward the head's 90°, each
            // sprite trailing the one ahead of it.
            Steps(10);
            // The second sprite eases toward the first, which eases toward the head.
            Assert.InRange(sprites[1].eulerAngles.z, 0.1f, sprites[0].eulerAngles.z - 0.1f);
            Assert.InRange(sprites[0].eulerAngles.z, 1f, 89.9f);

            // 120 more frames (two seconds) let the IK rotation settle at 90° and the dragged
            // links catch up near x = 10.
            Steps(120);
            Assert.Equal(90f, ik.transform.eulerAngles.z, 1);
            // The chain is dragged along, each link at most Offset from the one before.
            Assert.True(Vector3.Distance(head.transform.position, links[0].position) <= 1.001f);
            Assert.True(Vector3.Distance(links[0].position, links[1].position) <= 1.001f);
            Assert.InRange(links[1].position.x, 8f, 12f);

            // The links, moved out from under the head, go with it.
            Object.Destroy(head);
            Object.Destroy(tail);
            // Destruction completes at the end of a frame, so two frames pass before the null
            // checks.
            Steps(2);
            Assert.True(links[1] == null && segments[1] == null);
        }

        [Fact]
        public void FrameAnimationsStepMeshesWaveAndShapesTurn()
        {
            EngineLoop.Reset();
            // ScreenToWorldPoint below needs a camera, and tagging it MainCamera lets Camera.main
            // find it.
            AddCamera();
            // Three distinct 1×1 sprites and textures serve as frames; only which one is showing
            // matters, found with IndexOf.
            var sprites = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
            var wings = Inactive("Wings").AddComponent<SpriteFrameAnim>();
            wings.Sprites = sprites;
            wings.gameObject.SetActive(true);
            var textures = Enumerable.Range(0, 3).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
            var loop = Inactive("Loop").AddComponent<FrameBasedMaterialAnimation>();
            loop.Textures = textures;
            loop.gameObject.SetActive(true);
            var pingPong = Inactive("PingPong").AddComponent<FrameBasedMaterialAnimation>();
            pingPong.Textures = textures;
            pingPong.PingPong = true;
            pingPong.gameObject.SetActive(true);
            // A one-texture ping-pong is the edge case: it must stay on texture 0.
            var still = Inactive("Still").AddComponent<FrameBasedMaterialAnimation>();
            still.Textures = textures.Take(1).ToArray();
            still.PingPong = true;
            still.gameObject.SetActive(true);
            // With FollowSpeed 0 the eye stays put, looking at the cursor below it.
            Object.FindObjectOfType<Camera>().tag = "MainCamera";
            var cursor = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var eye = new GameObject("Eye").AddComponent<MouseLookAndFollow>();
            eye.FollowSpeed = 0;
            eye.transform.position = new Vector3(cursor.x, cursor.y + 10);

            // Speed 90 degrees a second comes to 1.5 degrees a frame at 60 frames a second.
            var spinner = new GameObject("Spinner", typeof(SpriteRenderer)).AddComponent<RotationAnimation>();
            spinner.Speed = 90;

            var flag = new GameObject("Flag", typeof(MeshRenderer));
            flag.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = Enumerable.Range(0, 10).Select(i => new Vector3(0, i)).ToArray() };
            flag.AddComponent<WavingMeshAnimation>();
            var banner = new GameObject("Banner", typeof(MeshRenderer));
            banner.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = Enumerable.Range(0, 10).Select(i => new Vector3(0, i)).ToArray() };
            // A second waving component, found by full type name in the assembly that holds
            // WavingMeshAnimation, gets the same checks as the flag.
            banner.AddComponent(typeof(WavingMeshAnimation).Assembly.GetType("Assets.Scripts.Mocked_Animation.WavingMesh"));

            // For each frame animation, this records the frame index only when it changes. The
            // sequence then does not depend on how many steps each frame is shown.
            var seen = new[] { new List<int>(), new List<int>(), new List<int>() };
            var flagFrames = new List<Vector3[]>();
            var bannerFrames = new List<Vector3[]>();
            for (var f = 0; f < 40; f++)
            {
                EngineLoop.Step();
                var frames = new[]
                {
                    System.Array.IndexOf(sprites, wings.GetComponent<SpriteRenderer>().sprite),
                    System.Array.IndexOf(textures, loop.GetComponent<MeshRenderer>().material.mainTexture),
                    System.Array.IndexOf(textures, pingPong.GetComponent<MeshRenderer>().material.mainTexture)
                };
                for (var i = 0; i < 3; i++)
                    if (seen[i].Count == 0 || seen[i].Last() != frames[i]) seen[i].Add(frames[i]);
                // Mesh.vertices returns a new array on each read, so the arrays from frames 10 and
                // 30 can be compared afterward.
                flagFrames.Add(flag.GetComponent<MeshFilter>().mesh.vertices);
                bannerFrames.Add(banner.GetComponent<MeshFilter>().mesh.vertices);
            }

            Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, seen[0].Take(6));
            Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, seen[1].Take(6));
            // Ping-pong runs 0, 1, 2, then back through 1 to 0 and on to 1, showing neither end
            // frame twice in a row.
            Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, seen[2].Take(6));
            Assert.Same(textures[0], still.GetComponent<MeshRenderer>().material.mainTexture);
            Near(Vector3.down, eye.transform.up);
            // Visible from the first frame's end, it turns clockwise at Speed degrees a second.
            Assert.Equal(360f - 39 * 1.5f, spinner.transform.eulerAngles.z, 1);
            foreach (var frames in new[] { flagFrames, bannerFrames })
            {
                // The first vertex is pinned; the others sway sideways only.
                Assert.All(frames, v => Near(Vector3.zero, v[0]));
                // Vertex 9 starts at (0,9). Its x differs between frames 10 and 30 while its y
                // stays 9.
                Assert.NotEqual(frames[10][9].x, frames[30][9].x);
                Assert.Equal(9f, frames[30][9].y);
            }
        }

        [Fact]
        public void TriggersDriveAnimatorsAndDestructibleTerrainBlowsUpWhenItsEffectEnds()
        {
            EngineLoop.Reset();
            AddCamera();
            // A door animator with Open and Close triggers; TriggerAnimation(true) sets Open, and
            // TriggerAnimation(false) sets Close.
            var doorGo = new GameObject("Door");
            var door = doorGo.AddComponent<Animator>();
            door.runtimeAnimatorController = Controller(new[] { "Open", "Close" });
            var trigger = doorGo.AddComponent<BoolAnimationTrigger>();
            trigger.Animator = door;
            trigger.OnTrigger = "Open";
            trigger.OffTrigger = "Close";

            var idle = Inactive("Idle");
            idle.AddComponent<SpriteRenderer>();
            var randomised = idle.AddComponent<RandomisedAnimation>();
            // Min and Max of 0.5 fix the replay at half a second (30 frames). The clip lasts 0.2 s
            // (12 frames), so it stops between plays.
            randomised.Min = randomised.Max = 0.5f;
            var animation = idle.GetComponent<Animation>();
            animation.clip = new AnimationClip { length = 0.2f };
            idle.SetActive(true);

            var ship = new GameObject("Ship");
            ship.transform.position = new Vector3(3, 3);
            // The hit effect starts one unit right of the ship, at (4,3); after Play it must sit
            // at the ship's own (3,3).
            var hit = Inactive("Hit", ship.transform);
            hit.transform.localPosition = new Vector3(1, 0);
            var sound = hit.AddComponent<RandomClip>();
            // One second of mono audio at 44,100 Hz, the only clip RandomClip can pick.
            sound.Clips = new[] { AudioClip.Create("bang", 44100, 1, 44100, false) };
            var hitSound = hit.AddComponent<TriggerSoundAndAnimation>();
            hitSound.Sound = sound;
            hitSound.Particles = hit.AddComponent<ParticleSystem>();
            // The particles stay off until Play, as the check after the first two frames confirms.
            hitSound.Particles.playOnAwake = false;
            hit.SetActive(true);

            var player = new GameObject("Player").transform;
            player.position = new Vector3(1, 2);
            var scoutGo = new GameObject("Scout");
            scoutGo.AddComponent<Animator>().runtimeAnimatorController = Controller(new string[0],
                new AnimatorState { name = "Empty" },
                new AnimatorState { name = "FlyOff", motion = new AnimationClip { length = 0.5f } });
            var scout = scoutGo.AddComponent<ScoutAnimation>();
            // With the player at (1,2), the scout must stand there one frame after the triggers.
            // After its 0.5 s FlyOff clip (30 frames) it must be gone.
            scout.StartAnimation(false, player);

            var rock = new GameObject("Rock");
            var collider = rock.AddComponent<BoxCollider2D>();
            var terrain = new GameObject("Terrain").transform;
            terrain.SetParent(rock.transform);
            var fx = Inactive("FX", rock.transform);
            var particles = fx.AddComponent<ParticleSystem>();
            // A 0.2 s duration plus a 0.3 s particle lifetime makes the effect last 0.5 s, or 30
            // frames, after BlowUp.
            particles.duration = 0.2f;
            particles.startLifetime = 0.3f;
            var vfx = rock.AddComponent<VFXTrigger>();
            vfx.FXContainer = fx;
            vfx.Particles = new[] { particles };
            var destructible = rock.AddComponent<DestructableTerrain>();
            destructible.Terrain = terrain.gameObject;
            destructible.Destruction = vfx;

            var pilotGo = Inactive("Pilot");
            var pilot = pilotGo.AddComponent<PlayerAnimationManager>();
            pilot.Animator = pilotGo.AddComponent<Animator>();
            // The locomotive controller is loaded from Resources, so the Turn, Accelerate, Thrust,
            // Armed and HeatDamageOn parameters read below exist.
            pilot.Animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Prefabs/Player/Locomotive Animator");
            pilot.Parallax = pilotGo.AddComponent<ShipParallax>();
            pilot.Parallax.Trans = new Transform[0];
            pilotGo.SetActive(true);

            // Two frames let the idle animation begin before anything is triggered.
            Steps(2);
            Assert.True(animation.isPlaying);
            Assert.False(hitSound.Particles.isPlaying);
            pilot.SetProperties(0.5f, 1f, 2f);
            pilot.Armed = true;
            pilot.SetHeatDamageAnim(true);
            trigger.TriggerAnimation(true);
            hitSound.Play(1f);
            destructible.BlowUp();
            Steps(1);

            Assert.True(door.GetBool("Open"));
            Near(ship.transform.position, hit.transform.position);
            Assert.True(hit.GetComponent<AudioSource>().isPlaying);
            Assert.True(hitSound.Particles.isPlaying);
            Near(player.position, scoutGo.transform.position);
            Assert.False(collider.enabled);
            Assert.False(terrain.gameObject.activeSelf);
            Assert.True(fx.activeSelf);
            // SetProperties fills Turn, Accelerate and Thrust in that order, giving 0.5, 1 and 2.
            Assert.Equal(new[] { 0.5f, 1f, 2f }, new[] { "Turn", "Accelerate", "Thrust" }.Select(pilot.Animator.GetFloat));
            Assert.True(pilot.Animator.GetBool("Armed"));
            Assert.True(pilot.Animator.GetBool("HeatDamageOn"));

            trigger.TriggerAnimation(false);
            // Counted from the first Step, this is frame 18, then 38 after the next wait and 43 at
            // the end. The 12-frame idle clip has ended by 18 and replays by 38. The rock, blown
            // up at frame 3, must outlast frame 18 and be gone by 43. The scout's 30-frame clip is
            // over by 38.
            Steps(15);
            Assert.True(door.GetBool("Close"));
            Assert.False(animation.isPlaying);
            Assert.True(rock != null);
            Steps(20);
            // Replayed Max seconds after the first play; the scout is gone after its clip's length.
            Assert.True(animation.isPlaying);
            Assert.True(scoutGo == null);
            Steps(5);
            Assert.True(rock == null);
        }
    }
}
