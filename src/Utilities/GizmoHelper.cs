using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    public static class GizmoHelper
    {
        private const int SEGMENTS = 36;

        /// <summary>
        /// Draws a circle of the given radius around the transform in the x-y plane.
        /// </summary>
        public static void DrawCircleGizmo(Transform transform, float radius, Color color)
        {
            Gizmos.color = color;
            var previous = transform.position + new Vector3(radius, 0f);
            for (var i = 1; i <= SEGMENTS; i++)
            {
                var rad = i * 2f * Mathf.PI / SEGMENTS;
                var next = transform.position + new Vector3(Mathf.Cos(rad) * radius, Mathf.Sin(rad) * radius);
                Gizmos.DrawLine(previous, next);
                previous = next;
            }
        }
    }
}
