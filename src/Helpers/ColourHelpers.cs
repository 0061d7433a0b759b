/*
 * Converts colours between RGB and HSV packed in Vector3, with hue, saturation and value in X, Y
 * and Z; neither method keeps any state.
 */
using System;
using Microsoft.Xna.Framework;

namespace EddsXNAPatternsV2
{
    /// <summary>
    /// RGB and HSV conversions on Vector3; every component of either form runs 0..1 (hue too).
    /// </summary>
    public static class ColourHelpers
    {
        public static Vector3 RGBToHSV(Vector3 rgb)
        {
            float max = Math.Max(rgb.X, Math.Max(rgb.Y, rgb.Z));
            float min = Math.Min(rgb.X, Math.Min(rgb.Y, rgb.Z));
            float delta = max - min;

            float hue = 0.0f;
            if (delta > 0.0f)
            {
                // The largest channel picks the sector: red gives -1..1, green 1..3 and blue 3..5
                // before the divide by 6. For example, (1, 0.5, 0) gives 0.5, then about 0.083.
                if (max == rgb.X)
                    hue = (rgb.Y - rgb.Z) / delta;
                else if (max == rgb.Y)
                    hue = 2.0f + (rgb.Z - rgb.X) / delta;
                else
                    hue = 4.0f + (rgb.X - rgb.Y) / delta;
                hue /= 6.0f;
                if (hue < 0.0f)
                    hue += 1.0f;
            }
            // Black would divide by zero here, so it gets saturation 0.
            float saturation = (max > 0.0f) ? (delta / max) : 0.0f;
            return new Vector3(hue, saturation, max);
        }

        public static Vector3 HSVToRGB(Vector3 hsv)
        {
            // Only the hue's fraction counts, so 1.25 acts as 0.25 and -0.25 as 0.75. For example,
            // h = 2.5 gives sector 2 and f = 0.5, and with s = v = 1 the result is (0, 1, 0.5).
            float h = (hsv.X - (float)Math.Floor(hsv.X)) * 6.0f;
            float s = hsv.Y;
            float v = hsv.Z;
            int sector = (int)h % 6;
            float f = h - (float)Math.Floor(h);
            float p = v * (1.0f - s);
            float q = v * (1.0f - s * f);
            float t = v * (1.0f - s * (1.0f - f));
            switch (sector)
            {
                case 0: return new Vector3(v, t, p);
                case 1: return new Vector3(q, v, p);
                case 2: return new Vector3(p, v, t);
                case 3: return new Vector3(p, q, v);
                case 4: return new Vector3(t, p, v);
                default: return new Vector3(v, p, q);
            }
        }
    }
}
