// The start: plays Unity's part for the game (see README): project context, scenes, frame loop, input, screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Galdelio.Assets.Code.Galdelio.Game.Setup;
using Galdelio.Assets.Code.Galdelio.UI;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Hosting
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Start(args.Length > 0 ? args[0] : Scenes.TitleScreen);
            Host.Run(Console.In, Console.Out);
            return 0;
        }
    }

    /// <summary>
    /// Commands, one a line: hold ACTION [VALUE] | release ACTION | press ACTION | click NAME [#N] |
    /// set NAME [#N] = VALUE | load SCENE | wait N | show | quit. Each one but show and quit runs a frame (wait: N frames), then the screen prints.
    /// </summary>
    public static class Host
    {
        /// <summary>Creates the project context, registers the scenes and loads the title screen (or the scene named).</summary>
        public static void Start(string scene = Scenes.TitleScreen)
        {
            EngineLoop.Reset();
            // The project's physics setting: queries see solid shapes only (an agent steering round obstacles ignores the scene's spawn trigger around it).
            Physics2D.queriesHitTriggers = false;
            Scenes.Register();
            ProjectContext.Create(Scenes.MasterInstaller());
            // The configuration's editor box, ticked when running as the editor would.
            ProjectContext.Instance.Container.Resolve<Galdelio.Assets.Code.Galdelio.Game.Config.IConfiguration>().EditorMode = Application.isEditor;
            Scenes.RegisterProcedural();
            SceneManager.LoadScene(scene);
            // The scene loads and starts in the first frame; what its Start creates starts in the second.
            EngineLoop.Step();
            EngineLoop.Step();
        }

        public static void Run(TextReader input, TextWriter output)
        {
            output.Write(Screen());
            string line;
            while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
            {
                output.Write(Execute(line.Trim()));
            }
        }

        /// <summary>Runs one command and returns the screen after it.</summary>
        public static string Execute(string line)
        {
            var verb = line.Split(' ')[0];
            var rest = line.Substring(verb.Length).Trim();
            var frames = 1;
            try
            {
                switch (verb)
                {
                    case "hold":
                        var parts = rest.Split(' ');
                        HostInput.Hold(parts[0], parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f);
                        break;
                    case "release": HostInput.Release(rest); break;
                    case "press": HostInput.Press(rest); break;
                    case "click": EventSystem.SendPointerClick(Find<Button>(rest).gameObject); break;
                    case "set": Set(rest); break;
                    case "load": SceneManager.LoadScene(rest, LoadSceneMode.Additive); break;
                    case "wait": frames = int.Parse(rest); break;
                    case "quit": EngineLoop.QuitRequested = true; return "";
                    case "show": frames = 0; break;
                    case "": frames = 0; break;
                    default: return "unknown command: " + line + "\n";
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A command the host can't carry out names its fault.
                return "error: " + e.Message + "\n";
            }
            catch (Exception e)
            {
                // The game's own exceptions are logged as Unity logs them; the frame still runs.
                Debug.LogException(e);
            }
            for (var i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Step();
            }
            return Screen();
        }

        private static void Set(string rest)
        {
            var target = rest.Substring(0, rest.LastIndexOf('=')).Trim();
            var value = rest.Substring(rest.LastIndexOf('=') + 1).Trim();
            var selectable = Find<Selectable>(target, s => s is Toggle || s is Slider || s is Dropdown || s is InputField);
            if (selectable is Toggle toggle) toggle.isOn = bool.Parse(value);
            else if (selectable is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (selectable is InputField field) field.text = value;
            else ((Dropdown)selectable).value = int.Parse(value);
        }

        /// <summary>"NAME [#N]": the Nth shown, interactable T named NAME (or showing NAME as its text).</summary>
        private static T Find<T>(string target, Func<T, bool> filter = null) where T : Selectable
        {
            var hash = target.LastIndexOf(" #", StringComparison.Ordinal);
            var index = hash < 0 ? 0 : int.Parse(target.Substring(hash + 2));
            var name = hash < 0 ? target : target.Substring(0, hash);
            var found = Shown().SelectMany(go => go.GetComponents<T>())
                .Where(s => s.IsInteractable() && (filter == null || filter(s)) && (s.name == name || TextOf(s.gameObject) == name)).ToList();
            if (index >= found.Count) throw new ArgumentException("no " + typeof(T).Name + " " + target);
            return found[index];
        }

        /// <summary>Each active object showing text or an interactable button, in hierarchy order; then the locomotive.</summary>
        public static string Screen()
        {
            var text = new StringBuilder("--- frame " + Time.frameCount + "\n");
            foreach (var go in Shown())
            {
                var shown = Shows(go);
                var button = go.GetComponent<Button>();
                var clickable = button != null && button.IsInteractable();
                if (shown != null || clickable)
                {
                    text.Append(go.name).Append(clickable ? " [button]" : "").Append(shown != null ? ": " + shown : "").Append('\n');
                }
            }
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            if (player != null)
            {
                text.Append("locomotive at ").Append(player.transform.position).Append('\n');
            }
            return text.ToString();
        }

        private static string Shows(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) return text.text;
            var tmp = go.GetComponent<TMP_Text>();
            if (tmp != null && tmp.enabled) return tmp.text;
            // World text (labels) shows once faded in.
            var mesh = go.GetComponent<TextMesh>();
            return mesh != null && mesh.color.a > 0 ? mesh.text : null;
        }

        /// <summary>A button's label: the first text under it, else under its parent.</summary>
        private static string TextOf(GameObject go) =>
            new[] { go.transform, go.transform.parent }.Where(t => t != null).SelectMany(t => t.GetComponentsInChildren<Transform>())
                .Select(t => Shows(t.gameObject)).FirstOrDefault(s => s != null);

        /// <summary>Active objects of every loaded scene (the project context's too), in hierarchy order.</summary>
        private static GameObject[] Shown()
        {
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
            if (ProjectContext.HasInstance) scenes.Insert(0, ProjectContext.Instance.gameObject.scene);
            return scenes.SelectMany(s => s.GetRootGameObjects())
                .SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToArray();
        }
    }
}
