/*
 * Per-ring settings inside a region asset: essential scenes, three scene collections, music and
 * ambience. The Temp lists are properties, so Unity does not serialize them. The constructor makes
 * sure they start empty rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class RingData
    {
        public List<EssentialScene> EssentialLandmarks;

        public SceneCollectionData Discoveries;

        public SceneCollectionData Spectacles;

        public SceneCollectionData Decorations;

        public AudioClip Music;

        public AudioClip Ambience;

        public RingData()
        {
            TempDiscoveries = new List<SceneData>();
            TempDecorations = new List<SceneData>();
            TempSpectacles = new List<SceneData>();
        }

        public List<SceneData> TempDiscoveries { get; set; }

        public List<SceneData> TempDecorations { get; set; }

        public List<SceneData> TempSpectacles { get; set; }
    }
}
