/*
 * Loads a list of scenes described by SceneLoadingModel, and IsLoading reports whether loading is
 * under way.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces
{
    public interface ISceneLoader
    {
        void LoadSceneCollection(List<SceneLoadingModel> scenesToLoad);
        bool IsLoading();
    }
}
