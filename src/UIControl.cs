/*
 * A single selectable menu entry. Its owning window calls one of the Update*Controls methods each
 * frame, saying whether this is the selected entry. The selected entry sets its window's help text
 * and reports an A press to the editor state with its ID. The hover flag is overwritten on every
 * such call, so only the selected entry shows as hovered.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VelsaTix
{
    public class UIControl
    {

        const int PressEffectDuration = 8;

        public UIControlID controlID;
        public UIControlType controlType;
        public string text;

        /// <summary>
        /// On/off state for toggle-switch controls. It starts false and changes only through
        /// SetToggleState.
        /// </summary>
        public bool toggleSwitchState;

        public bool isCursorHoveringOver;

        int justPressedCountDown;

        public UIControl(string nameText, UIControlType control_type, UIControlID control_ID)
        {
            controlID = control_ID;
            controlType = control_type;
            text = nameText;

            toggleSwitchState = false;

            isCursorHoveringOver = false;
            justPressedCountDown = 0;
        }

        public void Update()
        {

        }


        internal void UpdateToolsControls(bool isSelectedControl)
        {
            // Written before the check, so a control that loses the selection is unhovered in the
            // same frame.
            this.isCursorHoveringOver = isSelectedControl;

            if (isSelectedControl)
            {
                EditorHelpText.SetHelpTextForWindowControls_EditorToolsWindow(this.controlID);

                // The press is reported to the editor state with this control's ID, which decides
                // what the item does. The four update methods differ only in which window's help
                // text and handler they use.
                if (UserInput.UI_ButtonPressed_ButtonA())
                {
                    EditorState.ToolMenuItemPressed(controlID);
                }
            }
        }


        internal void UpdateFileControls(bool isSelectedControl)
        {
            this.isCursorHoveringOver = isSelectedControl;

            if (isSelectedControl)
            {
                EditorHelpText.SetHelpTextForWindowControls_FileWindow(this.controlID);

                if (UserInput.UI_ButtonPressed_ButtonA())
                {
                    EditorState.FileMenuItemPressed(controlID);
                }
            }
        }

        internal void UpdateSaveControls(bool isSelectedControl)
        {
            this.isCursorHoveringOver = isSelectedControl;

            if (isSelectedControl)
            {
                EditorHelpText.SetHelpTextForWindowControls_SaveWindow(this.controlID);

                if (UserInput.UI_ButtonPressed_ButtonA())
                {
                    EditorState.SaveWindowMenuItemPressed(controlID);
                }
            }
        }


        internal void UpdateLoadControls(bool isSelectedControl)
        {
            this.isCursorHoveringOver = isSelectedControl;

            if (isSelectedControl)
            {
                EditorHelpText.SetHelpTextForWindowControls_LoadWindow(this.controlID);

                if (UserInput.UI_ButtonPressed_ButtonA())
                {
                    EditorState.LoadWindowMenuItemPressed(controlID);
                }
            }
        }

        internal void SetToggleState(bool togState)
        {
            this.toggleSwitchState = togState;
        }
    }
}
