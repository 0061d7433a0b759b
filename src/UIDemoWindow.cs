/*
 * Demo screen window that draws a pulsing prompt, plus the game HUD text when in interactive game
 * mode. While it has input, each update advances the pulse; Start switches the camera back to
 * editor mode, undoes game actions if required and moves focus, visibility and the tools camera
 * toggle to the editor. Without input, the pulse is reset.
 */
using System;
using Microsoft.Xna.Framework;

namespace VelsaTix
{
    public class UIDemoWindow : UIWindow
    {
        /// <summary>
        /// Pulse phase in radians, advanced while the window takes input.
        /// </summary>
        float textFlash_Counter;
        
        public UIDemoWindow()
            : base(UIWindowsNames.Demo)
        {
            ResetFlash_Counter();
        }
        private void ResetFlash_Counter()
        {
            // The sine of this starting phase is negative, so the pulse starts at brightness 0.
            textFlash_Counter = 4.712f;
        }
        private void CycleTextFlash_Counter()
        {
            const float speed = 0.07f;
            // At 0.07 per update, a full cycle up to 2π takes about 90 updates.
            textFlash_Counter += speed;
            if (textFlash_Counter > MathHelper.TwoPi)
            {
                textFlash_Counter = 0;
            }
        }
        /// <summary>
        /// Clamped sine of the phase. The phase is bright only between 0 and π, about 45 updates,
        /// and stays at 0 for the rest of the cycle.
        /// </summary>
        private float GetFlashBrightness()
        {
            float angle = textFlash_Counter;
            float flashBrightness = (float)Math.Sin(angle);
            if (flashBrightness > 1.0f)
            {
                flashBrightness = 1.0f;
            }
            else if (flashBrightness < 0.0f)
            {
                flashBrightness = 0.0f;
            }
            return flashBrightness;
        }
        public override void DrawDerived()
        {
            UIRenderer.Draw_DemoWindow(GetFlashBrightness());
            if (EditorState.Game_IsInInterativeGameMode())
            {
                UIRenderer.Draw_GameHUD_Text();
            }
        }
        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput)
            {
                if (UserInput.UI_ButtonPressed_Start())
                {
                    // The play camera stops here, so it can't take a pickup put back below in the
                    // frames before the editor window sets its camera.
                    EditorState.Action_SetSceneCameraState(EditorStateCameraMode.Editor);
                    if (EditorState.Game_AreUndosForGameModeRequired())
                    {
                        Canvas.Undo_UndoActions();
                    }
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    UIWindows.SetWindowVisibility_GotoEditorScreen();
                    UIWindows.Win_Tools.SetToggleGroupState_CameraMode(UIControlID.EditorCam);
                }
                CycleTextFlash_Counter();
            }
            else
            {
                // Resetting while input is elsewhere makes the pulse restart dark when the window
                // regains input.
                ResetFlash_Counter();
            }
        }
    }
}
