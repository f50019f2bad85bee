// Stand-in for Vectrosity's VectorLine, LineType and Joins: line data on a GameObject; drawing draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points
    }

    public enum Joins
    {
        Fill,
        Weld,
        None
    }

    /// <summary>
    /// A line of points with width, colour and texture, held by a GameObject carrying a MeshRenderer,
    /// as Vectrosity's 3D lines are.
    /// </summary>
    public class VectorLine
    {
        private const int DefaultCircleSegments = 60;
        private static Canvas _canvas;
        private static Camera _camera3D;

        static VectorLine()
        {
            EngineLoop.Resetting += () =>
            {
                _canvas = null;
                _camera3D = null;
            };
        }

        private readonly GameObject _gameObject;
        private readonly MeshRenderer _renderer;

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
        {
            this.name = name;
            points3 = points;
            this.texture = texture;
            lineWidth = width;
            _gameObject = new GameObject(name);
            _renderer = _gameObject.AddComponent<MeshRenderer>();
        }

        /// <summary>The shared canvas 2D lines are drawn on.</summary>
        public static Canvas canvas
        {
            get
            {
                if (_canvas == null)
                {
                    var go = new GameObject("VectorCanvas");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _canvas = go.AddComponent<Canvas>();
                }
                return _canvas;
            }
        }

        public string name { get; set; }
        public List<Vector3> points3 { get; }
        public Texture texture { get; set; }
        public float lineWidth { get; set; }
        public float textureScale { get; set; }
        public Color color { get; set; } = Color.white;

        public int layer
        {
            get { return _gameObject.layer; }
            set { _gameObject.layer = value; }
        }

        public static void SetCamera3D(Camera camera)
        {
            _camera3D = camera;
        }

        /// <summary>Draws nothing: there is no rendering.</summary>
        public void Draw3D()
        {
        }

        /// <summary>
        /// Replaces the points with a closed circle around origin, facing up. The segment count follows
        /// the point count, or a default when the list holds fewer than four points.
        /// </summary>
        public void MakeCircle(Vector3 origin, Vector3 up, float radius)
        {
            int segments = points3.Count >= 4 ? points3.Count - 1 : DefaultCircleSegments;
            Quaternion rotation = Quaternion.LookRotation(up);
            points3.Clear();
            for (int i = 0; i <= segments; i++)
            {
                double angle = 2 * Math.PI * i / segments;
                points3.Add(origin + rotation * new Vector3((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius, 0f));
            }
        }

        public MeshRenderer GetMeshRenderer()
        {
            return _renderer;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            _gameObject.transform.SetParent(parent, worldPositionStays);
        }
    }
}
