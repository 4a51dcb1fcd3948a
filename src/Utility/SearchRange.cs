/*
 * Plane (x, z) range tests: whether a point lies within a circle, or within a circular sector that
 * opens from a centre along a direction.
 */
using System;

namespace Fenratro.Utility
{
    public static class SearchRange
    {
        public static bool IsPointInRange(float x, float y, float radius, float pointX, float pointY)
        {
            float dx = pointX - x, dy = pointY - y;
            return dx * dx + dy * dy <= radius * radius;
        }

        /// <summary>
        /// theta is the sector's full opening angle in radians, centred on the direction (dirX, dirY).
        /// </summary>
        public static bool IsPointInCircularSector(float x, float y, float dirX, float dirY, float radius, float theta, float pointX, float pointY)
        {
            float dx = pointX - x, dy = pointY - y;
            float squaredLength = dx * dx + dy * dy;
            if (squaredLength > radius * radius)
                return false;
            float dirLength = (float)Math.Sqrt(dirX * dirX + dirY * dirY);
            if (squaredLength == 0f || dirLength == 0f)
                return true;
            float cos = (dx * dirX + dy * dirY) / ((float)Math.Sqrt(squaredLength) * dirLength);
            return cos >= (float)Math.Cos(theta * 0.5f);
        }
    }
}
