/*
 * A modal confirm or acknowledge window whose message and button handling depend on a
 * ConfirmChoiceWindowType. OpenConfirmWindow sets the type, which SetConfirmType maps to an index
 * into messageTexts, then makes the window visible; DrawDerived and UpdateDerived both branch on
 * that same type every frame. NewBlockTypeFound and Warning_NoSpace respond only to B, while the
 * other types treat A as confirm and B as cancel; either way the window hides itself and hands
 * focus to another window.
 */
using System;

namespace VelsaTix
{
    public class UIConfirmChoiceWindow : UIWindow
    {
        /// <summary>
        /// Indexed by iConfirmTypeTextIndex; the indices used are 0 to 6, matching the seven
        /// entries filled in the constructor.
        /// </summary>
        private string[] messageTexts;
        private ConfirmChoiceWindowType confirmType;
        /// <summary>
        /// Kept in step with confirmType only through SetConfirmType; assigning confirmType alone
        /// would leave the old text showing.
        /// </summary>
        private int iConfirmTypeTextIndex;

        public UIConfirmChoiceWindow()
            : base(UIWindowsNames.ConfirmChoice)
        {
            messageTexts = new string[7];
            messageTexts[0] = "Are you sure you want to quit?";
            messageTexts[1] = "Progress has not been saved.\nAre you sure you want to quit?";
            messageTexts[2] = "Could not save, not enough space!";
            messageTexts[3] = "Are you sure you want to\noverwrite this file?";
            messageTexts[4] = "Do you want to save your progress?";
            messageTexts[5] = "Are you sure you want to\nclose this file?";
            messageTexts[6] = "New Block Type Found!\nYou will now be able to build\nscenes with this block.";

            confirmType = ConfirmChoiceWindowType.SureYouWant_Quit;
            iConfirmTypeTextIndex = 0;
        }

        public override void DrawDerived()
        {
            // Position and size are reset on every draw, so changes made elsewhere to winPosition
            // do not persist for this window.
            winPosition.X = 447;
            winPosition.Y = 260;
            winPosition.Width = 350;
            winPosition.Height = 164;

            // The two acknowledge-only types pass false, true for the last two flags and all
            // others pass true, false, matching the single-button handling in UpdateDerived.
            if (confirmType == ConfirmChoiceWindowType.NewBlockTypeFound)
            {
                UIRenderer.Draw_TestWindow(this);
                UIRenderer.DrawWindow_ConfirmText(this, messageTexts[iConfirmTypeTextIndex], " ", false, true);
            }
            else if (confirmType == ConfirmChoiceWindowType.Warning_NoSpace)
            {
                UIRenderer.Draw_TestWindow(this);
                UIRenderer.DrawWindow_ConfirmText(this, messageTexts[iConfirmTypeTextIndex], " ", false, true);
            }
            else
            {
                UIRenderer.Draw_TestWindow(this);
                UIRenderer.DrawWindow_ConfirmText(this, messageTexts[iConfirmTypeTextIndex], " ", true, false);
            }
        }

        /// <summary>
        /// Save and SaveAs share message 4. A type not listed here changes confirmType but keeps
        /// the previous text index.
        /// </summary>
        public void SetConfirmType(ConfirmChoiceWindowType confirm_type)
        {
            confirmType = confirm_type;
            if (confirmType == ConfirmChoiceWindowType.SureYouWant_Quit)
            {
                iConfirmTypeTextIndex = 0;
            }
            else if (confirmType == ConfirmChoiceWindowType.ProgressNotSaved_SureYouWant_Quit)
            {
                iConfirmTypeTextIndex = 1;
            }
            else if (confirmType == ConfirmChoiceWindowType.Warning_NoSpace)
            {
                iConfirmTypeTextIndex = 2;
            }
            else if (confirmType == ConfirmChoiceWindowType.SureYouWant_Overwrite)
            {
                iConfirmTypeTextIndex = 3;
            }
            else if (confirmType == ConfirmChoiceWindowType.DoYouWant_Save)
            {
                iConfirmTypeTextIndex = 4;
            }
            else if (confirmType == ConfirmChoiceWindowType.DoYouWant_SaveAs)
            {
                iConfirmTypeTextIndex = 4;
            }
            else if (confirmType == ConfirmChoiceWindowType.SureYouWant_CloseFile)
            {
                iConfirmTypeTextIndex = 5;
            }
            else if (confirmType == ConfirmChoiceWindowType.NewBlockTypeFound)
            {
                iConfirmTypeTextIndex = 6;
            }
        }

        /// <summary>
        /// Input is ignored until shouldProcessUserInput is set and the window has finished
        /// transitioning in.
        /// </summary>
        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (confirmType == ConfirmChoiceWindowType.NewBlockTypeFound)
            {
                Hack_UpdateForNewBlock(shouldProcessUserInput);
            }
            else if (confirmType == ConfirmChoiceWindowType.Warning_NoSpace)
            {
                Hack_UpdateForNotEnoughSpace(shouldProcessUserInput);
            }
            else
            {
                // normal ConfirmChoiceWindow
                if (shouldProcessUserInput && IsPastTransitionIn())
                {
                    // check button presses of this window
                    if (UserInput.UI_ButtonPressed_ButtonA())
                    {
                        // Only the quit and close types act on A; overwrite, save and save-as just
                        // close the window here, with nothing in this class acting on the choice.
                        if (confirmType == ConfirmChoiceWindowType.SureYouWant_Quit ||
                            confirmType == ConfirmChoiceWindowType.ProgressNotSaved_SureYouWant_Quit)
                        {
                            EditorState.Action_RequestExitProgramAndCleanUp();
                        }
                        else if (confirmType == ConfirmChoiceWindowType.SureYouWant_CloseFile)
                        {
                            EditorState.Action_CloseCurrentScene();
                        }
                        CloseConfirmWindow();
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                    else if (UserInput.UI_ButtonPressed_ButtonB())
                    {
                        CloseConfirmWindow();
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                }
            }
        }

        private void Hack_UpdateForNewBlock(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput && IsPastTransitionIn())
            {
                if (UserInput.UI_ButtonPressed_ButtonB())
                {
                    // Hides the window directly rather than through CloseConfirmWindow, with the
                    // same effect, and hands focus to the Demo window instead of the Editor.
                    isVisible = false;
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                }
            }
        }
        
        private void Hack_UpdateForNotEnoughSpace(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput && IsPastTransitionIn())
            {
                if (UserInput.UI_ButtonPressed_ButtonB())
                {
                    CloseConfirmWindow();
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                }
            }
        }

        internal void OpenConfirmWindow(ConfirmChoiceWindowType confirm_type)
        {
            // The type is set before showing so the first draw and update already use the new
            // message.
            SetConfirmType(confirm_type);
            isVisible = true;
        }

        internal void CloseConfirmWindow()
        {
            isVisible = false;
        }
    }
}
