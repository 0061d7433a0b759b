/*
 * Adds an Abs extension that returns a new Vector3 holding each component's absolute value.
 */
using System;
using Microsoft.Xna.Framework;

namespace RendavanXNAPatternsV2
{
    public static class VectorExtensions
    {
        /// <summary>Each component made positive.</summary>
        public static Vector3 Abs(this Vector3 v)
        {
            return new Vector3(Math.Abs(v.X), Math.Abs(v.Y), Math.Abs(v.Z));
        }
    }
}
