using Microsoft.Xna.Framework;

namespace EddsXNAPatternsV2
{
    public static class CurveHelpers
    {
        /// <summary>
        /// Builds a curve from keys that carry their own tangents, with the given loop types
        /// before the first key and after the last.
        /// </summary>
        public static Curve CreateCurveFromString(CurveLoopType preLoop, CurveLoopType postLoop, params CurveKey[] keys)
        {
            Curve curve = new Curve();
            curve.PreLoop = preLoop;
            curve.PostLoop = postLoop;
            foreach (CurveKey key in keys)
            {
                curve.Keys.Add(key);
            }
            return curve;
        }
    }
}
