/*
 * Loads a list of scenes additively, one at a time. As each finishes, its root SceneBehaviour is
 * moved to the requested position and handed the matching scene data. A collection requested while
 * another is still loading waits until that one completes. The sceneLoaded callback is attached
 * only for the duration of a collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
  public class SceneLoader : ISceneLoader
  {
    private bool _loadingScene = false;
    private int _currentSceneCount = 0;
    private int _toPlace;
    private List<Scene> _loadedScenes;

    private List<SceneLoadingModel> _scenesToLoad;

    public void LoadSceneCollection(List<SceneLoadingModel> scenesToLoad)
    {
      Observable.FromCoroutine(() => LoadMultipleScenes(scenesToLoad)).Subscribe();
    }

    private IEnumerator LoadMultipleScenes(List<SceneLoadingModel> scenesToLoad)
    {
      // A collection asked for while another loads waits its turn, as the loader holds one at a time.
      while (IsLoading())
        yield return null;

      _scenesToLoad = scenesToLoad;
      _toPlace = scenesToLoad.Count();
      _loadedScenes = new List<Scene>(_toPlace);
      _currentSceneCount = 0;

      SceneManager.sceneLoaded += LoadSceneCallback;

      // Each pass starts the next load only when none is in flight. The callback clears
      // _loadingScene and advances the count, so scenes load strictly in list order.
      while (_currentSceneCount < _toPlace)
      {
        if (!_loadingScene)
          LoadScene(scenesToLoad[_currentSceneCount].SceneData);

        yield return null;
      }

      SceneManager.sceneLoaded -= LoadSceneCallback;
    }

    private void LoadSceneCallback(Scene scene, LoadSceneMode mode)
    {
      // Because loads run one at a time, a scene's index in _loadedScenes matches its position in
      // _scenesToLoad.
      _loadedScenes.Add(scene);
      var index = _loadedScenes.IndexOf(scene);
      RepositionScene(scene, _scenesToLoad[index].GaldelioScene, _scenesToLoad[index].Position);

      _loadingScene = false;
      _currentSceneCount++;
    }

    private void LoadScene(SceneData sceneData)
    {
      _loadingScene = true;
      SceneManager.LoadSceneAsync(sceneData.name, LoadSceneMode.Additive);
    }

    private void RepositionScene(Scene scene, GaldelioScene galdelioScene, Vector2 position)
    {
      SceneBehaviour sceneBehaviour = null;

      foreach (var rootObject in scene.GetRootGameObjects())
      {
        sceneBehaviour = rootObject.GetComponent<SceneBehaviour>();
        if (sceneBehaviour)
          break;
      }

      // A scene whose root objects have no SceneBehaviour stays where it loaded and receives no
      // data.
      if (sceneBehaviour == null)
      {
        return; // Didnt find required component
      }

      var transform = sceneBehaviour.GetComponent<Transform>();
      transform.position = new Vector3(position.x, position.y);
      sceneBehaviour.SceneDataHandover(galdelioScene);
      galdelioScene.AssignScriptInstance(sceneBehaviour);
    }

    public bool IsLoading()
    {
      // Before any collection both counts are zero, and an empty list sets _toPlace to zero, so
      // either case reports not loading.
      return _currentSceneCount < _toPlace;
    }
  }
}
