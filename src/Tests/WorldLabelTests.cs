/*
 * Integration test that moves the ship down 100 units per second and passes once the label is
 * discovered.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Tests
{
    public class WorldLabelTests : MonoBehaviour
    {
        public LabelBehavior label;
        public Transform ship;

        private void Update()
        {
            ship.localPosition -= new Vector3(0, Time.deltaTime * 100);

            if(label.IsDiscovered.Value)
            {
                IntegrationTest.Pass();
            }
        }
    }
}
