/*
 * Title-screen window that draws the start logo and, while it is allowed to read input, waits for
 * a user to press start. It then moves window focus on and tells the editor state that start was
 * pressed.
 */
using Microsoft.Xna.Framework;
namespace VelsaTix
{
    public class UIStartWindow : UIWindow
    {
        public UIStartWindow()
            : base(UIWindowsNames.StartWindow)
        {            
        }        

        public override void DrawDerived()
        {
            UIRenderer.Draw_StartLogo();
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            // With input processing off, the start check is skipped, so this window only draws.
            if (shouldProcessUserInput)
            {
                if(UserInput.StartScreenWaitOnActiveUser())
                {
                    UIWindows.SetWindowWithFocus_HaveJustPressedStartFromStartWindow();

                    EditorState.UserHasJustPressedStartOnTitleScreen();
                } 
            }                   
        }
    }
}
