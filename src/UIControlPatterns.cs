/*
 * Names the UI's widget images, windows, colour scheme entries, confirmation window kinds and
 * active file slots; every member takes its implicit value from its position, starting at zero.
 */
namespace VelsaTix
{
    /// <summary>
    /// Brush_1M to Brush_5M are 20 to 27; DPad_LeftAndRight follows them at 28, and NoWidget, last,
    /// is 29.
    /// </summary>
    public enum UIWidgetsNames
    {
        CornerEdge,
        CornerFilled,
        HorizontalEdge,
        VerticalEdge,
        HorizontalEdgeFilled,
        VerticalEdgeFilled,
        WhiteSquare,
        DPad_Left,
        DPad_Right,
        DPad_Up,
        DPad_Down,
        Button_A,
        Button_B,
        Button_X,
        Button_Y,
        Button_Start,
        Button_Back,
        ColorPickerCircle,
        ColorPickerArrow,
        ColorSwatchOutline,
        Brush_1M,
        Brush_2M,
        Brush_3MCross,
        Brush_3M,
        Brush_4MCross,
        Brush_4M,
        Brush_5MCross,
        Brush_5M,
        DPad_LeftAndRight,
        NoWidget
    }

    public enum UIWindowsNames
    {
        StartWindow,
        Editor,
        Brushes,
        ColourPicker,
        ColourSwatches,
        QuickSwapBrush,
        Undo,
        Help,
        Tools,
        File,
        Save,
        Load,
        ConfirmChoice,
        Demo,
        ControllerConfig
    }

    public enum ColorSchemeNames
    {
        EditorBackground,
        EditorGridMinor,
        EditorGridMajor,
        UIToolbar,
        UIToolbarEdge,
        UIToolbarSelected,
        UIToolbarPressed,
        UIButton,
        UIButtonSelected,
        UIButtonPressed,
        UITextLight,
        UITextDark,
        LogoOrange,
        LightPurple,
        LightBlue,
        LightGrey,
        LightOrange
    }

    /// <summary>
    /// Each member picks one kind of confirmation window; SureYouWant_Quit, at zero, is the
    /// default.
    /// </summary>
    public enum ConfirmChoiceWindowType
    {
        SureYouWant_Quit,
        ProgressNotSaved_SureYouWant_Quit,
        Warning_NoSpace,
        SureYouWant_Overwrite,
        DoYouWant_Save,
        DoYouWant_SaveAs,
        SureYouWant_CloseFile,
        NewBlockTypeFound
    }

    /// <summary>
    /// NoFileSpecified is 0, so File1 to File5 equal their slot numbers 1 to 5.
    /// </summary>
    public enum EditorActiveFile
    {
        NoFileSpecified,
        File1,
        File2,
        File3,
        File4,
        File5
    }
}
