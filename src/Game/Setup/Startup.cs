/*
 * Loads the UI scene additively on Start unless a scene with that name is already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.Game.Setup
{
  public class Startup : MonoBehaviour
  {
    public string UISceneName;

    public Startup()
    {

    }

    private void Start()
    {
      if (!UISceneLoaded())
      {
        SceneManager.LoadScene(UISceneName, LoadSceneMode.Additive);
      }
    }

    private bool UISceneLoaded()
    {
      // Scans every loaded scene by name so a second additive copy of the UI scene is never
      // loaded.
      for (var i = 0; i < SceneManager.sceneCount; i++)
      {
        if (SceneManager.GetSceneAt(i).name == UISceneName)
        {
          return true;
        }
      }
      return false;
    }

  }
}
