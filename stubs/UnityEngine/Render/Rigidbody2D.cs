// Stand-in for Unity's UnityEngine.Rigidbody2D and its enums (engine API used by src/).
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7
    }

    // The transform is the body's pose; the fixed step integrates velocity (with drag) into it.
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public CollisionDetectionMode2D collisionDetectionMode;
        public bool simulated = true;
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        float _mass = 1f;
        Vector2 _force;
        float _torque;
        Vector2? _movePosition;
        float? _moveRotation;
        /// <summary>
        /// Set only by Sleep and cleared by WakeUp or by a force or torque on a dynamic body. This
        /// stub never puts a body to sleep on its own, whereas Unity sleeps a body that has come to
        /// rest.
        /// </summary>
        bool _asleep;

        public float mass
        {
            get => _mass;
            set => _mass = Mathf.Max(value, 0.0001f);
        }

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        public float inertia
        {
            get
            {
                var i = 0f;
                foreach (var c in GetComponentsInChildren<Collider2D>())
                    i += c.Inertia(_mass);
                return i > 0 ? i : _mass;
            }
        }

        public bool IsAwake() => !_asleep;
        public bool IsSleeping() => _asleep;
        public void Sleep() => _asleep = true;
        public void WakeUp() => _asleep = false;

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            _asleep = false;
            if (mode == ForceMode2D.Impulse)
                velocity += force / _mass;
            else
                _force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce) => AddRelativeForce(relativeForce, ForceMode2D.Force);

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode) =>
            AddForce((Vector2)(transform.rotation * (Vector3)relativeForce), mode);

        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            _asleep = false;
            if (mode == ForceMode2D.Impulse)
                angularVelocity += torque / inertia * Mathf.Rad2Deg;
            else
                _torque += torque;
        }

        public void MovePosition(Vector2 target) => _movePosition = target;
        public void MoveRotation(float angle) => _moveRotation = angle;

        internal bool Simulated => simulated && gameObject.activeInHierarchy;
        internal bool IsDynamic => bodyType == RigidbodyType2D.Dynamic;
        internal float InverseMass => IsDynamic ? 1f / _mass : 0f;

        // One fixed step: forces, gravity, drag (v *= 1 / (1 + dt * drag)), then the pose.
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static)
                return;
            if (IsDynamic && !_asleep)
            {
                velocity += (Physics2D.gravity * gravityScale + _force / _mass) * dt;
                angularVelocity += _torque / inertia * Mathf.Rad2Deg * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            _force = Vector2.zero;
            _torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                velocity.y = 0;
            if (freezeRotation)
                angularVelocity = 0;
            if (_asleep && IsDynamic)
                return;
            if (_movePosition.HasValue)
                position = _movePosition.Value;
            else
                position += velocity * dt;
            if (_moveRotation.HasValue)
                rotation = _moveRotation.Value;
            else if (angularVelocity != 0)
                rotation += angularVelocity * dt;
            _movePosition = null;
            _moveRotation = null;
        }
    }
}
