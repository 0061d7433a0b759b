using System;
using Microsoft.Xna.Framework;

namespace EddsXNAPatternsV2
{
    /// <summary>
    /// Random values for scene generation and test data. Integer bounds are inclusive; Float
    /// bounds exclude the maximum.
    /// </summary>
    public static class GenerateRandom
    {
        static Random random = new Random();

        /// <summary>0 to max inclusive.</summary>
        public static int Integer(int max)
        {
            return Integer(0, max);
        }

        /// <summary>min to max inclusive.</summary>
        public static int Integer(int min, int max)
        {
            return random.Next(min, max + 1);
        }

        /// <summary>0 to 1.</summary>
        public static float Float()
        {
            return (float)random.NextDouble();
        }

        public static float Float(float max)
        {
            return Float() * max;
        }

        public static float Float(float min, float max)
        {
            return min + Float() * (max - min);
        }

        /// <summary>An opaque colour.</summary>
        public static Color Colour()
        {
            return new Color(Vec4OpaqueColour());
        }

        /// <summary>A unit vector pointing anywhere.</summary>
        public static Vector3 DirectionVector()
        {
            Vector3 v;
            do
            {
                v = new Vector3(Float(-1, 1), Float(-1, 1), Float(-1, 1));
            }
            while (v.LengthSquared() > 1.0f || v.LengthSquared() < 0.0001f);
            return Vector3.Normalize(v);
        }

        /// <summary>Random red, green and blue with alpha 1.</summary>
        public static Vector4 Vec4OpaqueColour()
        {
            return new Vector4(Float(), Float(), Float(), 1.0f);
        }
    }
}
