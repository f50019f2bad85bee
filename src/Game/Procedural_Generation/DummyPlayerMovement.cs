/*
 * Moves the GameObject toward the world point under the mouse while the left button is held. When
 * Docked is set, it instead eases toward DockAtPosition until it is within DistanceToDock, then
 * sets ReachedDock. The next click leaves the dock. Every assignment to Docked is reported to the
 * injected character observable, and frame time comes from the injected time service.
 */
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    public class DummyPlayerMovement : MonoBehaviour
    {
        [Inject]
        private IUnityTime _time;

        [Inject]
        private ICharacterObservable _characterObservable;

        public Vector3 start;

        public float Speed = 5f;
        public float DockSpeed = 0.5f;
        public float PosZ = -2f;
        /// <summary>
        /// Hidden in the inspector, but still a public serialized field.
        /// </summary>
        [HideInInspector]
        public int DistanceToDock = 30;

        public Vector2 DockAtPosition = new Vector2(0, 0);

        private Vector3 Pos;

        public bool FreezePositionUpdate;

        private bool _docked;
        public bool Docked
        {
            get { return _docked;}
            // The observable is notified on every assignment, even when the value does not change.
            set
            {
                _docked = value;
                _characterObservable.DockingChange(value);
            }
        }

        public bool ReachedDock;

        void Start()
        {
            start = new Vector3(transform.position.x, transform.position.y, PosZ);
            // The target starts at the current position, so the object stays put until the first
            // click.
            Pos = new Vector3(transform.position.x, transform.position.y, PosZ);
        }

        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                // Clicks are ignored while docking is under way. Once the dock is reached, a click
                // undocks and records a new target in the same frame, so movement resumes at once.
                if (!Docked || ReachedDock)
                {
                    if (ReachedDock)
                    {
                        PlayerLeavingDock();
                    }
                    RecordMousePosition();
                }
            }

            // Free movement stops whenever Docked is true, and the docking approach below takes
            // over.
            if (!FreezePositionUpdate && !Docked)
            {
                UpdatePlayerPosition(_time.DeltaTime());
            }

            if (Docked && !ReachedDock)
            {
                MoveshipToDock(_time.DeltaTime());
            }
        }

        public void MoveshipToDock(float time)
        {
            // Each frame covers DockSpeed * dt of the remaining gap. At 0.5 and a dt of 0.02 that
            // is 1% per frame, so the object slows as it nears the dock. The target z is 0 rather
            // than PosZ.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(DockAtPosition.x, DockAtPosition.y, 0), DockSpeed * time);

            // The Vector3 position becomes a Vector2 here, so only x and y count toward the
            // threshold. The threshold is needed because the eased approach never lands exactly.
            if (Vector2.Distance(transform.position, DockAtPosition) <= DistanceToDock)
            {
                Debug.Log("Reached dock!");
                ReachedDock = true;
            }
        }

        public void UpdatePlayerPosition(float time)
        {
            // At Speed 5 and a dt of 0.02 the object covers 10% of the remaining gap per frame.
            // Vector3.Lerp clamps t to 1, so a long frame snaps straight to the target.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(Pos.x, Pos.y, PosZ), Speed * time);
        }

        public void PlayerLeavingDock()
        {
            Docked = false;
            ReachedDock = false;
            Debug.Log("Leaving dock!");

        }

        public void RecordMousePosition()
        {
            Pos = Input.mousePosition;
            // ScreenToWorldPoint reads z as a distance from the camera, so it must be set before
            // the conversion. Camera.main needs a camera tagged MainCamera.
            Pos.z = PosZ;
            Pos = Camera.main.ScreenToWorldPoint(Pos);
        }
    }
}
