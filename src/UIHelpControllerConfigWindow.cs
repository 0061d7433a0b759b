/*
 * Shows a paged controller configuration screen with pages 0 to 6, which the left and right
 * buttons cycle through with wrap-around. Only page 0 accepts changes: X steps the joystick
 * sensitivity and Y toggles the joystick Y-axis setting, and each marks the settings as changed. A
 * or B hides the window and returns focus to the editor, and saves user and game settings if
 * anything changed since focus was gained.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIHelpControllerConfigWindow : UIWindow
    {
        private int currentPageNumber;
        /// <summary>
        /// Set by either toggle on page 0 and cleared when the window newly gains focus, so a visit
        /// that changes nothing does not save.
        /// </summary>
        private bool shouldSaveState;

        public UIHelpControllerConfigWindow()
            : base(UIWindowsNames.ControllerConfig)
        {

        }

        public override void InitialiseDerived()
        {
            currentPageNumber = 0;
            shouldSaveState = false;
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_ControllerConfigWindow(this, currentPageNumber);
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {

            if (IsFirstFramesSinceAcquiringFocus())
            {
                if (shouldProcessUserInput)
                {
                    shouldSaveState = false;
                }
            }

            if (shouldProcessUserInput && IsPastTransitionIn())
            {
                if ((UserInput.UI_ButtonPressed_ButtonA() ||
                     UserInput.UI_ButtonPressed_ButtonB()))
                {
                    CloseControllerConfigWindow();

                    // Dump back to editor...
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    
                    // The save runs after focus has moved to the editor and stores whatever values
                    // the toggles left in EditorState.
                    if (shouldSaveState)
                    {
                        EditorState.LoadAndSave_SaveUserAndGameSettings();
                    }
                }
                else
                {
                    if (UserInput.UI_ButtonPressed_MoveLeft())
                    {
                        currentPageNumber -= 1;
                        ValidatePageNumbern();
                    }
                    else if (UserInput.UI_ButtonPressed_MoveRight())
                    {
                        currentPageNumber += 1;
                        ValidatePageNumbern();
                    }
                    else if (currentPageNumber == 0)
                    {
                        if (UserInput.UI_ButtonPressed_ButtonX())
                        {
                            EditorState.Action_SetJoystickSensitivity_ToggleNext();
                            shouldSaveState = true;
                        }
                        else if (UserInput.UI_ButtonPressed_ButtonY())
                        {
                            EditorState.Action_SetJoystickYAxisState_Toggle();
                            shouldSaveState = true;
                        }

                    }


                }
            }
        }

        private void ValidatePageNumbern()
        {
            if (currentPageNumber < 0)
            {
                // Wraps both ways: left from page 0 goes to page 6, and right from page 6 goes
                // back to page 0.
                currentPageNumber = 6;
            }else
            if (currentPageNumber > 6)
            {
                currentPageNumber = 0;
            }
        }


        internal void OpenControllerConfigWindow()
        {
            this.isVisible = true;
        }

        internal void CloseControllerConfigWindow()
        {
            this.isVisible = false;
        }
    } 
} 
