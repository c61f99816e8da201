/*
 * Extension methods that turn a 2D or 3D vector into a Vector3, keeping x and y and replacing z.
 */
using UnityEngine;

namespace GARDEREL.Utility.GeneralUtility
{
    public static class VectorUtility
    {
        public static Vector3 WithZ(this Vector2 vector, float z)
        {
            return new Vector3(vector.x, vector.y, z);
        }

        public static Vector3 WithZ(this Vector3 vector, float z)
        {
            return new Vector3(vector.x, vector.y, z);
        }
    }
}
