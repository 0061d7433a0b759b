
/*
 * Offers seven toggles, one to start a new terrain, one to start a new city and five to load
 * numbered files. Controls are updated only while input is allowed and the opening transition has
 * finished. Button B hands focus back to the editor window and hides this one.
 */
namespace VelsaTix
{
    public class UILoadWindow : UIWindow
    {
        public UILoadWindow()
            : base(UIWindowsNames.Load)
        {

        }

        public override void InitialiseDerived()
        {

            // The GetControl_ methods below read winControls at fixed positions 0 to 4, so if
            // AddControls keeps this order, reordering or inserting entries here changes what each
            // getter returns.
            UIControl[] Load_Controls = 
            {
			    new UIControl("New Terrain", UIControlType.ToggleSwitch, UIControlID.Load_NewTerrain),
			    new UIControl("New City", UIControlType.ToggleSwitch, UIControlID.Load_NewCity),
                new UIControl("Load File 1", UIControlType.ToggleSwitch, UIControlID.Load_File1),
			    new UIControl("Load File 2", UIControlType.ToggleSwitch, UIControlID.Load_File2),
			    new UIControl("Load File 3", UIControlType.ToggleSwitch, UIControlID.Load_File3),
			    new UIControl("Load File 4", UIControlType.ToggleSwitch, UIControlID.Load_File4),
			    new UIControl("Load File 5", UIControlType.ToggleSwitch, UIControlID.Load_File5)
		    };
            AddControls(Load_Controls);
        }


        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);
        }

        /// <summary>
        /// Nothing is updated unless the caller allows input and the window is past its transition
        /// in, so controls cannot be triggered while the window is still opening.
        /// </summary>
        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput)
            {
                if (IsPastTransitionIn())
                {
                    UpdateControls(UIWindowsNames.Load);

                    if (UserInput.UI_ButtonPressed_ButtonB())
                    {
                        // Focus is moved to the editor before the window is hidden.
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                        CloseLoadWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Clears only visibility; the controls' state is left as it was.
        /// </summary>
        internal void CloseLoadWindow()
        {
            isVisible = false;
        }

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
