/*
 * Declares the editor's state choices, each numbered from zero in declared order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace VelsaTix
{
    public enum LightType       { Ambient, Key, Fill, Rim}
    /// <summary>
    /// None is 0, so Pen to Sphere are 1 to 5, one above their UIControlID values.
    /// </summary>
    public enum EditorStateTool
    {
        None,
        Pen,
        Line,
        Triangle,
        Cube,
        Sphere
    }

    public enum EditorStateCameraMode
    {
        Editor,
        FreeCamera,
        AutoView,
        Fly,
        WalkAndJump,
        Drive,
        Spidey,
        Inactive
    }

    /// <summary>
    /// The names match the brush widgets, but with NotSet at 0, Brush_1M is 1 here and 20 in
    /// UIWidgetsNames, so a cast does not convert between them.
    /// </summary>
    public enum EditorStateBrush
    {
        NotSet,
        Brush_1M,
        Brush_2M,
        Brush_3MCross,
        Brush_3M,
        Brush_4MCross,
        Brush_4M,
        Brush_5MCross,
        Brush_5M
    }

    public enum EditorStateSceneSetting
    {

        SettingEarth,
        SettingAlien,
        SettingSterile
    }

    public enum EditorJoystickSensitivity
    {
        High,
        Medium,
        Low
    }


}
