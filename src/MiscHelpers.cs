/*
 * Vector and angle helpers for movement, plus source rectangles for patterns laid out two per row
 * in a texture. Normalisation uses a 0.001 length threshold, below which a vector is left as it is
 * instead of being divided by a near-zero length.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using EddsXNAPatternsV2;

namespace VelsaTix
{
    public static class MiscHelpers
    {
        /// <summary>
        /// Both factors match 30 frames per second; for example, 1 m/s divided by 30 is about
        /// 0.0333 metres per frame.
        /// </summary>
        public const float KilometresPerHour_To_MetresPerFrame = 0.009259259f;
        public const float MetresPerSecond_To_MetresPerFrame = 0.033333335f;

        //*************************************************
        public static Rectangle GetPatternRectangle(int iPattern)
        //*************************************************
        {
            // Even indices are in the left column and odd in the right, with columns 2048 apart
            // and rows 512 apart. For example, pattern 3 gives X = 16 + 2048 = 2064 and Y = 16 +
            // 512 = 528, with a 480 by 480 rectangle.
            int patternX = iPattern % 2;        //0..1
            int patternY = iPattern / 2;

            return new Rectangle(16 + (patternX * 2048),
                16 + (patternY * 512),
                480,
                480);

        }


        //*************************************************
        public static Vector3 GraduallyChangeDirection(Vector3 currentDirAndSpeed, Vector3 desiredDir, float blendToDesired_0_1)  //For soft camera and player movement
        //*************************************************
        {
            // The speed is kept apart from the direction, so the blend only turns the vector and
            // the original magnitude is restored at the end.
            float scalarSpeed = currentDirAndSpeed.Length();

            Vector3 normCurrent = currentDirAndSpeed;
            const float near_zero = 0.001f;
            if (scalarSpeed > near_zero)
            {
                normCurrent /= scalarSpeed;
            }
            else
            {
                // A near-stationary vector has no usable direction, so it is returned unchanged
                // rather than turned.
                return currentDirAndSpeed;
            }
            

            // A Lerp between two directions is generally shorter than unit length, so it is
            // renormalised before the speed is applied again.
            normCurrent = Vector3.Lerp(normCurrent, desiredDir, blendToDesired_0_1);
            MiscHelpers.SafeNormalize(ref normCurrent);

            Vector3 result = normCurrent * scalarSpeed;

            return result;
        }


        //*************************************************
        public static bool SafeNormalize(ref Vector3 v, out float length)
        //*************************************************
        {
            length = v.Length();
            const float near_zero = 0.001f;
            if (length > near_zero)
            {
                v = v / length;
                return true;
            }
            else
            {
                // When the vector is too short, the length is reported as 0, v is left untouched,
                // and the caller gets false.
                length = 0.0f;
                return false;
            }
        }
 
        //*************************************************
        public static bool SafeNormalize(ref Vector3 v)
        //*************************************************
        {
            float length = v.Length();
            const float near_zero = 0.001f;
            if (length > near_zero)
            {
                v = v / length;
                return true;
            }
            else
                return false;
        }




        //*************************************************
        public static float CalculateAngle(float xx, float zz)
        //*************************************************
        {
            // Atan2 takes x first and z second, so the angle is measured from +Z towards +X; for
            // example, (1, 0) gives pi/2 before wrapping.
            float angle = (float)(Math.Atan2(xx, zz));
            angle = GeneralMathsHelpers.WrapAngle(angle);
            return angle;
        }

        //*************************************************
        public static bool DirectionIsRoughlyUpOrDown(Vector3 v)
        //*************************************************
        {
            const float upAngleError = 0.01f;

            // The absolute dot product is near 1 for straight up or straight down. A value within
            // 0.01 of 1 counts, which only holds as a test of direction when v is unit length.
            float upDotProduct = Math.Abs(Vector3.Dot(v, Vector3.Up));

            if (upDotProduct > (1.0f - upAngleError) && upDotProduct < (1.0f + upAngleError))
                return true;

            return false;
        }
    }
}
