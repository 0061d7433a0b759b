/*
 * A quick-swap brush window that draws the swap colours. On an A press, while the editor window
 * holds focus and has passed its transition, it advances the editor to the next swap brush.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VelsaTix
{
    public class UISwapBrushWindow : UIWindow
    {
        public UISwapBrushWindow()
            : base(UIWindowsNames.QuickSwapBrush)
        {
        }

        internal void ResetForNewScene()
        {
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);
            UIRenderer.DrawColourSwapColours(this);
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            // The check does not use shouldProcessUserInput; it depends on the editor window's
            // focus instead of this window's.
            if (UserInput.UI_ButtonPressed_ButtonA())
            {
                if (UIWindows.Hack_hasEditorWindowPassedTransitionAndHaveFocus())
                {
                    EditorState.Action_SetActiveSwapBrush_Next();
                }
            }
        }
    }
}
