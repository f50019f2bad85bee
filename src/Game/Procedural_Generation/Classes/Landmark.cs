using System;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Landmark
    {
        public string InstanceId;

        public bool IsDiscovered;

        public Landmark(){}

        public Landmark(LandmarkData landmark)
        {
            InstanceId = landmark.ID;
        }

        public Landmark(LandmarkBehaviour landmarkBehaviour)
        {
            InstanceId = landmarkBehaviour.InstanceId;
            IsDiscovered = landmarkBehaviour.IsDiscovered.Value;
        }
    }
}
