/*
 * Keeps landmark positions and sprite names for decorations, ports, discoveries and agents in an
 * injected handler, and spawns scene objects from them. In Awake, LandmarkManager registers itself
 * on the handler. It then turns every pending decoration into an instance of its SceneObject,
 * draining the decoration list as it goes.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Utilities.Logger;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    /// <summary>
    /// Stores available ports, discoveries and decorations
    /// </summary>
    public class LandmarkHandler
    {
        private LandmarkHandler()
        {
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable       = new List<LandmarkInfo>();
            DiscoveryAvailable   = new List<LandmarkInfo>();
            AgentAvailable       = new List<LandmarkInfo>();
        }

        //PROPERTIES
        public List<LandmarkInfo> DecorationsAvailable;
        public List<LandmarkInfo> PortsAvailable;
        public List<LandmarkInfo> DiscoveryAvailable;
        public List<LandmarkInfo> AgentAvailable;
        public LandmarkManager    DecoManager;

        /// <summary>
        /// Replaces each list with a new empty one rather than clearing it, so code still holding a
        /// previous list keeps its old contents.
        /// </summary>
        public void ClearScenes()
        {
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable       = new List<LandmarkInfo>();
            DiscoveryAvailable   = new List<LandmarkInfo>();
            AgentAvailable       = new List<LandmarkInfo>();
        }
    }

    public class LandmarkInfo
    {
        /// <summary>
        /// IsMajorPort keeps its default of false with this constructor.
        /// </summary>
        public LandmarkInfo(Vector3 pos, string name)
        {
            Position   = pos;
            SpriteName = name;
        }
        
        public LandmarkInfo(Vector3 pos, string name, bool isMajorPort)
        {
            Position   = pos;
            SpriteName = name;
            IsMajorPort = isMajorPort;
        }

        //PROPERTIES
        public Vector3 Position;
        public string  SpriteName;
        public bool    IsMajorPort;
    }

    public class LandmarkManager : MonoBehaviour
    {
        [Inject] LandmarkHandler decoHandler { get; set; }

        //PROPERTIES
        public GameObject     SceneObject;
        public GameObject     Decorations;
        [HideInInspector] public bool   isPlaced;       //to use with sublevelmap, check if the decoration has been instantiated within the view of the map
        public string         PrefabLocation;
        public string         PrefabName;


        void Awake()
        {           
            decoHandler.DecoManager = this;
            var decorationCount = decoHandler.DecorationsAvailable.Count;
            // The count is read once before the loop because each pass removes the first entry;
            // with three decorations, three objects are created under Decorations and the list
            // ends empty.
            for(int i = 0; i < decorationCount; i++)
            {
                var landmark = Instantiate(SceneObject);
                landmark.transform.position = decoHandler.DecorationsAvailable[0].Position;
                landmark.transform.SetParent(Decorations.transform);
                decoHandler.DecorationsAvailable.RemoveAt(0);               
            }
        }

        /// <summary>
        /// Spawns one unparented copy of SceneObject at pos, but only when the template's own x
        /// position is not zero.
        /// </summary>
        public void SetupNewDecoration(Vector3 pos)
        {
            if(SceneObject.transform.position.x != 0)
            {
                var decoration = Instantiate(SceneObject);
                decoration.transform.position = pos;
            }
        }
    }
}
