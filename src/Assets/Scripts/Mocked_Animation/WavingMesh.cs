/*
 * Animates a mesh with a sideways wave: every vertex keeps its original y and z and has its x
 * shifted by a sine of time plus its original height. Start snapshots the vertices and bends the
 * mesh once. Afterwards Update bends it again only between OnBecameVisible and OnBecameInvisible.
 */
using UnityEngine;

namespace Assets.Scripts.Mocked_Animation
{
    internal class WavingMesh : MonoBehaviour
    {
        const int VERTEX_WIDTH = 2;

        public float Amplitude = 3f;

        /// speed of wave centroid move
        public float Speed = 1f;

        /// Frequency of waves (how close the waves are to each other).
        public float Frequency = 0.2f;

        MeshFilter _mesh;

        public bool PinEnd;

        /// Original mesh heights before displacement.
        private Vector3[] BaseHeight;

        bool shouldAnimate;

        void Awake()
        {
            _mesh = GetComponent<MeshFilter>();
        }

        float _randomOffset;

        void Start()
        {
            BaseHeight = _mesh.mesh.vertices;

            // Random.Range with int bounds excludes the maximum, so the offset is an integer
            // between -10 and 9.
            _randomOffset = Random.Range(-10,10);

            MoveMesh();
        }

        void OnBecameVisible()
        {
            shouldAnimate = true;
        }

        void OnBecameInvisible()
        {
            shouldAnimate = false;
        }

        float _time;

        void Update()
        {
            if (shouldAnimate)
            {
                MoveMesh();
            }
        }

        void MoveMesh()
        {
            var mesh = _mesh.mesh;

            var vertices = new Vector3[BaseHeight.Length];

            for (var i = 0; i < vertices.Length; i++)
            {
                var vertex = BaseHeight[i];

                float multiplier = 0f;

                // The index-based weight sets how far each vertex may swing. For n=4 it gives 0,
                // 0.25, 0.5, 0.75 without PinEnd, or 0, 0.71, 1, 0.71 with it.
                if (PinEnd)
                {
                    multiplier = Mathf.Sin(i / (float)vertices.Length * Mathf.PI);
                }
                else
                {
                    multiplier = i / (float)vertices.Length;
                }

                var amp = Amplitude * multiplier;

                var displacement = Mathf.Sin((_randomOffset + Time.time) * Speed + BaseHeight[i].y * Frequency) * amp;
                vertex.x += displacement;

                vertices[i] = vertex;
            }

            mesh.vertices = vertices;
            mesh.RecalculateNormals();
        }
    }
}
