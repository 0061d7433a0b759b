/*
 * Static registry of up to 20 windows, each stored at the slot given by its name's enum value. The
 * static constructor creates every window once. Initialize must then be called to initialise the
 * windows, focus and show the start screen and editor, reset editor state and generate terrain.
 * Update and Draw visit slots in index order and skip empty ones. Focus belongs to one name at a
 * time, and SetWindowWithFocus tells each window whether it has it. Typed shortcuts cast with as,
 * so they give null if the slot holds another type.
 */
using Microsoft.Xna.Framework;
using EddsXNAPatternsV2;

namespace VelsaTix
{
    public static class UIWindows
    {
        /// <summary>
        /// Writing this field directly skips telling the windows. SetWindowWithFocus sets it and
        /// each window's focus state together.
        /// </summary>
        public static UIWindowsNames FocusWindow;

        // windows
        public static UIWindow[] uiWindows = new UIWindow[20];
        // shortcuts
        static public bool OnEditorWindow { get { return FocusWindow == UIWindowsNames.Editor; } }
        static public UIWindow Win_StartWindow { get { return GetWindow(UIWindowsNames.StartWindow); } }
        static public UIWindow Win_Editor { get { return GetWindow(UIWindowsNames.Editor); } }
        static public UIWindow Win_Brushes { get { return GetWindow(UIWindowsNames.Brushes); } }
        static public UIWindow Win_ColourPicker { get { return GetWindow(UIWindowsNames.ColourPicker); } }
        static public UIWindow Win_ColourSwatches { get { return GetWindow(UIWindowsNames.ColourSwatches); } }
        static public UIWindow Win_QuickSwapBrush { get { return GetWindow(UIWindowsNames.QuickSwapBrush); } }
        static public UIWindow Win_Undo { get { return GetWindow(UIWindowsNames.Undo); } }
        static public UIWindow Win_Help { get { return GetWindow(UIWindowsNames.Help); } }
        /// <summary>
        /// as gives null rather than throwing when the slot's window isn't the expected type.
        /// </summary>
        static public UIToolsWindow Win_Tools { get { return GetWindow(UIWindowsNames.Tools) as UIToolsWindow; } }
        static public UIFileWindow Win_File { get { return GetWindow(UIWindowsNames.File) as UIFileWindow; } }
        static public UIConfirmChoiceWindow Win_ConfirmChoice { get { return GetWindow(UIWindowsNames.ConfirmChoice) as UIConfirmChoiceWindow; } }
        static public UISaveWindow Win_Save { get { return GetWindow(UIWindowsNames.Save) as UISaveWindow; } }
        static public UILoadWindow Win_Load { get { return GetWindow(UIWindowsNames.Load) as UILoadWindow; } }
        static public UIWindow Win_Demo { get { return GetWindow(UIWindowsNames.Demo); } }
        static public UIHelpControllerConfigWindow Win_ControllerConfig { get { return GetWindow(UIWindowsNames.ControllerConfig) as UIHelpControllerConfigWindow; } }



        // constructor
        static UIWindows()
        {
            for (int i = 0; i < uiWindows.Length; i++)
            {
                uiWindows[i] = null;
            }

            // Each window goes into the slot of its nameId, so a repeated nameId leaves only the
            // last window. A value of 20 or more throws inside the static constructor.
            AddWindow(new UIStartWindow());
            AddWindow(new UIToolsWindow());
            AddWindow(new UIColourSwatchesWindow());
            AddWindow(new UISwapBrushWindow());
            AddWindow(new UIBrushesWindow());
            AddWindow(new UIColourPickerWindow());
            AddWindow(new UIEditorWindow());
            AddWindow(new UIUndoWindow());
            AddWindow(new UIHelpWindow());
            AddWindow(new UIConfirmChoiceWindow());
            AddWindow(new UIFileWindow());
            AddWindow(new UIDemoWindow());
            AddWindow(new UILoadWindow());
            AddWindow(new UISaveWindow());
            AddWindow(new UIHelpControllerConfigWindow());
        }
        static internal void Initialize()
        {
            IntialiseForStartUp();
        }
        /// <summary>
        /// Win_StartWindow and Win_Editor must be registered, or the visibility calls throw on
        /// null.
        /// </summary>
        static private void IntialiseForStartUp()
        {
            InitialiseWindows();
            SetWindowWithFocus(UIWindowsNames.StartWindow);
            Win_StartWindow.SetVisibility(true);
            Win_Editor.SetVisibility(true);
            // setup default canvas stuff
            EditorState.Initialise();
            EditorState.ResetEverythingAndLoadTestSceneForStartup();
            Canvas.sceneGen.GenerateTerrain(false, 683, 315);
        }
        static private void InitialiseWindows()
        {
            for (int i = 0; i < uiWindows.Length; i++)
            {
                if (uiWindows[i] != null) uiWindows[i].Initialise();
            }
        }
        /// <summary>
        /// Windows update in enum order of their names, so a lower-numbered window acts first
        /// within a frame.
        /// </summary>
        static public void Update(GameTime gameTime)
        {
            for (int i = 0; i < uiWindows.Length; i++)
            {
                if (uiWindows[i] != null) uiWindows[i].Update();
            }
        }
        static public void Draw(GameTime gameTime)
        {
            for (int i = 0; i < uiWindows.Length; i++)
            {
                if (uiWindows[i] != null) uiWindows[i].Draw();
            }
        }
        /// <summary>
        /// Returns null for an empty slot and throws for a value outside 0 to 19.
        /// </summary>
        static UIWindow GetWindow(UIWindowsNames name)
        {
            int i = (int)name;
            return uiWindows[i];
        }
        static void AddWindow(UIWindow window)
        {
            int i = (int)window.nameId;
            uiWindows[i] = window;
        }
        /// <summary>
        /// The stored name is set even when no window has it, in which case every window loses
        /// focus.
        /// </summary>
        static public void SetWindowWithFocus(UIWindowsNames name)
        {
            FocusWindow = name;
            for (int i = 0; i < uiWindows.Length; i++)
            {
                if (uiWindows[i] != null)
                    uiWindows[i].SetFocusState(uiWindows[i].nameId == name);
            }
        }
        static public void SetWindowWithFocus_HaveJustPressedStartFromStartWindow()
        {
            SetWindowWithFocus(UIWindowsNames.Editor);
            SetWindowVisibility_GotoEditorScreen();
        }
        static public bool IsWindowWithFocus(UIWindowsNames name)
        {
            return FocusWindow == name;
        }
        /// <summary>
        /// True only while the editor holds focus and its entry transition has finished.
        /// </summary>
        static public bool Hack_hasEditorWindowPassedTransitionAndHaveFocus()
        {
            bool hasWindowFocus = FocusWindow == UIWindowsNames.Editor;
            return hasWindowFocus && Win_Editor.IsPastTransitionIn();
        }
        /// <summary>
        /// True while either colour window holds focus.
        /// </summary>
        static public bool IsSwapBrushPreviewInUse()
        {
            return FocusWindow == UIWindowsNames.ColourSwatches ||
                FocusWindow == UIWindowsNames.ColourPicker;
        }
        /// <summary>
        /// Covers the eight editing tool windows. The editor, start, demo and other windows keep
        /// their state.
        /// </summary>
        static public void SetWindowVisibility_EditingGroup(bool is_visible)
        {
            Win_Brushes.SetVisibility(is_visible);
            Win_ColourPicker.SetVisibility(is_visible);
            Win_ColourSwatches.SetVisibility(is_visible);
            Win_QuickSwapBrush.SetVisibility(is_visible);
            Win_Undo.SetVisibility(is_visible);
            Win_Help.SetVisibility(is_visible);
            Win_Tools.SetVisibility(is_visible);
            Win_File.SetVisibility(is_visible);
        }
        static public void SetWindowVisibility_GotoDemoScreen()
        {
            SetWindowVisibility_All(false);
            Win_Demo.SetVisibility(true);
        }
        /// <summary>
        /// Hiding all windows first also hides the editor window itself, which isn't in the editing
        /// group.
        /// </summary>
        static public void SetWindowVisibility_GotoEditorScreen()
        {
            SetWindowVisibility_All(false);
            SetWindowVisibility_EditingGroup(true);
        }
        static public void SetWindowVisibility_AllLabelled(bool is_visible)
        {
            Win_Brushes.SetVisibility(is_visible);
            Win_ColourPicker.SetVisibility(is_visible);
            Win_ColourSwatches.SetVisibility(is_visible);
            Win_QuickSwapBrush.SetVisibility(is_visible);
            Win_Undo.SetVisibility(is_visible);
            Win_Help.SetVisibility(is_visible);
            Win_Tools.SetVisibility(is_visible);
            Win_File.SetVisibility(is_visible);
        }
        /// <summary>
        /// Empty slots are skipped.
        /// </summary>
        static public void SetWindowVisibility_All(bool is_visible)
        {
            for (int i = 0; i < uiWindows.Length; i++)
            {
                if (uiWindows[i] != null)
                    uiWindows[i].SetVisibility(is_visible);
            }
        }
        /// <summary>
        /// ToVector3 drops alpha, so only the RGB is converted to HSV. Nothing happens if the
        /// picker slot holds another window type.
        /// </summary>
        static public void SetColourPickerWindowsCurrentColour(Color colour)
        {
            UIColourPickerWindow editWindow = Win_ColourPicker as UIColourPickerWindow;
            if (editWindow != null)
            {
                Vector3 hsv = ColourHelpers.RGBToHSV(colour.ToVector3());
                editWindow.SetControlHSV(hsv.X, hsv.Y, hsv.Z);
            }
        }
        /// <summary>
        /// Falls back to EditorCam when the active setting matches none of the three settings.
        /// </summary>
        static public void HACK_SetSceneSettingToggleStateToCurrentEditorState()
        {
            UIControlID id = UIControlID.EditorCam;

            if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingAlien)
                id = UIControlID.SettingAlien;
            else if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingEarth)
                id = UIControlID.SettingEarth;
            else if (EditorState.activeSceneSetting == EditorStateSceneSetting.SettingSterile)
                id = UIControlID.SettingSterile;

            Win_Tools.SetToggleGroupState_SceneSetting(id);
        }
    }
}
