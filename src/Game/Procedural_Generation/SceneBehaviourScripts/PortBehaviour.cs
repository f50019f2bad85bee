/*
 * Docks the player on entering a port's trigger and undocks them on exit, telling the docking
 * service whether the port is major. Docking also marks the port discovered. Awake reports the
 * port to the docking service as a warp target, and an editor gizmo shows the port's orientation.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts {
    public class PortBehaviour : LandmarkBehaviour {

        [Inject] public IDockingService DockingService = null;
        
        public bool IsMajorPort;
        [HideInInspector]
        public int SettingId;
        [HideInInspector]
        public List<int> ListofAreas;

        public void Awake()
        {
            DockingService.SetPortAvailableForWarp();
        }
        
        /// <summary>
        /// Only the first discovery reaches SetValueAndForceNotify, so subscribers see a single
        /// true and later dockings do not notify again.
        /// </summary>
        public void Discovered()
        {
            if (!IsDiscovered.Value)
            {
                IsDiscovered.SetValueAndForceNotify(true);
                
            }
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            TriggeredExit(other);
        }

        public void TriggerEntered(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                Dock();
            }
        }

        public void TriggeredExit(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                Undock();
            }
        }
        
        // For setting up notes on gizmo
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;

            // The gizmo is a 120-unit line along the port's up axis, plus two lines from its top
            // end to points 35 units either side of the centre. Together they form an arrow-like
            // shape pointing along up.
            var lineA = transform.position + (transform.up * 60.0f);
            var lineB = transform.position - (transform.up * 60.0f);

            var lineC = transform.position - (transform.right * 35.0f);
            var lineD = transform.position + (transform.right * 35.0f);

            Gizmos.DrawLine(lineB, lineA);

            Gizmos.DrawLine(lineA, lineD);

            Gizmos.DrawLine(lineA, lineC);
        }

        public void Dock()
        {
            Discovered();
            DockingService.DockPlayer(this, IsMajorPort);
        }

        public void Undock()
        {
            DockingService.UndockPlayer(IsMajorPort);
        }
        
    }
}
