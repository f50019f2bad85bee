using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Tutorial;
using Galdelio.Assets.Code.Galdelio.Tests;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug;
using Galdelio.Hosting;
using Priderel.Core.DataInterfaces;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Xunit;

namespace Galdelio.Tests
{
    /// <summary>The editor's tools in a new game: the debug panel, tutorials and the world label tester.</summary>
    [Collection("Engine")]
    public class DebugTutorialTests
    {
        private static ICharacterService NewGame()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Environment.SetEnvironmentVariable("GALDELIO_EDITOR", "1");
            try
            {
                Host.Start();
                Host.Execute("click New Game");
                Host.Execute("wait 300");
                // The opening storylet pauses the game until it is left.
                Host.Execute("click Cast off");
                Host.Execute("wait 60");
                Host.Execute("click Onwards!");
                Host.Execute("wait 60");
                Host.Execute("click CloseButton");
                Host.Execute("wait 60");
            }
            finally
            {
                Environment.SetEnvironmentVariable("GALDELIO_EDITOR", null);
            }
            return ProjectContext.Instance.Container.Resolve<ICharacterService>();
        }

        private static void LoadSceneHolding(string name, Action build)
        {
            SceneManager.RegisterScene(name, scene => build());
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
            Host.Execute("wait 2");
        }

        [Fact]
        public void TheDebugPanelAdjustsTheDate()
        {
            var captain = NewGame().CurrentCharacter;
            var date = ProjectContext.Instance.Container.Resolve<IQualityRepository>().GetAll().First(q => q.Name == "Date");

            Host.Execute("press Debug");
            Host.Execute("wait 2");
            var adjuster = UnityEngine.Object.FindObjectOfType<DebugDateAdjuster>();
            adjuster.inputField.text = "40";
            Host.Execute("click SetButton #1");
            adjuster.inputField.text = "2";
            var screen = Host.Execute("click PlusButton");

            Assert.Equal(42, captain.GetQualityLevel(date));
            Assert.Contains("Date <b>42</b>", screen);
        }

        [Fact]
        public void ATouchedTutorialIsReadAndNotShownAgain()
        {
            var captain = NewGame().CurrentCharacter;
            var locomotive = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            TutorialBehaviour tutorial = null;
            Action build = () =>
            {
                var go = new GameObject("Tutorial");
                go.transform.position = locomotive;
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                tutorial = go.AddComponent<TutorialBehaviour>();
                tutorial.TutorialId = 7;
                tutorial.Text = new GameObject("Text").AddComponent<TextMeshPro>();
                tutorial.Text.text = "Press [Interact] to dock";
            };
            LoadSceneHolding("Tutorial Test", build);

            Assert.Contains("<sprite name=\"key_", tutorial.Text.text);
            Assert.Contains(7, captain.TutorialState.TutorialsViewed);
            SceneManager.UnloadSceneAsync("Tutorial Test");
            LoadSceneHolding("Tutorial Test", build);
            Assert.False(tutorial.gameObject.activeSelf);
        }

        [Fact]
        public void TheWorldLabelTestPassesWhenItsLabelIsDiscovered()
        {
            NewGame();
            LoadSceneHolding("World Label Test", () =>
            {
                var label = new GameObject("Label");
                label.transform.position = new Vector3(100000, -100);
                var area = label.AddComponent<BoxCollider2D>();
                area.isTrigger = true;
                area.size = new Vector2(200, 20);
                var behaviour = label.AddComponent<LabelBehavior>();
                behaviour.textMesh = new GameObject("Text").AddComponent<TextMesh>();
                behaviour.expMesh = new GameObject("Exp").AddComponent<TextMesh>();
                var ship = new GameObject("Ship") { tag = "Player" };
                ship.transform.position = new Vector3(100000, 0);
                ship.AddComponent<Rigidbody2D>().gravityScale = 0;
                ship.AddComponent<CircleCollider2D>();
                var tester = new GameObject("WorldLabelTests").AddComponent<WorldLabelTests>();
                tester.label = behaviour;
                tester.ship = ship.transform;
            });
            Assert.Equal(0, IntegrationTest.PassCount);

            Host.Execute("wait 90");

            Assert.True(IntegrationTest.PassCount > 0, "timeScale " + UnityEngine.Time.timeScale + ", ship at " + GameObject.Find("Ship").transform.position);
        }
    }
}
