/*
 * Draws the help panel through the renderer; it takes no input, since its update does nothing.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIHelpWindow : UIWindow
    {
        public UIHelpWindow()
            : base(UIWindowsNames.Help)
        {

        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_HelpWindow(this);           
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
        }

    } 
} 
