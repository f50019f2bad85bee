using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// this class is used to store data about the current scene, along with all the scene-specific changes.
    /// it is essentialy a database object for each scene that has actually loaded at least once.
    /// </summary>
    [Serializable]
    public class GaldelioScene
    {
        /// <summary>
        /// Owning segment.
        /// </summary>
        public Segment ParentSegment;

        public bool IsStatic;

        /// <summary>
        /// ID of the scene, from the SceneData, for quick lookup.
        /// </summary>
        public string Id;

        public string Name;

        public Vector2 Position;

        /// <summary>
        /// Split from the template's comma separated tags.
        /// </summary>
        public List<string> Tags;

        public int Radius;

        public int SpawnRate;

        public List<Landmark> Landmarks;

        /// <summary>
        /// Live behaviour for the loaded scene; not saved, so it is null after loading until
        /// assigned again.
        /// </summary>
        [JsonIgnore]
        public SceneBehaviour ScriptInstance { get; protected set; }

        public void AssignScriptInstance(SceneBehaviour instance)
        {
            ScriptInstance = instance;
        }

        public GaldelioScene(){}

        /// <summary>
        /// This constructor is used only by the Mission Controller to generate a new Scene.
        /// </summary>
        public GaldelioScene(Segment parent, SceneData scene, Vector2 position, bool isStatic = false)
        {
            Id = scene.Id;
            Name = scene.name;
            Position = position;
            ParentSegment = parent;
            Landmarks = new List<Landmark>();
            IsStatic = isStatic;

            // Split without trimming, so "a, b" gives "a" and " b".
            Tags = scene.Tags.Split(',').ToList();
            SpawnRate = scene.SpawnRate;
            Radius = scene.Radius;

            // Every template landmark starts undiscovered with the template's ID.
            foreach (var landmark in scene.LandmarkDatas)
            {
                Landmarks.Add(new Landmark(landmark));
            }
        }
    }
}
