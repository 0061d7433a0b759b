using Microsoft.Xna.Framework;
using VelsaTix;

namespace EddsXNAPatternsV2
{
    /// <summary>
    /// Small maths helpers the editor calls: clamping, min/max of three, angle wrapping and
    /// range mapping.
    /// </summary>
    public static class GeneralMathsHelpers
    {
        /// <summary>Clamps v to min..max.</summary>
        public static int Range(int v, int min, int max)
        {
            return MathHelper.Clamp(v, min, max);
        }

        /// <summary>Clamps v to min..max.</summary>
        public static float Range(float v, float min, float max)
        {
            return MathHelper.Clamp(v, min, max);
        }

        public static int Min(int a, int b, int c)
        {
            return System.Math.Min(a, System.Math.Min(b, c));
        }

        public static int Max(int a, int b, int c)
        {
            return System.Math.Max(a, System.Math.Max(b, c));
        }

        public static float Max(float a, float b, float c)
        {
            return System.Math.Max(a, System.Math.Max(b, c));
        }

        /// <summary>Wraps an angle to -Pi..Pi.</summary>
        public static float WrapAngle(float angle)
        {
            return MathHelper.WrapAngle(angle);
        }

        /// <summary>Normalises v; a vector too short to normalise becomes the fallback.</summary>
        public static void SafeNormalize(ref Vector3 v, Vector3 fallback)
        {
            if (!MiscHelpers.SafeNormalize(ref v))
            {
                v = fallback;
            }
        }

        /// <summary>
        /// Maps value from inMin..inMax onto outMin..outMax; values outside the input range give
        /// the nearer end of the output range.
        /// </summary>
        public static float MapTo(float inMin, float inMax, float outMin, float outMax, float value)
        {
            return MathHelper.Lerp(outMin, outMax, MapToBetween0And1(inMin, inMax, value));
        }

        /// <summary>Maps value from min..max onto 0..1, clamped.</summary>
        public static float MapToBetween0And1(float min, float max, float value)
        {
            return MathHelper.Clamp((value - min) / (max - min), 0.0f, 1.0f);
        }
    }
}
