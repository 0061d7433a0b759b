/*
 * Names UI control kinds and control identities, numbered from zero in declared order.
 */
namespace VelsaTix
{
    public enum UIControlType
    {
        ToggleSwitch,
        Button,
        Brush
    }

    //order of this list is also the default draw order in the toolbar
    public enum UIControlID
    {
        Pen,
        Line,
        Triangle,
        Cube,
        Sphere,
        FreeCamera,
        AutoView,
        Fly,
        WalkAndJump,
        Drive,
        Spidey,
        SettingEarth,
        SettingAlien,
        SettingSterile,
        FileSave,
        FileSaveAs,
        FileLoad,
        FileClose,
        FileExit,
        Load_NewCity,
        Load_NewTerrain,
        /// <summary>
        /// Load_File1 to Load_File5 are 21 to 25 and SaveAs_File1 to SaveAs_File5 are 26 to 30, so
        /// subtracting a run's first member and adding one gives the EditorActiveFile value, e.g.
        /// Load_File3 is 23 - 21 + 1 = 3, File3.
        /// </summary>
        Load_File1,
        Load_File2,
        Load_File3,
        Load_File4,
        Load_File5,
        SaveAs_File1,
        SaveAs_File2,
        SaveAs_File3,
        SaveAs_File4,
        SaveAs_File5,
        EditorCam
    }
}
