/*
 * One of the nine areas of a Region, holding the scenes placed in it in four lists. Each Add
 * method builds a GaldelioScene with this segment as parent, but only essentials take an isStatic
 * flag and return the new scene. GetAllValidScenes first prunes saved discoveries, spectacles and
 * decorations whose Id no longer appears in the given libraries. It then returns every remaining
 * scene, essentials unchecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Segment
    {
        public Region ParentRegion;

        public SegmentPosition Position;

        public List<GaldelioScene> Essentials;

        public List<GaldelioScene> Discoveries;

        public List<GaldelioScene> Spectacles;

        public List<GaldelioScene> Decorations;

        public bool Discovered;

        public Segment()
        {
        }

        public Segment(Region parent, SegmentPosition position)
        {
            ParentRegion = parent;
            Position = position;
            Essentials = new List<GaldelioScene>();
            Discoveries = new List<GaldelioScene>();
            Spectacles = new List<GaldelioScene>();
            Decorations = new List<GaldelioScene>();
        }

        /// <summary>
        /// Empties the four lists but keeps ParentRegion, Position and Discovered.
        /// </summary>
        public void Clear()
        {
            Essentials.Clear();
            Discoveries.Clear();
            Spectacles.Clear();
            Decorations.Clear();
        }

        public GaldelioScene AddEssential(SceneData scene, Vector2 position, bool isStatic)
        {
            // The new scene is returned so the caller can keep a reference to it.
            var s = new GaldelioScene(this, scene, position, isStatic);
            Essentials.Add(s);
            return s;
        }

        public void AddDiscovery(SceneData scene, Vector2 position)
        {
            Discoveries.Add(new GaldelioScene(this, scene, position));
        }

        public void AddSpectacle(SceneData scene, Vector2 position)
        {
            Spectacles.Add(new GaldelioScene(this, scene, position));
        }

        public void AddDecoration(SceneData scene, Vector2 position)
        {
            Decorations.Add(new GaldelioScene(this, scene, position));
        }

        /// <summary>
        /// Builds a new list on each call, ordered as essentials, discoveries, spectacles,
        /// decorations. Changing it leaves the segment's lists untouched.
        /// </summary>
        public List<GaldelioScene> GetAllScenes()
        {
            var result = new List<GaldelioScene>();
            result.AddRange(Essentials);
            result.AddRange(Discoveries);
            result.AddRange(Spectacles);
            result.AddRange(Decorations);

            return result;
        }

        public List<GaldelioScene> GetAllValidScenes(List<SceneData> discLibrary, List<SceneData> spectacleLibrary, List<SceneData> decLibrary)
        {
            var difference = 0;
            // Keeps scenes whose Id matches any template in the library. For example, 4 saved
            // discoveries with one Id missing give 3 valid scenes and add 1 to difference.
            var validDiscs = Discoveries.Where(x => discLibrary.Any(y => y.Id == x.Id)).ToList();

            if (validDiscs.Count < Discoveries.Count)
            {
                difference = difference + (Discoveries.Count - validDiscs.Count);
                // The list is replaced only when something was dropped. Otherwise the existing
                // list instance stays.
                Discoveries = validDiscs;
            }

            var validSpectacles = Spectacles.Where(x => spectacleLibrary.Any(y => y.Id == x.Id)).ToList();

            if (validSpectacles.Count < Spectacles.Count)
            {
                difference = difference + (Spectacles.Count - validSpectacles.Count);
                Spectacles = validSpectacles;
            }

            var validDeco = Decorations.Where(x => decLibrary.Any(y => y.Id == x.Id)).ToList();

            if (validDeco.Count < Decorations.Count)
            {
                difference = difference + (Decorations.Count - validDeco.Count);
                Decorations = validDeco;
            }

            if (difference > 0)
            {
                Debug.Log($"Removed {difference} missing scenes from the Character.");
            }

            return GetAllScenes();
        }
    }
}
