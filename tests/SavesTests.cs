/*
 * Exercises saving and loading end to end by driving the game through Host text commands and then
 * checking three things: the captain held by the character service, the save files on disk and the
 * loaded Unity scenes. Each test gets its own data folder through GALDELIO_DATA_PATH, and Start
 * restarts the host on it, so a test can save, restart and then continue or load from the same
 * files. The helpers resolve services from the Zenject project container on every call rather than
 * caching them. After a restart they therefore see whichever captain the latest load produced, or
 * null when none did. The tests share static engine state, which is why they run in the Engine
 * collection one at a time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Game.Data;
using Galdelio.Hosting;
using Newtonsoft.Json.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>Captains and saves through the host: new game, docking saves, continue, load and delete, version refusal.</summary>
    [Collection("Engine")]
    public class SavesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets an empty folder. That is
        /// why the first new game in a test is always expected to be Lineage-1.
        /// </summary>
        private readonly string _data = Path.Combine(Path.GetTempPath(), "galdelio-saves-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts the host (again) on this test's data folder; returns the title screen.</summary>
        private string Start()
        {
            // The variable is set before Host.Start so that the host started next reads and writes
            // saves in this test's folder, including when a test restarts it to continue or load.
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", _data);
            Host.Start();
            return Host.Execute("show");
        }

        private static T Resolve<T>() => Zenject.ProjectContext.Instance.Container.Resolve<T>();

        /// <summary>
        /// Null while no character is loaded, which the refusal test relies on after a rejected
        /// load.
        /// </summary>
        private static GaldelioCharacter Captain => Resolve<ICharacterService>().CurrentCharacter;

        /// <summary>
        /// Snippets report lineage names with a leading slash (for example "/Lineage-2"), so it is
        /// trimmed off before the name is appended to the repository folder.
        /// </summary>
        private static string Folder(string lineage) => Resolve<IFileHelper>().GetFullPath("characterrepository/" + lineage.TrimStart('/'));

        /// <summary>
        /// Reads the save back from disk, not the captain in memory, so an assertion sees what was
        /// actually written; major selects which of the two autosaves is read.
        /// </summary>
        private static GaldelioCharacter Saved(bool major) => Resolve<ICharacterRepository>().LoadCharacter(major, Captain.LineageFolderName);

        private void NewGame()
        {
            Start();
            Host.Execute("click New Game");
            // Lets the engine run long enough for the new game to build its world and write its
            // first saves before the caller inspects them.
            Host.Execute("wait 300");
        }

        /// <summary>
        /// Single throws unless exactly one port in the scene carries the name, so a missing or
        /// duplicated port fails the test at once.
        /// </summary>
        private static PortBehaviour Port(string name) => UnityEngine.Object.FindObjectsOfType<PortBehaviour>().Single(p => p.LandmarkName == name);

        /// <summary>
        /// A fingerprint of every discovered segment's scenes as id plus position, in region order.
        /// Two worlds compare equal only if the kept segments were restored with the same scenes in
        /// the same places.
        /// </summary>
        private static string[] World() => Captain.GeneratedWorld.Regions.SelectMany(r => r.Segments.Values).Where(s => s.Discovered)
            .SelectMany(s => s.GetAllScenes()).Select(s => s.Id + s.Position).ToArray();

        [Fact]
        public void NewGameMakesACaptainWithALineageFolder()
        {
            var title = Start();
            // The trailing newline stops a longer version from matching; for example "v1.2" would
            // otherwise be found inside "v1.20".
            Assert.Contains("v" + Resolve<IConfiguration>().GameVersion + "\n", title);

            Host.Execute("click New Game");
            var screen = Host.Execute("wait 300");

            Assert.Equal(Resolve<IConfiguration>().DefaultPlayerName, Captain.Name);
            // Uses at least rather than exactly, because a quality can also be raised by something
            // other than the persona.
            foreach (var effect in Resolve<IPersonaRepository>().GetAll().First().QualityEffects)
            {
                Assert.True(Captain.GetQualityLevel(effect.AssociatedQuality) >= effect.Level, effect.AssociatedQuality.Name);
            }
            // The persona is bestowed once: the captain starts with its Sovereigns, not twice as many.
            var sovereigns = Resolve<IWellKnownQualityProvider>().Sovereigns();
            // Exact equality is what catches a persona applied twice, which the at-least check
            // above would let through.
            Assert.Equal(Resolve<IPersonaRepository>().GetAll().First().QualityEffects.Single(e => e.AssociatedQuality.Id == sovereigns.Id).Level, Captain.GetQualityLevel(sovereigns));
            Assert.NotEmpty(Captain.GeneratedWorld.Regions);
            Assert.Equal("Lineage-1", Captain.LineageFolderName);
            // The two autosaves, the snippet the load screen lists and the avatar must all exist
            // once the new game has started.
            foreach (var file in new[] { "autosave_m.json", "autosave_s.json", "saveSnippet.json", "avatar.png" })
            {
                Assert.True(File.Exists(Path.Combine(Folder(Captain.LineageFolderName), file)), file);
            }
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Title Screen").isLoaded);
            // The HUD shows the qualities the starting persona gave (the hull at its maximum), the footer its buttons.
            Assert.Contains("HullValueText: 50/50\n", screen);
            Assert.Contains("MenuButton [button]", screen);
            var locomotive = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            // The locomotive must be within one unit of the configured start location.
            Assert.True(Vector2.Distance(locomotive, Resolve<IConfiguration>().PlayerStartLocation) < 1f);
        }

        [Fact]
        public void DockingSavesAndContinueResumesDockedAtThePort()
        {
            NewGame();
            // What the ports' docking triggers call when the locomotive enters and leaves them.
            Port("Port Ash").Dock();
            Assert.Equal("landmark-port-ash", Saved(true).GeneratedWorld.CurrentPortId);
            var major = Path.Combine(Folder(Captain.LineageFolderName), "autosave_m.json");
            // Moves the major save's write time back an hour. The next check can then tell a fresh
            // write on undocking apart from the write made at docking.
            File.SetLastWriteTimeUtc(major, DateTime.UtcNow.AddHours(-1));
            Port("Port Ash").Undock();
            Assert.True(File.GetLastWriteTimeUtc(major) > DateTime.UtcNow.AddMinutes(-1));
            // Docks again so that the save Continue reads was made while docked at Port Ash.
            Port("Port Ash").Dock();
            var name = Captain.Name;
            // Levels are keyed by quality id, so the comparison after loading pairs each level
            // with its own quality.
            var qualities = Captain.QualitiesPossessedList.ToDictionary(q => q.AssociatedQuality.Id, q => q.Level);
            // Segments the captain has entered are kept; the others are generated afresh on each load.
            var world = World();
            Assert.Contains(world, s => s.StartsWith("scene-port-ash"));

            // Restarts on the same folder; Continue then resumes from the saves written above.
            Start();
            Host.Execute("click Continue");
            Host.Execute("wait 300");

            Assert.Equal(name, Captain.Name);
            Assert.Equal(qualities, Captain.QualitiesPossessedList.ToDictionary(q => q.AssociatedQuality.Id, q => q.Level));
            Assert.Equal(world, World());
            Assert.True(Resolve<IGameState>().IsDocked);
            var locomotive = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            Assert.True(Vector2.Distance(locomotive, Port("Port Ash").transform.position) < 1f);
        }

        [Fact]
        public void LoadGameListsNewestFirstLoadsAndDeletes()
        {
            NewGame();
            // The load screen shows dates to the second: the second save is made in a later second.
            System.Threading.Thread.Sleep(1100);
            NewGame();
            Start();
            // The repository's snippets are read before the screen opens; the assertion that
            // follows expects them newest first.
            var snippets = Resolve<ICharacterRepository>().ReturnAllSnippets();
            var screen = Host.Execute("click Load Game");

            // Backslashes are normalised so the expected names hold whichever path separator the
            // repository uses.
            Assert.Equal(new[] { "/Lineage-2", "/Lineage-1" }, snippets.Select(s => s.LineageFolderName.Replace('\\', '/')));
            // The position of each date in the screen text: both must be present, and the newest
            // must come before the older one.
            var dates = snippets.Select(s => screen.IndexOf(s.SavedOn.ToString(System.Globalization.CultureInfo.CurrentCulture))).ToList();
            Assert.True(dates[0] >= 0 && dates[0] < dates[1], screen);
            Assert.Contains("CaptainsName: " + snippets[0].Name, screen);

            // Delete acts on the newest entry: its lineage folder is removed and its date
            // disappears from the list.
            screen = Host.Execute("click Delete");
            Assert.False(Directory.Exists(Folder("Lineage-2")));
            Assert.DoesNotContain(snippets[0].SavedOn.ToString(System.Globalization.CultureInfo.CurrentCulture), screen);

            // With Lineage-2 gone, Load loads the remaining Lineage-1 save.
            Host.Execute("click Load");
            Host.Execute("wait 300");
            // Trimmed on both separators because the stored name may carry a leading slash of
            // either kind.
            Assert.Equal("Lineage-1", Captain.LineageFolderName.Trim('/', '\\'));
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
        }

        [Fact]
        public void ASaveFromANewerVersionOrHoldingQualitiesNoLongerInTheGameIsRefused()
        {
            NewGame();
            var folder = Folder(Captain.LineageFolderName);
            var snippetFile = Path.Combine(folder, "saveSnippet.json");
            var json = JObject.Parse(File.ReadAllText(snippetFile));
            // A version far above the running game's, written only into the snippet.
            json["GameVersion"] = "99.0.0";
            File.WriteAllText(snippetFile, json.ToString());
            Start();
            var logged = "";
            // A refusal surfaces only as a logged message, so log output is gathered into one
            // string that both checks search.
            Application.logMessageReceived += (message, stack, type) => logged += message;
            Host.Execute("click Load Game");
            Host.Execute("click Load");
            Host.Execute("wait 300");

            Assert.Contains("Save File is from a later version of the game", logged);
            Assert.False(SceneManager.GetSceneByName("Init Game").isLoaded);
            // A refused load leaves no captain and never enters Init Game.
            Assert.Null(Captain);

            // A save from an older version whose captain holds a quality the game no longer has.
            json["GameVersion"] = "0.0.1";
            // Going back to an old version lets the version check pass, so the unknown quality is
            // the only reason left to refuse.
            File.WriteAllText(snippetFile, json.ToString());
            // Both autosaves are edited so that whichever one the load reads carries the unknown
            // quality.
            foreach (var save in new[] { "autosave_m.json", "autosave_s.json" })
            {
                var character = JObject.Parse(File.ReadAllText(Path.Combine(folder, save)));
                // Copies the first possession and gives the copy an id that none of the game's
                // qualities has.
                var possession = (JObject)character["QualitiesPossessedList"][0].DeepClone();
                possession["AssociatedQuality"]["Id"] = 99999;
                ((JArray)character["QualitiesPossessedList"]).Add(possession);
                File.WriteAllText(Path.Combine(folder, save), character.ToString());
            }
            // Restarts so the load reads the edited files.
            Start();
            Application.logMessageReceived += (message, stack, type) => logged += message;
            Host.Execute("click Load Game");
            Host.Execute("click Load");
            Host.Execute("wait 300");

            Assert.Contains("Save File holds qualities that are no longer in the game", logged);
            Assert.False(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.Null(Captain);
        }
    }
}
