/*
 * Maps each UIWidgetsNames value to a fixed Rectangle, either inline in a switch or through a
 * small named helper. The other overloads move that rectangle to a given position and can pull it
 * back by its own width or height, so the position becomes its right or bottom edge. GetBrushHack
 * maps a brush index from 0 to 7 to the eight brush rectangles in size order. Names without a case
 * and indices outside that range fall back to the white square rectangle.
 */
using Microsoft.Xna.Framework;
namespace VelsaTix
{
    public static class UIWidgets
    {
        /// <summary>
        /// Several names share one rectangle: all four DPad directions return the same one, as do
        /// Start and Back. The literals mix hex and decimal, so 0x18 is 24 and 320 equals 0x140.
        /// </summary>
        public static Rectangle Get(UIWidgetsNames name)
        {
            UIWidgetsNames key = name;
            switch (key)
            {
                case UIWidgetsNames.CornerEdge:
                    return Get_CornerEdge();

                case UIWidgetsNames.CornerFilled:
                    return Get_CornerFilled();

                case UIWidgetsNames.HorizontalEdge:
                    return Get_HorizontalEdge();

                case UIWidgetsNames.VerticalEdge:
                    return Get_VerticalEdge();

                case UIWidgetsNames.HorizontalEdgeFilled:
                    return new Rectangle(32, 17, 14, 4);

                case UIWidgetsNames.VerticalEdgeFilled:
                    return new Rectangle(49, 0, 4, 14);

                case UIWidgetsNames.DPad_Left:
                case UIWidgetsNames.DPad_Right:
                case UIWidgetsNames.DPad_Up:
                case UIWidgetsNames.DPad_Down:
                    return new Rectangle(128, 0, 0x18, 0x18);

                case UIWidgetsNames.Button_Start:
                case UIWidgetsNames.Button_Back:
                    return new Rectangle(0xe0, 0, 0x18, 0x18);

                case UIWidgetsNames.Button_A:
                    return new Rectangle(0x120, 0, 0x18, 0x18);

                case UIWidgetsNames.Button_B:
                    return new Rectangle(320, 0, 0x18, 0x18);

                case UIWidgetsNames.Button_X:
                    return new Rectangle(0x160, 0, 0x18, 0x18);

                case UIWidgetsNames.Button_Y:
                    return new Rectangle(0x180, 0, 0x18, 0x18);

                case UIWidgetsNames.ColorPickerCircle:
                    return new Rectangle(0x40, 0x40, 9, 9);

                case UIWidgetsNames.ColorPickerArrow:
                    return new Rectangle(0x60, 0x40, 6, 11);

                case UIWidgetsNames.ColorSwatchOutline:
                    return new Rectangle(0x20, 0x40, 0x13, 0x13);

                case UIWidgetsNames.Brush_1M:
                    return new Rectangle(0x80, 0x40, 5, 5);

                case UIWidgetsNames.Brush_2M:
                    return new Rectangle(160, 0x40, 10, 10);

                case UIWidgetsNames.Brush_3MCross:
                    return new Rectangle(0xc0, 0x40, 15, 15);

                case UIWidgetsNames.Brush_3M:
                    return new Rectangle(0xe0, 0x40, 15, 15);

                case UIWidgetsNames.Brush_4MCross:
                    return new Rectangle(0x100, 0x40, 20, 20);

                case UIWidgetsNames.Brush_4M:
                    return new Rectangle(0x120, 0x40, 20, 20);

                case UIWidgetsNames.Brush_5MCross:
                    return new Rectangle(320, 0x40, 0x19, 0x19);

                case UIWidgetsNames.Brush_5M:
                    return new Rectangle(0x160, 0x40, 0x19, 0x19);

                case UIWidgetsNames.DPad_LeftAndRight:
                    return new Rectangle(0, 0x80, 0x18, 0x18);

                case UIWidgetsNames.WhiteSquare:
                    return Get_WhiteSquare();
            }
            // This is reached for any value without a case, such as an undefined integer cast to
            // the enum, so Get always returns a rectangle rather than failing.
            return Get_WhiteSquare();
        }

        /// <summary>
        /// Keeps the width and height of the named rectangle but replaces its X and Y. Rectangle is
        /// a struct, so changing widgetRect does not alter what later Get calls return.
        /// </summary>
        public static Rectangle Get(UIWidgetsNames name, int posX, int posY)
        {
            Rectangle widgetRect = Get(name);
            widgetRect.X = posX;
            widgetRect.Y = posY;
            return widgetRect;
        }

        /// <summary>
        /// The flags anchor the rectangle at its far edge. For Button_A (24 by 24) at (100, 50)
        /// with both flags true, the result is X 76 and Y 26, so (100, 50) becomes its bottom-right
        /// corner.
        /// </summary>
        public static Rectangle Get(UIWidgetsNames name, int posX, int posY, bool offsetByWidth, bool offsetByHeight)
        {
            Rectangle widgetRect = Get(name);
            widgetRect.X = posX;
            widgetRect.Y = posY;
            if (offsetByWidth)
            {
                widgetRect.X -= widgetRect.Width;
            }
            if (offsetByHeight)
            {
                widgetRect.Y -= widgetRect.Height;
            }
            return widgetRect;
        }

        public static Rectangle Get_CornerEdge()
        {
            return new Rectangle(0, 0, 14, 14);
        }

        public static Rectangle Get_CornerFilled()
        {
            return new Rectangle(0x20, 0, 14, 14);
        }

        public static Rectangle Get_HorizontalEdge()
        {
            return new Rectangle(0x11, 0, 1, 3);
        }

        public static Rectangle Get_VerticalEdge()
        {
            return new Rectangle(0, 0x11, 3, 1);
        }

        /// <summary>
        /// This is also the fallback for both Get and GetBrushHack, so callers get its size for any
        /// unmapped name or index.
        /// </summary>
        public static Rectangle Get_WhiteSquare()
        {
            return new Rectangle(0x31, 0x11, 8, 8);
        }

        /// <summary>
        /// The index order runs 1M, 2M, 3MCross, 3M, 4MCross, 4M, 5MCross, 5M. Negative values and
        /// values above 7 get the white square.
        /// </summary>
        public static Rectangle GetBrushHack(int i)
        {
            if (i == 0)
            {
                return Get(UIWidgetsNames.Brush_1M);
            }
            if (i == 1)
            {
                return Get(UIWidgetsNames.Brush_2M);
            }
            if (i == 2)
            {
                return Get(UIWidgetsNames.Brush_3MCross);
            }
            if (i == 3)
            {
                return Get(UIWidgetsNames.Brush_3M);
            }
            if (i == 4)
            {
                return Get(UIWidgetsNames.Brush_4MCross);
            }
            if (i == 5)
            {
                return Get(UIWidgetsNames.Brush_4M);
            }
            if (i == 6)
            {
                return Get(UIWidgetsNames.Brush_5MCross);
            }
            if (i == 7)
            {
                return Get(UIWidgetsNames.Brush_5M);
            }
            return Get(UIWidgetsNames.WhiteSquare);
        }
    }
}
