/*
 * Draws the undo panel and requests an undo on any frame where Back is pressed while the editor
 * window is past its transition and has focus.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIUndoWindow : UIWindow
    {
        public UIUndoWindow() 
            : base(UIWindowsNames.Undo)
        {

        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_UndoWindow(this);            
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            // shouldProcessUserInput is not consulted, so the editor focus check alone decides
            // whether Back undoes.
            bool handleBackClick = UserInput.UI_ButtonPressed_Back();

            if (handleBackClick && UIWindows.Hack_hasEditorWindowPassedTransitionAndHaveFocus())
            {
                EditorState.Action_RequestUndo();                
            }
        }

    } 
} 
