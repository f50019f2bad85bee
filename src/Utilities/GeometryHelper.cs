using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    public static class GeometryHelper
    {
        /// <summary>
        /// Angle of pos seen from origin in degrees, 0 to 360, counter-clockwise from the
        /// positive x axis (the convention of RegionLocationHelper.GetPositionInRegion).
        /// </summary>
        public static float CalculateAngleFromOrigin(Vector3 pos, Vector2 origin)
        {
            var degrees = Mathf.Atan2(pos.y - origin.y, pos.x - origin.x) * Mathf.Rad2Deg;
            return degrees < 0 ? degrees + 360f : degrees;
        }
    }
}
