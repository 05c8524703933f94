/*
 * Adds a Rotate extension to Vector2 that turns a vector about the origin.
 */
using System;
using UnityEngine;

namespace TaldeNor.CustomExtensions
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// The vector turned counterclockwise by the given degrees.
        /// </summary>
        public static Vector2 Rotate(this Vector2 vector, float degrees)
        {
            // Converts degrees to radians in double precision. The rotation matrix then turns (1,
            // 0) by 90 degrees into about (0, 1).
            double radians = degrees * Math.PI / 180.0;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);
            return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
        }
    }
}
