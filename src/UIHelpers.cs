/*
 * Holds fixed layout data for each window, looked up by window ID: the title-bar text, the
 * on-screen rectangle and the controller widget shown in the title bar. Each lookup is a switch
 * over the same twelve window IDs, with its own fallback for any other ID.
 */
using EddsXNAPatternsV2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VelsaTix
{                   
    public static class UIHelpers
    {
        public static string GetWindowTitleBarText(UIWindowsNames windowNameId)
        {
            switch (windowNameId)
            {
                case UIWindowsNames.Tools: return "Tools";                           
                case UIWindowsNames.ColourPicker: return "Color Picker";
                case UIWindowsNames.ColourSwatches: return "Colors";
                case UIWindowsNames.Brushes: return "Brushes";
                case UIWindowsNames.Undo: return "Undo";
                case UIWindowsNames.QuickSwapBrush: return "Swap Brush";
                case UIWindowsNames.File: return "File";
                case UIWindowsNames.Help: return "Help";
                case UIWindowsNames.ConfirmChoice: return "Confirm";
                case UIWindowsNames.Save: return "Save";
                case UIWindowsNames.Load: return "Load";
                case UIWindowsNames.ControllerConfig: return "ControllerConfig";
            }
            // Any ID not listed gets an empty title.
            return "";
        }

        public static Rectangle GetWindowSize(UIWindowsNames windowNameId)
        {
            // border is the 165-pixel width of most windows, and for Help and ControllerConfig it
            // is part of their left edge.
            int border = 165;
            int toolsXStart = 995;
            int confirmHeight = 200;
            int undoHeight = 64;
            int saveXLoad = 557;

            switch (windowNameId)
            {
                // Rectangles are (x, y, width, height): left-hand windows start at x 117 and
                // right-hand ones at x 995.
                case UIWindowsNames.Tools: return new Rectangle(toolsXStart, 119, border, 360);
                case UIWindowsNames.ColourPicker: return new Rectangle(117, 148, border, 176);
                case UIWindowsNames.ColourSwatches: return new Rectangle(117, 328, border, 188);
                case UIWindowsNames.Brushes: return new Rectangle(117, 520, border, 134);
                case UIWindowsNames.Undo: return new Rectangle(toolsXStart, undoHeight, border, 37);
                case UIWindowsNames.QuickSwapBrush: return new Rectangle(117, undoHeight, border, 80);
                case UIWindowsNames.File: return new Rectangle(toolsXStart, 499, border, 154);
                // Left edge 117 + 165 + 10 = 292 and width 1280 − 2 × 292 − 3 = 693, so the panel
                // spans x 292 to 985, 10 pixels short of the right column.
                case UIWindowsNames.Help: return new Rectangle(117 + border + 10, 564, 1280 - ((117 + border + 10) * 2) - 3, 89);
                // ConfirmChoice, Save and Load share the top-left corner (557, 260) and differ
                // only in height.
                case UIWindowsNames.ConfirmChoice: return new Rectangle(saveXLoad, 260, border, confirmHeight);
                case UIWindowsNames.Save: return new Rectangle(saveXLoad, 260, border, 154);
                case UIWindowsNames.Load: return new Rectangle(saveXLoad, 260, border, confirmHeight);
                case UIWindowsNames.ControllerConfig: return new Rectangle(117 + border + 10, undoHeight, 1280 - ((117 + border + 10) * 2) - 3, 490);
            }

            // Unknown IDs get a 10 by 10 rectangle at the origin.
            return new Rectangle(0, 0, 10, 10);
        }

        public static UIWidgetsNames GetWindowTitleBarWidget(UIWindowsNames windowNameId)
        {
            switch (windowNameId)
            {
                // Side and tool windows map to a D-pad direction or a face or menu button shown in
                // their title bar; the dialogs and panels return NoWidget.
                case UIWindowsNames.Tools: return UIWidgetsNames.DPad_Right;
                case UIWindowsNames.ColourPicker: return UIWidgetsNames.DPad_Up;
                case UIWindowsNames.ColourSwatches: return UIWidgetsNames.DPad_Left;
                case UIWindowsNames.Brushes: return UIWidgetsNames.DPad_Down;
                case UIWindowsNames.Undo: return UIWidgetsNames.Button_Back;
                case UIWindowsNames.QuickSwapBrush: return UIWidgetsNames.Button_A;
                case UIWindowsNames.File: return UIWidgetsNames.Button_Start;
                case UIWindowsNames.Help: return UIWidgetsNames.NoWidget;
                case UIWindowsNames.ConfirmChoice: return UIWidgetsNames.NoWidget;
                case UIWindowsNames.Load: return UIWidgetsNames.NoWidget;
                case UIWindowsNames.Save: return UIWidgetsNames.NoWidget;
                case UIWindowsNames.ControllerConfig: return UIWidgetsNames.NoWidget;
            }
            // Unlisted IDs fall back to WhiteSquare rather than NoWidget.
            return UIWidgetsNames.WhiteSquare;
        }

    } // UIHelpers
}
