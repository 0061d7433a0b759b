
/*
 * Shows five toggles for saving to numbered file slots. It uses the same input handling as the
 * load window: controls update only after the opening transition, and button B returns focus to
 * the editor and hides the window.
 */
namespace VelsaTix
{
    public class UISaveWindow : UIWindow
    {

        public UISaveWindow()
            : base(UIWindowsNames.Save)
        {

        }

        public override void InitialiseDerived()
        {

            UIControl[] Save_Controls = 
            {
			    new UIControl("Save As File 1", UIControlType.ToggleSwitch, UIControlID.SaveAs_File1),
			    new UIControl("Save As File 2", UIControlType.ToggleSwitch, UIControlID.SaveAs_File2),
			    new UIControl("Save As File 3", UIControlType.ToggleSwitch, UIControlID.SaveAs_File3),
			    new UIControl("Save As File 4", UIControlType.ToggleSwitch, UIControlID.SaveAs_File4),
			    new UIControl("Save As File 5", UIControlType.ToggleSwitch, UIControlID.SaveAs_File5)
		    };
            // The five save slots match the five load slots offered by the load window.
            AddControls(Save_Controls);
        }


        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);
        }

        /// <summary>
        /// Ignores all input until the caller allows it and the transition in has finished.
        /// </summary>
        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput)
            {
                if (IsPastTransitionIn())
                {
                    UpdateControls(UIWindowsNames.Save);

                    if (UserInput.UI_ButtonPressed_ButtonB())
                    {
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                        CloseSaveWindow();
                    }
                }
            }
        }

        internal void CloseSaveWindow()
        {
            // Only hides the window; focus has already been moved by the caller in UpdateDerived.
            isVisible = false;
        }

    }
}
