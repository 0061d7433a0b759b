/*
 * The file menu window. It fills its control list with five entries in a fixed order. Once it is
 * past its first focused frame, the shared control update moves the selection and dispatches A
 * presses to the file handlers, while B returns focus to the editor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIFileWindow : UIWindow
    {
        public UIFileWindow()
            : base(UIWindowsNames.File)
        {
        }

        /// <summary>
        /// The order of these controls sets the indices that the GetControl_ accessors rely on,
        /// from Save at 0 to Exit at 4.
        /// </summary>
        public override void InitialiseDerived()
        {

            // Add controls to List
            AddControls(new UIControl("Save", UIControlType.ToggleSwitch, UIControlID.FileSave),
                        new UIControl("SaveAs", UIControlType.ToggleSwitch, UIControlID.FileSaveAs),
                        new UIControl("Load", UIControlType.ToggleSwitch, UIControlID.FileLoad),
                        new UIControl("Close", UIControlType.ToggleSwitch, UIControlID.FileClose),
                        new UIControl("Exit", UIControlType.ToggleSwitch, UIControlID.FileExit));

        }

        public override void DrawDerived()
        {
           UIRenderer.Draw_TestWindow(this);
        }



        //*********************************************
        public override void UpdateDerived(bool shouldProcessUserInput)
        //*********************************************
        {
            if (shouldProcessUserInput)
            {
                if (IsPastTransitionIn())
                {
                    // Passing File routes the selected control through UpdateFileControls.
                    UpdateControls(UIWindowsNames.File);
                
                    if(UserInput.UI_ButtonPressed_ButtonB())
                    {
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                }
            }
        }

        /// <summary>
        /// Indexes straight into winControls, so InitialiseDerived must have run first; otherwise
        /// the array is null.
        /// </summary>
        public UIControl GetControl_Save()
        {
            return winControls[0];
        }
        public UIControl GetControl_SaveAs()
        {
            return winControls[1];
        }
        public UIControl GetControl_Load()
        {
            return winControls[2];
        }
        public UIControl GetControl_Close()
        {
            return winControls[3];
        }
        public UIControl GetControl_Exit()
        {
            return winControls[4];
        }
    }
}
