/*
 * Runs the brush picker window, which arranges brushes as two rows of four indices (0-3 on top,
 * 4-7 below) with a separate snapping part reached by moving up from the top row. When the window
 * gains focus, it copies the editor's current brush into a selection index. Cursor moves wrap
 * within a row and jump between rows, and every moved index is passed through the editor's
 * validator. A commits the selection or toggles snapping, and A or B then hands focus back to the
 * editor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIBrushesWindow : UIWindow
    {
        /// <summary>
        /// The index last committed with A, kept apart from the cursor selection.
        /// </summary>
        int iBrushActive;
        /// <summary>
        /// Cursor position on the grid. It reaches the editor only when A is pressed on the grid.
        /// </summary>
        public int iSelectedCancelableBrushActive;

        /// <summary>
        /// True while the cursor is on the brush grid, and false while it is on the snapping part.
        /// </summary>
        public bool isOnBrushSelectionPart;


        public UIBrushesWindow()
            : base(UIWindowsNames.Brushes)
        {
        }

        public override void InitialiseDerived()
        {
            iBrushActive = 0;
            iSelectedCancelableBrushActive = 0;

            isOnBrushSelectionPart = false;
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);
            UIRenderer.DrawBrushes(this);
        }


        //*********************************************
        public override void UpdateDerived(bool shouldProcessUserInput)
        //*********************************************
        {
            if (shouldProcessUserInput)
            {
                // On the first focused frame, the selection is reset to the editor's current brush
                // and the cursor is put back on the grid, so browsing from an earlier visit does
                // not carry over.
                if (this.IsFirstFramesSinceAcquiringFocus())
                {
                    iBrushActive = EditorState.BrushHelper_BrushToIndex(EditorState.GetActiveSwapBrush_BrushSize());
                    iSelectedCancelableBrushActive = iBrushActive;

                    isOnBrushSelectionPart = true;
                }
            }


            if (shouldProcessUserInput)
            {
                // Input is ignored until the focus counter passes 1, so nothing is processed on
                // the frame the selection is reset.
                if (IsPastTransitionIn())
                {
                    ProcessUserInput();

                    // This runs after ProcessUserInput in the same frame, so one A press both
                    // commits the brush (or toggles snapping) and returns focus to the editor.
                    if (UserInput.UI_ButtonPressed_ButtonA() || UserInput.UI_ButtonPressed_ButtonB())
                    {
                        // Clicking the 'A' (or 'B') button will enter the Editor window with the new settings.
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                }
            }

        }

        //*********************************************
        private void ProcessUserInput()
        //*********************************************
        {
            if (isOnBrushSelectionPart)
            {
                EditorHelpText.SetHelpText_Brushes_General();

                if (UserInput.UI_ButtonPressed_MoveUp())
                {
                    // Moving up from the top row leaves the grid for the snapping part instead of
                    // changing the selection.
                    if (isBrushInTopHalfOfControl())
                    {
                        isOnBrushSelectionPart = false;
                    }
                    else
                    {
                        SelecBrush_MovedUp();
                    }
                }
                else if (UserInput.UI_ButtonPressed_MoveDown())
                {
                    SelecBrush_MovedDown();
                }
                else if (UserInput.UI_ButtonPressed_MoveLeft())
                {
                    SelecBrush_MovedLeft();
                }
                else if (UserInput.UI_ButtonPressed_MoveRight())
                {
                    SelecBrush_MovedRight();
                }
            }
            else
            {
                EditorHelpText.SetHelpText_Brushes_Snap();

                // Only down leads back from the snapping part; other directions do nothing there.
                if (UserInput.UI_ButtonPressed_MoveDown())
                {
                    isOnBrushSelectionPart = true;
                }
            }


            if (UserInput.UI_ButtonPressed_ButtonA())
            {

                if (isOnBrushSelectionPart)
                {
                    SelectBrush_SetSelectedCancelableBrushActive_to_ActiveBrush();
                }
                else
                {
                    // On the snapping part, each A press flips the editor's snapping state.
                    EditorState.Action_SetActiveBrushSnappingState_Toggle();
                }
            }
            else if (UserInput.UI_ButtonPressed_ButtonB())
            {
            }
        }


        //*********************************************
        bool isBrushInTopHalfOfControl(EditorStateBrush brush)
        //*********************************************
        {
            // Maps a brush to its row: the brushes up to Brush_3M are in the top half, and the
            // rest, along with any unlisted value, count as bottom.
            switch (brush)
            {
                case EditorStateBrush.Brush_1M:
                    return true;
                case EditorStateBrush.Brush_2M:
                    return true;
                case EditorStateBrush.Brush_3MCross:
                    return true;
                case EditorStateBrush.Brush_3M:
                    return true;
                case EditorStateBrush.Brush_4MCross:
                    return false;
                case EditorStateBrush.Brush_4M:
                    return false;
                case EditorStateBrush.Brush_5MCross:
                    return false;
                case EditorStateBrush.Brush_5M:
                    return false;
                default:
                    return false;
            }
        }

        //*********************************************
        bool isBrushInTopHalfOfControl()
        //*********************************************
        {
            // The top row is indices 0-3, so 3 is top and 4 is bottom.
            return (iSelectedCancelableBrushActive < 4);
        }



        //*********************************************
        void SelecBrush_MovedUp()
        //*********************************************
        {
            // Up subtracts a row of four, so 6 becomes 2; on the top row the index stays put.
            if (iSelectedCancelableBrushActive >= 4)
            {
                iSelectedCancelableBrushActive -= 4;
            }
            SelecBrush_ValidateSelectedCancelableBrushActive();
        }

        //*********************************************
        void SelecBrush_MovedDown()
        //*********************************************
        {
            // Down adds a row of four, so 1 becomes 5; on the bottom row the index stays put.
            if (iSelectedCancelableBrushActive < 4)
            {
                iSelectedCancelableBrushActive += 4;
            }
            SelecBrush_ValidateSelectedCancelableBrushActive();
        }

        //*********************************************
        void SelecBrush_MovedLeft()
        //*********************************************
        {
            // Left wraps within the row: 0 goes to 3 and 4 goes to 7, rather than crossing to the
            // other row.
            if (iSelectedCancelableBrushActive == 0)
            {
                iSelectedCancelableBrushActive = 3;
            }
            else if (iSelectedCancelableBrushActive == 4)
            {
                iSelectedCancelableBrushActive = 7;
            }
            else
            {
                iSelectedCancelableBrushActive--;
            }
            SelecBrush_ValidateSelectedCancelableBrushActive();
        }


        //*********************************************
        void SelecBrush_MovedRight()
        //*********************************************
        {
            // Right wraps the same way: 3 goes to 0 and 7 goes to 4.
            if (iSelectedCancelableBrushActive == 3)
            {
                iSelectedCancelableBrushActive = 0;
            }
            else if (iSelectedCancelableBrushActive == 7)
            {
                iSelectedCancelableBrushActive = 4;
            }
            else
            {
                iSelectedCancelableBrushActive++;
            }
            SelecBrush_ValidateSelectedCancelableBrushActive();
        }





        //*********************************************
        void SelecBrush_ValidateSelectedCancelableBrushActive()
        //*********************************************
        {
            // The editor decides which indices are valid, and whatever it returns replaces the
            // selection.
            iSelectedCancelableBrushActive = EditorState.BrushHelper_ValidateBrushIndex(iSelectedCancelableBrushActive);
        }


        //*********************************************
        void SelectBrush_SetSelectedCancelableBrushActive_to_ActiveBrush()
        //*********************************************
        {
            // just overwrites the active one with the selected one.

            // ... keeping the 2 states as a separate int's  in case want to allow the user to cancel
            // their selection...
            iBrushActive = iSelectedCancelableBrushActive;
            // Only this call changes the editor's brush; moving the cursor alone leaves the
            // editor's brush unchanged.
            EditorState.Action_SetActiveBrushState((int)iSelectedCancelableBrushActive);
        }


    }
}
