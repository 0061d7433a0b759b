/*
 * Editor window with nothing of its own to draw. While it has input and its entry transition is
 * over, each update sets the camera to editor mode, passes focus on according to user input and
 * shows the controller help text.
 */
using Microsoft.Xna.Framework;

namespace VelsaTix
{
    public class UIEditorWindow : UIWindow
    {
        public UIEditorWindow()
            : base(UIWindowsNames.Editor)
        {
        }
        public override void DrawDerived()
        {
        }
        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput && IsPastTransitionIn())
            {
                EditorState.Action_SetSceneCameraState(EditorStateCameraMode.Editor);
                Helper_SetFocusDependingOnUserInput(UIWindowsNames.Editor);

                EditorHelpText.SetHelpText_ControllerInfo();
            }
        }
    }
}
