/*
 * Serializable record of one scene a ring must place: its template, whether it is static, its
 * target segment and its position.
 */
using System;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class EssentialScene
    {
        public SceneData Scene;

        public bool IsStatic;

        public SegmentPosition Segment;

        public Vector2 Position;
    }
}
