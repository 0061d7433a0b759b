/*
 * Packs a brush's colour, texture pattern index and size into one value type. Red, green and blue
 * sit in X, Y and Z of colour_RGBiTex, and the pattern index is stored as a float in W, with the
 * brush size kept beside it. The decode getters split this packing apart again, and the
 * constructor and internal setters rebuild it, so any alpha in an incoming colour is replaced by
 * the pattern index.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;


using EddsXNAPatternsV2;

namespace VelsaTix
{    
    public struct BrushSetting
    {
        /// <summary>
        /// W holds the pattern index, not alpha: white with pattern 3 is stored as (1, 1, 1, 3).
        /// </summary>
        public Vector4 colour_RGBiTex;

        public EditorStateBrush brush;

        public BrushSetting(Color colour, int ipattern, EditorStateBrush brsize)
        {
            Vector4 col = colour.ToVector4();
            col.W = ipattern;
            colour_RGBiTex = col;
            brush = brsize;
        }

        public Color GetDecodeColour()
        {   // NOTE: W is ignored.
            Color c = new Color(colour_RGBiTex.X, colour_RGBiTex.Y, colour_RGBiTex.Z);
            return c;
        }

        public Vector4 GetDecodeColourVec4()
        {   // NOTE: W is ignored.           
            return new Vector4(colour_RGBiTex.X, colour_RGBiTex.Y, colour_RGBiTex.Z, 1);
        }

        public int GetDecodePatternIndex()
        {
            // The cast truncates toward zero, so an index written from an int comes back exactly.
            return (int)colour_RGBiTex.W;
        }

        public EditorStateBrush GetBrushSize()
        {
            return brush;
        }

        /// <summary>
        /// Because this is a struct, the setters change only the copy they are called on, so they
        /// must be called on the stored variable itself.
        /// </summary>
        internal void SetBrushSize(EditorStateBrush brush_size)
        {
            this.brush = brush_size;
        }

        internal void SetColourAndPattern(Color color, int i_texPattern)
        {
            colour_RGBiTex = color.ToVector4();
            colour_RGBiTex.W = i_texPattern;
        }

        internal void SetColourAndPattern(Vector4 color, int i_texPattern)
        {
            colour_RGBiTex = color;
            colour_RGBiTex.W = i_texPattern;
        }

        internal void Set(Vector4 color, int i_texPattern, EditorStateBrush i_brush)
        {
            // The incoming W is dropped when the vector is built, rather than overwritten
            // afterwards as in SetColourAndPattern(Vector4); the packing ends up the same.
            this.colour_RGBiTex = new Vector4(color.X, color.Y, color.Z, i_texPattern);

            brush = i_brush;
        }

        //- Statics

        public static BrushSetting GetDefaultBrush()
        {
            return new BrushSetting(Color.White, 0, EditorStateBrush.Brush_1M);
        }

    } // BrushSetting

} // namespace VelsaTix
