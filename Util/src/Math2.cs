/*
 * Trigonometry helpers that take and return degrees, converting to radians for System.Math.
 */
using System;

namespace Util
{
    public static class Math2
    {
        private const float RAD_TO_DEG = 57.29578F;
        private const float DEG_TO_RAD = 0.0174532924F;

        /// <summary>
        /// Gives the bearing from point 1 to point 2, in [0, 360). For example, dx=1, dy=0 gives
        /// 90, and dx=0, dy=-1 gives 0.
        /// </summary>
        public static float Angle(float x1, float y1, float x2, float y2)
        {
            return (ATan2((y2 - y1), (x2 - x1)) + 450.0f) % 360.0f;
        }

        public static float Sin(float x)
        {
            return (float)System.Math.Sin(x * DEG_TO_RAD);
        }

        public static float Cos(float x)
        {
            return (float)System.Math.Cos(x * DEG_TO_RAD);
        }

        public static float ATan2(float y, float x)
        {
            return (float)System.Math.Atan2(y, x) * RAD_TO_DEG;
        }
    }
}
