/*
 * Template asset for one scene, edited in the Unity inspector. A GaldelioScene built from it
 * copies the Id, asset name, Radius, SpawnRate and comma-split Tags, and adds one Landmark per
 * LandmarkData. UpdateLandmarks rebuilds LandmarkDatas from the landmark behaviours of a live
 * SceneBehaviour, so the template's landmark list mirrors that scene.
 */
using System;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// this class is used to Generate the map, it's essentialy a template for each scene.
    /// </summary>
    [CreateAssetMenu(fileName = "SceneData", menuName = "Galdelio Objects/Scenes/New SceneData", order = 0)]
    public class SceneData : ScriptableObject
    {
        [UniqueIdentifier]
        public string Id;

        /// <summary>
        /// this is the actual Scene Name for the Scene manager as well as the asset name
        /// </summary>
        public string SceneName;

        //Landmark Data
        [HideInInspector]
        public Vector2 Position;

        public ProcType Type;

        public ProcRarity Rarity;

        public SpawnDifficulty Difficulty;

        public int Radius;

        public Texture2D ChartImage;

        public string[] EntranceMessages;

        public List<LandmarkData> LandmarkDatas;

        [Tooltip("A Comma seperated list")]
        public string Tags = "generic";

        public int SpawnRate = 50;

        public void UpdateLandmarks(SceneBehaviour sceneBehaviour)
        {
            // Clearing first makes each call replace the list instead of appending to it.
            // LandmarkDatas must already exist.
            LandmarkDatas.Clear();
            foreach (var landmarkBehaviour in sceneBehaviour.Landmarks)
            {
                var newLandmark = new LandmarkData();
                newLandmark.ID = landmarkBehaviour.InstanceId;
                // The name is the instance Id as well, because the behaviour supplies no separate
                // name here.
                newLandmark.Name = landmarkBehaviour.InstanceId;
                // The Vector3 local position is converted implicitly to Vector2, dropping z.
                newLandmark.LocalPosition = landmarkBehaviour.transform.localPosition;
                // GetType() == is an exact match, so a subclass of these behaviours matches no
                // branch and keeps the default Type with no Label.
                if (landmarkBehaviour.GetType() == typeof(LabelBehavior))
                {
                    newLandmark.Type = LandmarkType.Label;
                    var labelBehaviour = (LabelBehavior)landmarkBehaviour;
                    newLandmark.Label = labelBehaviour.textMesh.text;
                    newLandmark.LabelType = labelBehaviour.LType;
                }
                else if (landmarkBehaviour.GetType() == typeof(PortBehaviour))
                {
                    newLandmark.Type = LandmarkType.Port;
                }
                else if (landmarkBehaviour.GetType() == typeof(DiscoveryBehaviour))
                {
                    newLandmark.Type = LandmarkType.Discovery;
                }
                else if (landmarkBehaviour.GetType() == typeof(SpectacleBehaviour))
                {
                    newLandmark.Type = LandmarkType.Spectacle;
                }
                LandmarkDatas.Add(newLandmark);
            }
        }
    }
}
