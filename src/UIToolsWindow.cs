/*
 * Builds a tools window of fourteen toggle switches covering drawing tools, camera modes and scene
 * settings. Each toggle's position in the control array is fixed, and a getter per control reads
 * it back by that index. Three group setters make each set of toggles behave like radio buttons:
 * the matching toggle is switched on and the rest of its group off. While the window is allowed to
 * read input, it passes that input to its controls each update, and pressing B returns focus to
 * the Editor window.
 */
using Microsoft.Xna.Framework;
namespace VelsaTix
{
    public class UIToolsWindow : UIWindow
    {
        public UIToolsWindow()
            : base(UIWindowsNames.Tools)
        {
        }

        public override void InitialiseDerived()
        {
            // The array index of each control is the index its getter below reads from
            // winControls, so reordering or inserting entries here means changing those getters
            // too.
            UIControl[] controls = new UIControl[14];
            controls[0] = new UIControl("Pen", UIControlType.ToggleSwitch, UIControlID.Pen);
            controls[1] = new UIControl("Line", UIControlType.ToggleSwitch, UIControlID.Line);
            controls[2] = new UIControl("Triangle", UIControlType.ToggleSwitch, UIControlID.Triangle);
            controls[3] = new UIControl("Cube", UIControlType.ToggleSwitch, UIControlID.Cube);
            controls[4] = new UIControl("Sphere", UIControlType.ToggleSwitch, UIControlID.Sphere);
            controls[5] = new UIControl("Free Cam", UIControlType.ToggleSwitch, UIControlID.FreeCamera);
            controls[6] = new UIControl("Auto Cam", UIControlType.ToggleSwitch, UIControlID.AutoView);
            controls[7] = new UIControl("Fly Cam", UIControlType.ToggleSwitch, UIControlID.Fly);
            controls[8] = new UIControl("Walk Cam", UIControlType.ToggleSwitch, UIControlID.WalkAndJump);
            controls[9] = new UIControl("Drive Cam", UIControlType.ToggleSwitch, UIControlID.Drive);
            controls[10] = new UIControl("Spider Cam", UIControlType.ToggleSwitch, UIControlID.Spidey);
            controls[11] = new UIControl("Setting Earth", UIControlType.ToggleSwitch, UIControlID.SettingEarth);
            controls[12] = new UIControl("Setting Alien", UIControlType.ToggleSwitch, UIControlID.SettingAlien);
            controls[13] = new UIControl("Setting Editor", UIControlType.ToggleSwitch, UIControlID.SettingSterile);
            AddControls(controls);
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput)
            {
                // The controls handle this update's input before the B check, so a control can
                // react on the same update in which focus moves back to the Editor window.
                UpdateControls(UIWindowsNames.Tools);
                if (UserInput.UI_ButtonPressed_ButtonB())
                {
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                }
            }
        }

        /// <summary>
        /// For a drawing-tool ID, the matching toggle is set on and the other four off; any other
        /// ID leaves all five unchanged. For example, Line turns Line on and Pen, Triangle, Cube
        /// and Sphere off.
        /// </summary>
        public void SetToggleGroupState_Tools(UIControlID activeTool)
        {
            switch (activeTool)
            {
                case UIControlID.Pen:
                case UIControlID.Line:
                case UIControlID.Triangle:
                case UIControlID.Cube:
                case UIControlID.Sphere:
                    GetControl_Pen().SetToggleState(activeTool == UIControlID.Pen);
                    GetControl_Line().SetToggleState(activeTool == UIControlID.Line);
                    GetControl_Triangle().SetToggleState(activeTool == UIControlID.Triangle);
                    GetControl_Cube().SetToggleState(activeTool == UIControlID.Cube);
                    GetControl_Sphere().SetToggleState(activeTool == UIControlID.Sphere);
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern for the six camera toggles. EditorCam is accepted but has no
        /// toggle of its own, so passing it turns all six camera toggles off.
        /// </summary>
        public void SetToggleGroupState_CameraMode(UIControlID activeCameraMode)
        {
            switch (activeCameraMode)
            {
                case UIControlID.AutoView:
                case UIControlID.Drive:
                case UIControlID.Fly:
                case UIControlID.FreeCamera:
                case UIControlID.Spidey:
                case UIControlID.WalkAndJump:
                case UIControlID.EditorCam:
                    {
                        GetControl_AutoView().SetToggleState(activeCameraMode == UIControlID.AutoView);
                        GetControl_Drive().SetToggleState(activeCameraMode == UIControlID.Drive);
                        GetControl_Fly().SetToggleState(activeCameraMode == UIControlID.Fly);
                        GetControl_FreeCamera().SetToggleState(activeCameraMode == UIControlID.FreeCamera);
                        GetControl_Spidey().SetToggleState(activeCameraMode == UIControlID.Spidey);
                        GetControl_WalkAndJump().SetToggleState(activeCameraMode == UIControlID.WalkAndJump);
                        break;
                    }
            }
        }

        /// <summary>
        /// Follows the same pattern over the three scene settings. SettingSterile drives the
        /// control labelled "Setting Editor" at index 13.
        /// </summary>
        public void SetToggleGroupState_SceneSetting(UIControlID activeSceneSetting)
        {
            switch (activeSceneSetting)
            {
                case UIControlID.SettingAlien:
                case UIControlID.SettingEarth:
                case UIControlID.SettingSterile:
                    GetControl_SettingAlien().SetToggleState(activeSceneSetting == UIControlID.SettingAlien);
                    GetControl_SettingEarth().SetToggleState(activeSceneSetting == UIControlID.SettingEarth);
                    GetControl_SettingSterile().SetToggleState(activeSceneSetting == UIControlID.SettingSterile);
                    break;
            }
        }

        /// <summary>
        /// Each getter returns the control at the fixed index used in InitialiseDerived, with no
        /// length or null check on winControls.
        /// </summary>
        public UIControl GetControl_Pen()
        {
            return winControls[0];
        }

        public UIControl GetControl_Line()
        {
            return winControls[1];
        }

        public UIControl GetControl_Triangle()
        {
            return winControls[2];
        }

        public UIControl GetControl_Cube()
        {
            return winControls[3];
        }

        public UIControl GetControl_Sphere()
        {
            return winControls[4];
        }
        public UIControl GetControl_FreeCamera()
        {
            return winControls[5];
        }
        public UIControl GetControl_AutoView()
        {
            return winControls[6];
        }
        public UIControl GetControl_Fly()
        {
            return winControls[7];
        }
        public UIControl GetControl_WalkAndJump()
        {
            return winControls[8];
        }
        public UIControl GetControl_Drive()
        {
            return winControls[9];
        }
        public UIControl GetControl_Spidey()
        {
            return winControls[10];
        }
        public UIControl GetControl_SettingEarth()
        {
            return winControls[11];
        }
        public UIControl GetControl_SettingAlien()
        {
            return winControls[12];
        }
        public UIControl GetControl_SettingSterile()
        {
            return winControls[13];
        }
    }
}
