using UnityEngine;

namespace MiniFramework
{
    public static class Util
    {
        /// <summary>
        /// The point where the line through point along direct meets the plane (planeNormal, planePoint).
        /// </summary>
        public static Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
        {
            float d = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);
            return d * direct.normalized + point;
        }
    }
}
