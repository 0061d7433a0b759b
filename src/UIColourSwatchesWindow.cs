/*
 * Lets the user move a cursor over an 8 by 8 grid of colour swatches and pick one into the editor.
 * On each input frame the cell under the cursor is sent to EditorState as a preview before the
 * buttons are read. A commits an unlocked cell and returns focus to the editor, and B returns
 * without a change. Y opens the colour picker preloaded with the colour of a non-patterned cell.
 * Drawing shows both this cursor and the editor's active swatch, whose flat index is first turned
 * into a grid cell.
 */
using System;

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
    // Drives: Show the full, LOCAL, swatch pallet, and allow the user to pick from this list (cursor based), and to select a block
    //         into the editor.
    public class UIColourSwatchesWindow : UIWindow
    {
        /// <summary>
        /// Column and row of the cursor, kept in 0..7 by ValidateCursorPosition.
        /// </summary>
        private int swatchCursorIX;
        private int swatchCursorIY;

        public UIColourSwatchesWindow() : base(UIWindowsNames.ColourSwatches)
        {

        }

        public override void InitialiseDerived()
        {
            swatchCursorIX = 0;
            swatchCursorIY = 0;
            ResetForNewScene();
        }

        public void ResetForNewScene()
        {
            // InitialiseDerived zeroes the cursor first, but this call then leaves it at column 6,
            // row 0.
            swatchCursorIX = 6;
            swatchCursorIY = 0;
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);

            int gridPix_X_Or_Y = 8;
            int gridMax = 3;
            int gridSize = ClientAreaWidth;               /// Square really.
            int offset = 2;

            Point _swatchCursorVec2 = new Point(swatchCursorIX, swatchCursorIY);

            // activeColourSwatch is a flat index; turning it into a column and row lets both
            // markers be drawn on the same grid.
            Point _editorSwatchCurVec2 = ConvertCursorPosition(EditorState.activeColourSwatch);

            UIRenderer.ColourSwatches_DrawSwatches(ClientAreaTopLeft.X, ClientAreaTopLeft.Y + offset, gridSize, gridSize, gridPix_X_Or_Y, gridPix_X_Or_Y, gridMax, true, _editorSwatchCurVec2, hasFocus, _swatchCursorVec2);
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            // The preview is sent before any movement is read, so a move made this frame is
            // previewed on the next frame.
            if(shouldProcessUserInput)
                   EditorState.Action_SetColourSwatchPreview(swatchCursorIX, swatchCursorIY);

            if (shouldProcessUserInput)
            {
                if (IsPastTransitionIn())
                {
                    // Handle user input
                    bool modifyValue = false;

                    // Only one action is taken per frame, since the else-if chain gives A, then B,
                    // Y and the four moves, priority in that order.
                    if (UserInput.UI_ButtonPressed_ButtonA())
                    {
                        if (EditorState.IsBlockTypeUnlocked(swatchCursorIX, swatchCursorIY))
                        {
                            EditorState.Action_SetColourSwatch(swatchCursorIX, swatchCursorIY);

                            UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                        }
                        else
                            EditorHelpText.SetHelpText_AddQuickMessage_BlockLocked();
                    }
                    else if (UserInput.UI_ButtonPressed_ButtonB())
                    {
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                    else if (UserInput.UI_ButtonPressed_ButtonY())
                    {
                        // For patterned cells the press does nothing and focus stays on this
                        // window.
                        if (EditorState.IsBlockTypeAPatternedType(swatchCursorIX, swatchCursorIY) == false)
                        {
                            Microsoft.Xna.Framework.Color colourto = EditorState.GetColourSwatchColour(swatchCursorIX, swatchCursorIY);

                            UIWindows.SetColourPickerWindowsCurrentColour(colourto);
                            UIWindows.SetWindowWithFocus(UIWindowsNames.ColourPicker);
                        }                        
                    }
                    else if (UserInput.UI_ButtonPressed_MoveDown())
                    {
                        swatchCursorIY += 1;
                        modifyValue = true;
                    }
                    else if (UserInput.UI_ButtonPressed_MoveUp())
                    {
                        swatchCursorIY -= 1;
                        modifyValue = true;
                    }
                    else if (UserInput.UI_ButtonPressed_MoveLeft())
                    {
                        swatchCursorIX -= 1;
                        modifyValue = true;
                    }
                    else if (UserInput.UI_ButtonPressed_MoveRight())
                    {
                        swatchCursorIX += 1;
                        modifyValue = true;
                    }

                    //-----------------------
                    if (modifyValue)
                    {
                        // Runs only after a move, so ValidateCursorPosition's wrap is what keeps
                        // the cursor on the grid.
                        ValidateCursorPosition();
                    }
                }
            }
        }


        private void ValidateCursorPosition()
        {
            // Wraps rather than clamps: left from column 0 lands on column 7, and down from row 7
            // lands on row 0.
            if (swatchCursorIX < 0) swatchCursorIX = 7;
            else if (swatchCursorIX >= 8) swatchCursorIX = 0;

            if (swatchCursorIY < 0) swatchCursorIY = 7;
            else if (swatchCursorIY >= 8) swatchCursorIY = 0;
        }

        private Point ConvertCursorPosition(int i)
        {
            // Row-major with 8 columns: index 19 gives column 3, row 2, and index 70 gives row 8,
            // which the clamp pulls back to 7.
            int ix = i % 8;
            int iy = i / 8;

            ix = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ix, 0, 7);
            iy = EddsXNAPatternsV2.GeneralMathsHelpers.Range(iy, 0, 7);

            return new Point(ix, iy);
        }

    } 

} 
