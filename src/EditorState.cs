namespace VelsaTix
{
    using System;
    using System.IO;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    /// NOTES
    /// =====================
    /// Contains all the editor settings - brush settings, tools, etc
    /// Also acts as a 'switch board' for controls/UI to communicate through
    ///
    /// =====================
    public static class EditorState
    {
        /// <summary>
        /// Changed through Action_SetActiveTool, which clears shape markers only when the tool
        /// really changes; Initialise assigns it directly without touching the canvas.
        /// TryToAppliedToolUndoFirst and IsAnyDrawingToolSelected read it to decide undo routing
        /// and whether drawing is allowed.
        /// </summary>
        public static EditorStateTool activeTool;
        /// <summary>
        /// Set through Action_SetSceneCameraState, so SceneCamera.InitialiseCameraMode runs after
        /// each change. The IsCameraIn_ predicates and Game_IsInInterativeGameMode group its values
        /// into editor, viewing and game modes, and Inactive belongs to none of those groups.
        /// </summary>
        public static EditorStateCameraMode activeCameraMode;
        /// <summary>
        /// Initialise starts it at SettingSterile, but both Action_CreateNewScene and the startup
        /// path push SettingEarth, so a fresh scene runs with Earth. SettingAlien is reached only
        /// outside trial mode through the buttons, or through
        /// Action_SetSceneSettingInitialiseForFileLoad.
        /// </summary>
        public static EditorStateSceneSetting activeSceneSetting;

        /// <summary>
        /// Set outright by Action_SetActiveBrushSnappingState or flipped by
        /// Action_SetActiveBrushSnappingState_Toggle; Initialise turns it on.
        /// </summary>
        public static bool isBrushSnappingOn; // true when snapping is active

        /// <summary>
        /// Persisted as the single bool in the settings record, between the padding ints and the
        /// sensitivity int, and reset to false by Initialise.
        /// </summary>
        public static bool isYAxisInverted; // Inverted = false for normal controls,   Inverted = true for plane controls
        /// <summary>
        /// Cycles High, Low, Medium, then High again through
        /// Action_SetJoystickSensitivity_ToggleNext. It is written to the settings record as an
        /// Int32 and mapped to a multiplier of 0.6, 0.2 or 0.4 by
        /// GetEditor_JoystickSensitivityMultiplier.
        /// </summary>
        public static EditorJoystickSensitivity joystickSensitivityLevel;

        /// <summary>
        /// Every swap brush accessor bounds its index with Range to 0..NumSwapBrushes-1, so with 3
        /// brushes an index of 5 reads brush 2 and an index of -1 reads brush 0.
        /// </summary>
        private const int NumSwapBrushes = 3;

        // only the texture pattern index, plus rgb colour value for each brush, 3 only, and a preview brush separate, all in active memory only
        public static int activeSwapBrush;
        /// <summary>
        /// Indexed by activeSwapBrush, which Action_SetActiveSwapBrush_Next cycles through 0, 1, 2
        /// and back to 0. Each slot carries a colour, a pattern index and a brush size, changed
        /// through SetSwapBrushColourAndPattern and SetSwapBrushBrushSize.
        /// </summary>
        public static BrushSetting[] swapBrushes = new BrushSetting[NumSwapBrushes];
        /// <summary>
        /// Kept apart from the three slots. Action_SetColourSwatchPreview writes a swatch's colour
        /// and pattern here and leaves the active slot untouched, until Action_SetColourSwatch
        /// copies a swatch into the active slot.
        /// </summary>
        public static BrushSetting previewSwapBrush;
        
        /// <summary>
        /// Set only by Action_RequestExitProgramAndCleanUp and cleared only by Initialise;
        /// ShouldProgramCloseDown reports it to whatever polls for exit.
        /// </summary>
        static private bool shouldCloseDownFlag; // if true, calls window will close, and game engine will end

        /// <summary>
        /// Initialise starts the hue at 0.5 and both saturation and value at 0.5.
        /// </summary>
        public static float colorPicker_Hue;
        public static Vector2 colorPicker_SaturationAndValue;

        /// <summary>
        /// 64 equals NumColourSwatchesAcross times NumColourSwatchesDown. A cell at column i and
        /// row j lives at index j * 8 + i, so column 6 of row 2 is index 22.
        /// </summary>
        private const int NumColourSwatches = 64;
        public const int NumColourSwatchesAcross = 8;
        public const int NumColourSwatchesDown = 8;
        /// <summary>
        /// For plain colours W is 0. For the preset cells in columns 6 and 7, W holds a pattern
        /// index that GetColourSwatchPatternIndex truncates to an int and bounds to 0..15. The
        /// palette record stores W as a raw byte.
        /// </summary>
        public static Vector4[] colourSwatches = new Vector4[NumColourSwatches]; // vector4.w is used to specify a pattern block to be set.
        /// <summary>
        /// Index into colourSwatches. InitialiseColourSwatch sets it to 6, the first preset cell of
        /// row 0, and IsActiveSwatchAPatternBlock tests its column to decide whether colour edits
        /// are applied.
        /// </summary>
        public static int activeColourSwatch;

        /// <summary>
        /// Write cursor used only while InitialiseColourSwatchPalette runs.
        /// SwatchPaletteHelper(Vector4) stores at it and then advances it past columns 6 and 7.
        /// </summary>
        private static int constructPaletteHelper;

        /// <summary>
        /// Starts true in Initialise and changes only when UpdateIsInTrialModeSwitch copies
        /// Guide.IsTrialMode. While it is true, the Drive camera and SettingAlien buttons post a
        /// purchase message instead of acting.
        /// </summary>
        static private bool isInTrialMode;

        /// <summary>
        /// Loading etc
        /// </summary>
        static private EditorActiveFile currentfileInUse; // option to hold the file in use - if active file empty then use "add file" option, else prefill save dialog and show what file in use etc

        //
        // gamey stuff begins
        //
        
        static private float GameVars_Health;           // incresed by health block, decreased by drain block
        /// <summary>
        /// Game_UpdateTimer counts only while this is true. Game_StartTimer sets it and zeroes the
        /// count; Game_StopTimer clears it, and so does health dropping below zero.
        /// </summary>
        static private bool GameVars_Timer_IsCounting;  // flag for is timer running, start block sets true, stop block sets it to flase
        /// <summary>
        /// Counts update calls rather than time, and stops rising at 1000000.
        /// Game_GetTimerForDisplayNotForTiming scales it into a packed display number.
        /// </summary>
        static private int GameVars_TimerCount;             // the timer count is stored as int inside. syncs to fps timing.
        /// <summary>
        /// May go negative. Game_GetScoreForDisplayOnly bounds the value it shows to 0..99999
        /// without changing the stored score.
        /// </summary>
        static private int GameVars_Score;                  // increased by score increase blocks
        /// <summary>
        /// Set by Game_UndosForGameModeAreRequired and cleared by ResetGameVars, which runs
        /// whenever Fly, WalkAndJump, Drive or Spidey is entered.
        /// </summary>
        static private bool GameVars_UndosRequired;     // set by teh game character modes (fly, terrain, etc) when they need undos to find the blocks they need

        //
        // Block types unlock / buy state
        static private bool isBlock_01_Unlocked;     // MudAndGrass Block
        /// <summary>
        /// BlockType_IsBlockUnlocked and BlockType_UnlockBlock map CanvasBlockTypeNameReMap values
        /// onto these flags by position: MudAndGrass 01, Mud 02, Cobbles 03, WoodPlanks 04, Bricks
        /// 05, Stone 06, Sand 07, Bark 08, Leaves 09, TimerStart 10, TimerStop 11, Trampoline 12,
        /// Health_Increase 13, Health_Drain 14, Score_SmallIncrease 15, Score_LargeIncrease 16. The
        /// settings record stores them in the same 01 to 16 order.
        /// </summary>
        static private bool isBlock_02_Unlocked;     // Mud Block
        static private bool isBlock_03_Unlocked;     // Cobbles Block
        static private bool isBlock_04_Unlocked;     // WoodPlanks Block
        static private bool isBlock_05_Unlocked;     // Bricks Block
        static private bool isBlock_06_Unlocked;    // Plain Random Block
        static private bool isBlock_07_Unlocked;    // Text Random Block
        static private bool isBlock_08_Unlocked;     // LBark Block
        static private bool isBlock_09_Unlocked;     // Leaves Block
        static private bool isBlock_10_Unlocked;     // RBark Block
        static private bool isBlock_11_Unlocked;    // Timer Start Block
        static private bool isBlock_12_Unlocked;     // Timer Stop Block
        static private bool isBlock_13_Unlocked;    // Trampoline Block
        static private bool isBlock_14_Unlocked;    // Health Plus Block
        static private bool isBlock_15_Unlocked;     // Health Drain Block
        static private bool isBlock_16_Unlocked;    // Score + Block

        /// <summary>
        /// Runs Initialise once, before any member of the class is first used, so every field has
        /// its default without an explicit call. Initialise stays public, so the defaults can be
        /// restored later.
        /// </summary>
        static EditorState()
        {
            Initialise();
        }

        /// <summary>
        /// Initialises settings to game defaults.
        /// </summary>
        public static void Initialise()
        {
            // Assigns only fields of this class and BrushSetting values. Unlike
            // Action_CreateNewScene, it calls nothing on Canvas, Renderer, SceneCamera or
            // UIWindows.
            activeTool = EditorStateTool.Pen;
            activeCameraMode = EditorStateCameraMode.Editor;
            activeSceneSetting = EditorStateSceneSetting.SettingSterile;

            isBrushSnappingOn = true;

            isYAxisInverted = false;
            joystickSensitivityLevel = EditorJoystickSensitivity.High;

            // Selects slot 0 of the three swap brushes.
            activeSwapBrush = 0;

            // init the swap brushes in case not updated further - they all need starting settings
            for (int i = 0; i < NumSwapBrushes; i++)
            {
                // Gives every slot, including any beyond the three set explicitly next, a starting
                // brush before specific values are assigned.
                swapBrushes[i] = BrushSetting.GetDefaultBrush();
            }

            // These assign sizes 1M, 2M and 3M with patterns 1, 2 and 3; the Init_BrushSettings
            // call right after replaces all three.
            swapBrushes[0] = new BrushSetting(Color.White, 1, EditorStateBrush.Brush_1M);
            swapBrushes[1] = new BrushSetting(Color.White, 2, EditorStateBrush.Brush_2M);
            swapBrushes[2] = new BrushSetting(Color.White, 3, EditorStateBrush.Brush_3M);

            // After this call, slots 0 and 1 are white at size 1M with pattern 1, and slot 2 is
            // white at 3MCross with pattern 3.
            Init_BrushSettings();

            // Starts from the default brush. Action_SetColourSwatchPreview and
            // Action_SetBrushSettingsForLoadOrNew write to it later.
            previewSwapBrush = BrushSetting.GetDefaultBrush();

            colorPicker_Hue = 0.5f;
            colorPicker_SaturationAndValue = new Vector2(0.5f, 0.5f);
            // Rebuilds all 64 swatches from the built-in palette and presets, and sets
            // activeColourSwatch to 6.
            InitialiseColourSwatch();

            shouldCloseDownFlag = false;

            // Calling Initialise again also puts the editor back into trial mode until
            // UpdateIsInTrialModeSwitch reads Guide.IsTrialMode.
            isInTrialMode = true; // default to trial mode
            currentfileInUse = EditorActiveFile.NoFileSpecified;
            // Unlock flags and game counters go back to their defaults; a later
            // LoadAndSavePart_LoadUserAndGameSettings overwrites the unlock flags from the
            // settings record.
            ClearBlockUnlockState();
            ResetGameVars();
        }

        /// <summary>
        /// Sets the three swap brushes to white with fixed sizes and pattern indices. It is called
        /// from Initialise and at the start of Action_SetBrushSettingsForLoadOrNew, which then
        /// repaints slot 0 and the preview brush.
        /// </summary>
        public static void Init_BrushSettings()
        {
            swapBrushes[0] = new BrushSetting(Color.White, 1, EditorStateBrush.Brush_1M);
            swapBrushes[1] = new BrushSetting(Color.White, 1, EditorStateBrush.Brush_1M);
            swapBrushes[2] = new BrushSetting(Color.White, 3, EditorStateBrush.Brush_3MCross); // was 3M, is 3MCross
        }

        /// <summary>
        /// Sets all sixteen flags to true, where ClearBlockUnlockState gives a mix of locked and
        /// unlocked.
        /// </summary>
        public static void ClearBlockUnlockState_old()
        {
            bool default_unlock_state = true;

            isBlock_01_Unlocked = default_unlock_state;    // MudAndGrass Block
            isBlock_02_Unlocked = default_unlock_state;     // Mud Block
            isBlock_03_Unlocked = default_unlock_state;     // Cobbles Block
            isBlock_04_Unlocked = default_unlock_state;     // WoodPlanks Block
            isBlock_05_Unlocked = default_unlock_state;     // Bricks Block
            isBlock_06_Unlocked = default_unlock_state;    // Plain Random Block
            isBlock_07_Unlocked = default_unlock_state;    // Text Random Block
            isBlock_08_Unlocked = default_unlock_state;     // LBark Block
            isBlock_09_Unlocked = default_unlock_state;     // Leaves Block
            isBlock_10_Unlocked = default_unlock_state;     // RBark Block
            isBlock_11_Unlocked = default_unlock_state;    // Timer Start Block
            isBlock_12_Unlocked = default_unlock_state;     // Timer Stop Block
            isBlock_13_Unlocked = default_unlock_state;    // Trampoline Block
            isBlock_14_Unlocked = default_unlock_state;    // Health Plus Block
            isBlock_15_Unlocked = default_unlock_state;     // Health Drain Block
            isBlock_16_Unlocked = default_unlock_state;    // Score + Block
        }

        /// <summary>
        /// With these defaults and the mapping in BlockType_IsBlockUnlocked, Stone, Sand,
        /// TimerStop, Health_Increase, Health_Drain and Score_LargeIncrease start locked, and the
        /// other ten types start unlocked.
        /// </summary>
        public static void ClearBlockUnlockState() // init/reset blocks unlocked to default states
        {
            isBlock_01_Unlocked = true;    // MudAndGrass Block
            isBlock_02_Unlocked = true;     // Mud Block
            isBlock_03_Unlocked = true;     // Cobbles Block
            isBlock_04_Unlocked = true;     // WoodPlanks Block
            isBlock_05_Unlocked = true;     // Bricks Block
            isBlock_06_Unlocked = false;    // Plain Random Block
            isBlock_07_Unlocked = false;    // Text Random Block
            isBlock_08_Unlocked = true;     // LBark Block
            isBlock_09_Unlocked = true;     // Leaves Block
            isBlock_10_Unlocked = true;     // RBark Block
            isBlock_11_Unlocked = false;    // Timer Start Block
            isBlock_12_Unlocked = true;     // Timer Stop Block
            isBlock_13_Unlocked = false;    // Trampoline Block
            isBlock_14_Unlocked = false;    // Health Plus Block
            isBlock_15_Unlocked = true;     // Health Drain Block
            isBlock_16_Unlocked = false;    // Score + Block
        }

        /// <summary>
        /// Health starts at 99.9, the same ceiling Game_AddOrDecreaseHealth clamps to, so
        /// Game_GetHealth reports 99 after a reset. The timer stops and returns to 0, and the score
        /// and the undo flag clear.
        /// </summary>
        public static void ResetGameVars()
        {
            GameVars_Health = 99.9f;
            GameVars_Timer_IsCounting = false;
            GameVars_TimerCount = 0;
            GameVars_Score = 0;
            GameVars_UndosRequired = false;
        }

        /// <summary>
        /// Zeroes every swatch, which gives black with pattern 0, and selects swatch 0.
        /// InitialiseColourSwatch builds the populated grid instead.
        /// </summary>
        private static void InitialiseColourSwatch_Clear()
        {
            for (int i = 0; i < NumColourSwatches; i++)
            {
                colourSwatches[i] = new Vector4();
            }

            activeColourSwatch = 0;
        }


        /// <summary>
        /// Builds the grid in three passes. First every cell is cleared with W at 0. Then
        /// InitialiseColourSwatchPalette fills the 48 plain cells in columns 0 to 5. Finally block
        /// presets 1 to 8 go down column 6 and presets 9 to 16 down column 7. The palette pass
        /// never writes columns 6 or 7, so the preset loops do not overwrite palette colours.
        /// </summary>
        private static void InitialiseColourSwatch()
        {
            // Index 6 is row 0, column 6, which receives preset 1 below, so the selected swatch
            // starts on a preset cell.
            activeColourSwatch = 6; 

            for (int i = 0; i < NumColourSwatches; i++)
            {
                colourSwatches[i] = new Vector4();
                colourSwatches[i].W = 0.0f;
            }

            /// helper function - generate a palette
            InitialiseColourSwatchPalette();

            
            /// New Block Swatch
            // leaving a button gap
            for (int i = 0; i < NumColourSwatchesDown; i++)
            {
                // For row i the index is i * 8 + 6, so row 0 gets preset 1 at index 6 and row 7
                // gets preset 8 at index 62.
                int ics = (i *  NumColourSwatchesAcross) + NumColourSwatchesAcross - 2; // 2 in from end corner
                colourSwatches[ics] = GetPresetColourSwatch(i + 1);                     // i + 1     as set by block type               
            }
            for (int i = 0; i < NumColourSwatchesDown; i++)
            {
                // For row i the index is i * 8 + 7, so row 0 gets preset 9 at index 7 and row 7
                // gets preset 16 at index 63.
                int ics = i * NumColourSwatchesAcross + NumColourSwatchesAcross - 1; // 1 in from end corner
                colourSwatches[ics] = GetPresetColourSwatch(i + 9);                     // i + 9     as set by block type               
            }
        }


        /// <summary>
        /// Maps a preset number from 1 to 16 to an RGB colour with a pattern index in W, in the
        /// same block order as the unlock flags. Any other number falls through to the starting
        /// white with W at 1.
        /// </summary>
        private static Vector4 GetPresetColourSwatch(int i)
        {
            Vector4 colour_preset = new Vector4(1f, 1f, 1f, 1f);

            // Presets 10 and 11 share pattern 7 and differ only in colour, green and red. Presets
            // 15 and 16 share pattern 11 and differ as silver and gold. For these pairs the colour
            // is what tells the cells apart.
            switch (i)
            {
                case 1: // isBlock_01_Unlocked    // MudAndGrass Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 4.0f);        // yes the colour has to be set but gets overidden anyway by the flag code that forces the colour to the grass/mud colours for the pattern
                    break;
                case 2: // isBlock_02_Unlocked     // Mud Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 2.0f);
                    break;
                case 3: // isBlock_03_Unlocked     // Cobbles Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case 4: // isBlock_04_Unlocked     // WoodPlanks Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 12.0f);
                    break;
                case 5: // isBlock_05_Unlocked     // Bricks Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 3.0f);
                    break;
                case 6: // isBlock_06_Unlocked    // Plain Random Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 14.0f);
                    break;
                case 7: // isBlock_07_Unlocked    // Text Random Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 8.0f);
                    break;
                case 8: // isBlock_08_Unlocked     // LBark Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 6.0f);
                    break;
                case 9: // isBlock_09_Unlocked     // Leaves Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 10.0f);
                    break;
                case 10: // isBlock_10_Unlocked     // RBark Block
                    colour_preset = new Vector4(0.0f, 1.0f, 0.0f, 7.0f);
                    break;
                case 11: // isBlock_11_Unlocked    // Timer Start Block
                    colour_preset = new Vector4(1.0f, 0.0f, 0.0f, 7.0f);
                    break;
                case 12: // isBlock_12_Unlocked     // Timer Stop Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 9.0f);
                    break;
                case 13: // isBlock_13_Unlocked    // Trampoline Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 13.0f);
                    break;
                case 14: // isBlock_14_Unlocked    // Health Plus Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 15.0f);
                    break;
                case 15: // isBlock_15_Unlocked     // Health Drain Block
                    // ToVector3 drops the colour's alpha, so the fourth component can carry the
                    // pattern index.
                    Color d15 = Color.Silver;
                    colour_preset = new Vector4(d15.ToVector3(), 11.0f);
                    break;
                case 16: // isBlock_16_Unlocked    // Score + Block         
                    colour_preset = new Vector4(Color.Gold.ToVector3(), 11.0f);
                    break;
            }

            return colour_preset;
        }


        /// <summary>
        /// Makes exactly 48 calls, one for each plain cell (6 columns by 8 rows), and the cursor
        /// ends at 64, so a 49th colour would index past the end of colourSwatches. Placement
        /// follows the call count, not the section comments: the six greys fill row 0, and
        /// LightGoldenrodYellow lands at index 8, the start of row 1.
        /// </summary>
        private static void InitialiseColourSwatchPalette()
        {
            // Must start at 0 because the cursor is static and kept between rebuilds; without this
            // reset, a second InitialiseColourSwatch would begin writing at 64.
            constructPaletteHelper = 0; // set current write pointer

            // row 1 // greys ...
            SwatchPaletteHelper(1f, 1f, 1f);
            SwatchPaletteHelper(0.8f, 0.8f, 0.8f);
            SwatchPaletteHelper(0.6f, 0.6f, 0.6f);
            SwatchPaletteHelper(0.4f, 0.4f, 0.4f);
            SwatchPaletteHelper(0.2f, 0.2f, 0.2f);
            SwatchPaletteHelper(0f, 0f, 0f);
            SwatchPaletteHelper(Color.LightGoldenrodYellow);
            SwatchPaletteHelper(Color.PaleGoldenrod);
            // row 2 // Yellow, to Orange ...
            SwatchPaletteHelper(Color.DarkKhaki);
            SwatchPaletteHelper(Color.Gold);
            SwatchPaletteHelper(Color.Yellow);
            SwatchPaletteHelper(Color.Orange);
            // peach colour variants
            SwatchPaletteHelper(Color.Cornsilk); // lighter edge of peach
            SwatchPaletteHelper(Color.Bisque);
            //// FBCEB1	251,206,177	Apricot - in between
            SwatchPaletteHelper((int)251, (int)206, (int)177);
            SwatchPaletteHelper(Color.Wheat);
            SwatchPaletteHelper(Color.BurlyWood);
            SwatchPaletteHelper(Color.Tan);
            // Orange, to Red ...
            SwatchPaletteHelper(Color.LightSalmon);
            SwatchPaletteHelper(Color.Coral);
            SwatchPaletteHelper(Color.Tomato);
            SwatchPaletteHelper(Color.Red);
            SwatchPaletteHelper(Color.Firebrick);
            SwatchPaletteHelper(Color.DarkRed);
            // purples
            SwatchPaletteHelper(Color.Lavender);
            SwatchPaletteHelper(Color.Thistle);
            SwatchPaletteHelper(Color.Plum);
            SwatchPaletteHelper(Color.Violet);
            SwatchPaletteHelper(Color.DarkOrchid);
            SwatchPaletteHelper(Color.Indigo);
            // Cyans, Blues ...
            SwatchPaletteHelper(Color.PowderBlue);
            SwatchPaletteHelper(Color.LightSkyBlue);
            SwatchPaletteHelper(Color.DeepSkyBlue);
            SwatchPaletteHelper(Color.RoyalBlue);
            SwatchPaletteHelper(Color.MediumBlue);
            SwatchPaletteHelper(Color.MidnightBlue);
            // Greens ...
            SwatchPaletteHelper(Color.GreenYellow);
            SwatchPaletteHelper(Color.LightGreen);
            SwatchPaletteHelper(Color.MediumSeaGreen);
            SwatchPaletteHelper(Color.ForestGreen);
            SwatchPaletteHelper(Color.DarkGreen);
            SwatchPaletteHelper(Color.Olive);
            SwatchPaletteHelper(Color.BurlyWood); // near the rock colours
            SwatchPaletteHelper(Color.Tan);
            // Browns ...
            SwatchPaletteHelper(Color.Chocolate); // 210, 105, 30  - D2691E
            SwatchPaletteHelper(Color.SaddleBrown); // 139, 69, 19  - 8B4513
            // from here on down these are approximates to the bark pattern in the pattern texture
            SwatchPaletteHelper(0.39f, 0.32f, 0.28f); // Dirt 
            SwatchPaletteHelper(0.29f, 0.21f, 0.13f);
        }

        /// <summary>
        ///  Palette helpers
        /// </summary>

        private static void SwatchPaletteHelper(UInt32 hexCol)
        {
            // An XNA packed colour keeps red in its lowest byte, so a value written with red in
            // the upper colour byte would come out with red and blue exchanged; swapping X and Z
            // puts red back in X before storing.
            Color colour_to_convert_in = new Color();
            colour_to_convert_in.PackedValue = hexCol;
            Vector4 c = colour_to_convert_in.ToVector4();
            float temp = c.X; // swap red and blue channels
            c.X = c.Z;
            c.Z = temp;
            SwatchPaletteHelper(c);
        }

        /// <summary>
        /// The colour's alpha is lost, because the Vector4 overload forces W to 0.
        /// </summary>
        private static void SwatchPaletteHelper(Color colour)
        {
            SwatchPaletteHelper(colour.ToVector4());
        }

        private static void SwatchPaletteHelper(float r, float g, float b)
        {
            SwatchPaletteHelper(new Vector4(r, g, b, 0.0f));
        }

        private static void SwatchPaletteHelper(int r, int g, int b)
        {
            SwatchPaletteHelper(new Vector4((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f, 0.0f));
        }

        /// <summary>
        /// Every overload ends here, so this is the only place the cursor moves. After a write in
        /// column 5, the cursor jumps by 3 to column 0 of the next row; after any other column it
        /// advances by 1.
        /// </summary>
        private static void SwatchPaletteHelper(Vector4 v) // vec 4 input is the brains, protects and controls address, put it here
        {
            // Forcing W to 0 makes every palette cell read back as pattern 0 from
            // GetColourSwatchPatternIndex, whatever alpha the source colour had.
            v.W = 0.0f; // overhide w, shoudl never be meddled with
            colourSwatches[constructPaletteHelper] = v;

            int j = constructPaletteHelper % NumColourSwatchesAcross;
            if (j == (NumColourSwatchesAcross - 3))
            {
                // Example: a write at index 13 (row 1, column 5) gives 13 % 8 = 5, so the cursor
                // moves to 16, skipping indices 14 and 15 in the preset columns.
                constructPaletteHelper = constructPaletteHelper + 3; // skip the 2 block pattern columns
            }
            else
            {
                constructPaletteHelper++;
            }
        }

        /// <summary>
        ///  End Palette helpers
        /// </summary>

        /// <summary>
        /// Actions
        /// </summary>

        public static void ResetEverythingAndLoadTestSceneForStartup()
        {
            // Startup path: the canvas is reset, the Earth setting is applied through the normal
            // tool button route, then the camera is parked as Inactive and the start window takes
            // focus.
            Canvas.ResetEverythingSceneForStartup();

            // Going through ToolMenuItemPressed also updates the tool window's toggle groups.
            // SettingEarth is not gated by trial mode, and its handler sets focus to the editor;
            // the focus call two statements later replaces that with the start window.
            ToolMenuItemPressed(UIControlID.SettingEarth);

            // Inactive is in none of the mode predicates, so IsCameraInEditorMode,
            // IsCameraIn_FunControllerMode and Game_IsInInterativeGameMode all return false while
            // the start window is up.
            Action_SetSceneCameraState(EditorStateCameraMode.Inactive);
            // Must come after the ToolMenuItemPressed call, whose scene setting handler moves
            // focus to the editor; this focus is the one that remains.
            UIWindows.SetWindowWithFocus(UIWindowsNames.StartWindow);
        }

        /// <summary>
        /// Resets the canvas and switches to the editor camera. It restores Pen, EditorCam and
        /// SettingEarth on the tool window toggles and in this class's state, and resets the
        /// swatch, picker and brush windows. It then rebuilds the swatch grid, moves the camera to
        /// its start position, and restores the brushes last. It leaves currentfileInUse alone, so
        /// callers that need a new document clear or set it before calling.
        /// </summary>
        public static void Action_CreateNewScene()
        {
            Canvas.ResetEverythingSceneForStartup();

            Action_SetSceneCameraState(EditorStateCameraMode.Editor);

            UIToolsWindow toolsWindow = UIWindows.Win_Tools;

            // These update the tool window's button groups; the fields of this class are changed
            // by the ProcessControls calls that follow.
            toolsWindow.SetToggleGroupState_Tools(UIControlID.Pen);             // defaults
            toolsWindow.SetToggleGroupState_CameraMode(UIControlID.EditorCam);
            toolsWindow.SetToggleGroupState_SceneSetting(UIControlID.SettingEarth);

            // Pen goes through Action_SetActiveTool, so leftover shape markers are cleared if the
            // tool was not already Pen. The SettingEarth call also reapplies the Earth renderer
            // setting and focuses the editor.
            ProcessControls_EditorToolPressed(UIControlID.Pen);           // needed here to change states
            ProcessControls_CameraModePressed(UIControlID.EditorCam);
            ProcessControls_SceneSettingPressed(UIControlID.SettingEarth);

            UIColourSwatchesWindow win_swatches = (UIColourSwatchesWindow)UIWindows.Win_ColourSwatches;
            win_swatches.ResetForNewScene();

            UIColourPickerWindow win_picker = (UIColourPickerWindow)UIWindows.Win_ColourPicker;
            win_picker.ResetForNewScene();

            UISwapBrushWindow win_brushes = (UISwapBrushWindow)UIWindows.Win_QuickSwapBrush;
            win_brushes.ResetForNewScene();

            // Returns every swatch to the built-in palette and presets and selects swatch 6,
            // discarding colours edited in the previous scene.
            InitialiseColourSwatch();

            // Action_Load_NewTerrainOrCity moves the camera again afterwards for generated scenes.
            SceneCamera.SetToStartupLocation();

            /// finally/lastly
            Action_SetBrushSettingsForLoadOrNew(); // don't do it anywhere else other than at the end of the above!
        }

        /// <summary>
        /// Slot 0 becomes the active brush: white, pattern 4, size 1M. The preview brush takes the
        /// same colour and pattern, and slots 1 and 2 keep the values Init_BrushSettings gives
        /// them.
        /// </summary>
        public static void Action_SetBrushSettingsForLoadOrNew() // return the defaults to the brush menu for first time up or a load or new
        {
            Init_BrushSettings();

            Color defaultColour = Color.White;

            // Init_BrushSettings does not touch activeSwapBrush, so without this a load or new
            // scene would keep whichever slot was selected before.
            activeSwapBrush = 0; // needs to be initalised here too
            SetSwapBrushColourAndPattern(0, defaultColour, 4);
            SetSwapBrushPreviewColourAndPattern(defaultColour, 4);
            SetSwapBrushBrushSize(0, EditorStateBrush.Brush_1M);
        }

        /// <summary>
        /// Clears the document first, so the next FileSave opens Save As instead of writing to the
        /// slot that was open; Action_CreateNewScene does not change currentfileInUse.
        /// </summary>
        internal static void Action_CloseCurrentScene() // in effect goes to a new file with no file marked in use (can't overwrite it)
        {
            currentfileInUse = EditorActiveFile.NoFileSpecified; // new and don't allow over write
            Action_CreateNewScene(); // do the rest
        }

        /// <summary>
        /// UI Window Responses - state mapping
        /// </summary>
        /// UIToolsWindow
        public static void ToolMenuItemPressed(UIControlID controlID) // called from a user action (control) clicking the tool buttons
        {
            UIToolsWindow toolsWindow = UIWindows.Win_Tools;

            // The trial gate runs before any toggle changes, so a refused Drive or SettingAlien
            // press leaves the buttons and the state exactly as they were.
            if (Hack_IsInTrialModeOverLockedFeature(controlID))
            {
                return;
            }

            // The same ID goes to all three groups and all three processors. Each processor acts
            // only on IDs in its own switch and ignores the rest, so one entry point serves tool,
            // camera and scene setting buttons.
            toolsWindow.SetToggleGroupState_Tools(controlID);
            toolsWindow.SetToggleGroupState_CameraMode(controlID);
            toolsWindow.SetToggleGroupState_SceneSetting(controlID);

            ProcessControls_EditorToolPressed(controlID);
            ProcessControls_SceneSettingPressed(controlID);
            ProcessControls_CameraModePressed(controlID);
        }

        /// <summary>
        /// IsInTrialModeOverLocked
        /// true when a locked feature is pressed in trial mode
        /// </summary>
        static private bool Hack_IsInTrialModeOverLockedFeature(UIControlID controlID)
        {
            // Returns true only in trial mode, and only for Drive and SettingAlien, after posting
            // the purchase message. The camera and scene handlers repeat the same trial check, so
            // those two IDs are refused even when the handlers are called directly.
            if (!EditorState.IsInTrialMode())
            {
                return false; // full version, nothing locked
            }
            else if (controlID == UIControlID.Drive || // locked items:
                controlID == UIControlID.SettingAlien)
            {
                EditorHelpText.SetHelpText_AddQuickMessage_PurchaseToUnlockFeature();
                return true;
            }

            return false;
        }

        /// <summary>
        /// UIToolsWindow
        /// </summary>

        public static void ProcessControls_EditorToolPressed(UIControlID controlID)
        {
            // Each drawing tool sets the tool and focuses the editor window. Non-tool IDs fall
            // through with no change, which ToolMenuItemPressed relies on when it passes camera or
            // scene IDs here.
            switch (controlID)
            {
                case UIControlID.Pen:
                    Action_SetActiveTool(EditorStateTool.Pen);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                case UIControlID.Line:
                    Action_SetActiveTool(EditorStateTool.Line);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                case UIControlID.Triangle:
                    Action_SetActiveTool(EditorStateTool.Triangle);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                case UIControlID.Cube:
                    Action_SetActiveTool(EditorStateTool.Cube);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                case UIControlID.Sphere:
                    Action_SetActiveTool(EditorStateTool.Sphere);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// UISceneSettingsWindow
        /// </summary>
        /// <param name="controlID"></param>
        public static void ProcessControls_SceneSettingPressed(UIControlID controlID)
        {
            // There is no default case, so IDs other than the three settings change nothing. Each
            // accepted setting calls the renderer first, then stores activeSceneSetting, then
            // focuses the editor.
            switch (controlID)
            {
                case UIControlID.SettingAlien:
                    if (EditorState.IsInTrialMode())
                    {
                        EditorHelpText.SetHelpText_AddQuickMessage_PurchaseToUnlockFeature();
                    }
                    else
                    {
                        // Do the change normally
                        Renderer.UI_SetSceneSetting_Alien();
                        activeSceneSetting = EditorStateSceneSetting.SettingAlien;
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);                        
                    }
                    break;

                case UIControlID.SettingEarth:
                    Renderer.UI_SetSceneSetting_Earth();
                    activeSceneSetting = EditorStateSceneSetting.SettingEarth;
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
                
                case UIControlID.SettingSterile:
                    Renderer.UI_SetSceneSetting_Editor();
                    activeSceneSetting = EditorStateSceneSetting.SettingSterile;
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    break;
            }
        }

        /// <summary>
        /// UIToolsWindow
        /// </summary>

        public static void ProcessControls_CameraModePressed(UIControlID controlID)
        {
            // Game modes (Fly, WalkAndJump, Drive and Spidey) reset health, score, timer and the
            // undo flag before the camera switches. FreeCamera and AutoView go to the demo screen
            // but keep the game variables. EditorCam changes the camera only and leaves focus
            // where it is.
            switch (controlID)
            {
                case UIControlID.FreeCamera:
                    Action_SetSceneCameraState(EditorStateCameraMode.FreeCamera);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                    UIWindows.SetWindowVisibility_GotoDemoScreen();
                    break;
                case UIControlID.AutoView:
                    Action_SetSceneCameraState(EditorStateCameraMode.AutoView);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                    UIWindows.SetWindowVisibility_GotoDemoScreen();
                    break;
                case UIControlID.Fly:
                    Game_ResetUndoCountAndOtherGameVariables();
                    Action_SetSceneCameraState(EditorStateCameraMode.Fly);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                    UIWindows.SetWindowVisibility_GotoDemoScreen();
                    break;
                case UIControlID.WalkAndJump:
                    Game_ResetUndoCountAndOtherGameVariables();
                    Action_SetSceneCameraState(EditorStateCameraMode.WalkAndJump);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                    UIWindows.SetWindowVisibility_GotoDemoScreen();
                    break;
                case UIControlID.Drive:
                    // In trial mode neither the game variables nor the camera change for Drive;
                    // only the purchase message is posted.
                    if (EditorState.IsInTrialMode())
                    {
                        EditorHelpText.SetHelpText_AddQuickMessage_PurchaseToUnlockFeature();
                    }
                    else
                    {
                        Game_ResetUndoCountAndOtherGameVariables();
                        Action_SetSceneCameraState(EditorStateCameraMode.Drive);
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                        UIWindows.SetWindowVisibility_GotoDemoScreen();
                    }
                    break;
                case UIControlID.Spidey:
                    Game_ResetUndoCountAndOtherGameVariables();
                    Action_SetSceneCameraState(EditorStateCameraMode.Spidey);
                    UIWindows.SetWindowWithFocus(UIWindowsNames.Demo);
                    UIWindows.SetWindowVisibility_GotoDemoScreen();
                    break;
                case UIControlID.EditorCam:
                    Action_SetSceneCameraState(EditorStateCameraMode.Editor);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// File Helpers
        /// </summary>
        /// UIFileWindow
        public static void FileMenuItemPressed(UIControlID controlID)
        {
            // Only forwards; all file button logic lives in ProcessControls_FileMenuPressed.
            ProcessControls_FileMenuPressed(controlID);
        }

        public static void ProcessControls_FileMenuPressed(UIControlID controlID)
        {
            switch (controlID)
            {
                case UIControlID.FileSave:
                    // With no document, Save behaves as Save As. Otherwise it writes straight back
                    // to the slot from GetActiveDocumentNumber without showing the save window,
                    // and the save result decides between returning to the editor and showing the
                    // no-space warning.
                    if (currentfileInUse == EditorActiveFile.NoFileSpecified)
                    {
                        // want the user to choose a file to identify their new masterpiece                    
                        Action_OpenSaveAsWindow();
                    }
                    else
                    {
                        // save and return to editor. if fail show confirm fail window
                        Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(GetActiveDocumentNumber());
                    }
                    break;
                case UIControlID.FileSaveAs:
                    Action_OpenSaveAsWindow();
                    break;
                case UIControlID.FileLoad:
                    Action_OpenLoadWindow();
                    break;
                // Close and Exit only open a confirmation. The actual close or quit depends on the
                // answer given in the confirm window.
                case UIControlID.FileClose:                    
                    // close a file - could have unsaved changes - confirm reset new scene
                    Action_OpenConfirmWindow(ConfirmChoiceWindowType.SureYouWant_CloseFile);
                    break;
                case UIControlID.FileExit:
                    Action_OpenConfirmWindow(ConfirmChoiceWindowType.SureYouWant_Quit);
                    break;
                default:
                    break;
            }
        }

        /// UILoadWindow
        public static void LoadWindowMenuItemPressed(UIControlID controlID)
        {
            ProcessControls_LoadWindowMenuPressed(controlID);
        }

        public static void ProcessControls_LoadWindowMenuPressed(UIControlID controlID)
        {
            // Every branch builds the scene first and closes the load window after, so the editor
            // gets focus only once loading or generation has finished.
            switch (controlID)
            {
                case UIControlID.Load_NewTerrain:
                    Action_Load_NewTerrainOrCity(true);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_NewCity:
                    Action_Load_NewTerrainOrCity(false);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_File1:
                    // Slots 1 to 5 pass their number straight through; the same number picks the
                    // file name and the active document.
                    Action_Load_LoadFile(1);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_File2:
                    Action_Load_LoadFile(2);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_File3:
                    Action_Load_LoadFile(3);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_File4:
                    Action_Load_LoadFile(4);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                case UIControlID.Load_File5:
                    Action_Load_LoadFile(5);

                    // set the window focus to the edior
                    Action_SetFocusToEditorWindowAndCloseLoadWindow();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Marks the slot as the active document, builds a clean scene with the default palette and
        /// brushes, and then reads the file over it. Reading before Action_CreateNewScene would
        /// have the loaded content wiped by that method's canvas reset and swatch rebuild.
        /// </summary>
        private static void Action_Load_LoadFile(int file_num)
        {
            SetActiveDocument(file_num);

            Action_CreateNewScene();

            LoadAndSave_Load(file_num);

            // Runs after the load, so the scene setting toggles reflect the state the file left.
            UIWindows.HACK_SetSceneSettingToggleStateToCurrentEditorState(); // set ui after load
        }

        /// <summary>
        /// Clears the document so that Save on a generated scene asks for a slot. It then builds a
        /// clean scene, generates terrain or a cityscape, and moves the camera to the matching
        /// start location, replacing the one Action_CreateNewScene set.
        /// </summary>
        private static void Action_Load_NewTerrainOrCity(bool is_terrain)
        {
            currentfileInUse = EditorActiveFile.NoFileSpecified;

            Action_CreateNewScene();

            if (is_terrain)
            {
                Canvas.sceneGen.GenerateTerrain(true);
                SceneCamera.SetToStartupLocationFor_NewTerrain();
            }
            else
            {
                Canvas.sceneGen.GenerateCityscape(true);
                SceneCamera.SetToStartupLocationFor_NewCity();
            }
        }

        /// <summary>
        /// The slot becomes the active document before writing, so it stays marked in use even when
        /// LoadAndSave_Save returns false.
        /// </summary>
        private static bool Action_SaveFile(int file_num)
        {
            SetActiveDocument(file_num);
            return LoadAndSave_Save(file_num);
        }

        /// <summary>
        /// On success the save window closes and the editor gets focus. On failure the no-space
        /// confirm window opens and the save window closes. The save result is returned unchanged.
        /// </summary>
        private static bool Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(int file_num)
        {
            bool has_save_succussfuly_successful = Action_SaveFile(file_num);

            if (has_save_succussfuly_successful)
            {
                Action_SetFocusToEditorWindowAndCloseSaveWindow();
            }
            else
            {
                Action_SetFocusToConfirmSaveFailWarningWindowAndCloseSaveWindow(); // fail warning
            }

            return has_save_succussfuly_successful;
        }

        /// UISaveWindow
        public static void SaveWindowMenuItemPressed(UIControlID controlID)
        {
            ProcessControls_SaveWindowMenuPressed(controlID);
        }

        /// <summary>
        /// Each Save As slot from 1 to 5 writes at once, with no overwrite prompt in this path.
        /// </summary>
        public static void ProcessControls_SaveWindowMenuPressed(UIControlID controlID)
        {
            switch (controlID)
            {
                case UIControlID.SaveAs_File1:
                    Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(1);
                    break;
                case UIControlID.SaveAs_File2:
                    Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(2);
                    break;
                case UIControlID.SaveAs_File3:
                    Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(3);
                    break;
                case UIControlID.SaveAs_File4:
                    Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(4);
                    break;
                case UIControlID.SaveAs_File5:
                    Action_SaveFile_SuccessGotoEdito_FailPopUpWarning(5);
                    break;
                default:
                    break;
            }
        }

        /// UIConfirmChoicesWindow
        public static void Action_OpenConfirmWindow(ConfirmChoiceWindowType confirm_type)
        {
            // yep, needs to set focuse to this one modal at this point
            UIWindows.SetWindowWithFocus(UIWindowsNames.ConfirmChoice);

            // and then command the open window command
            UIConfirmChoiceWindow confirmChoicesWindow = UIWindows.Win_ConfirmChoice;

            // Focus reaches the confirm window before OpenConfirmWindow runs; confirm_type picks
            // which question or warning it shows.
            confirmChoicesWindow.OpenConfirmWindow(confirm_type);
        }

        /// UIFileWindow
        public static void Action_OpenLoadWindow()
        {
            // yep, needs to set focuse to this one modal at this point
            UIWindows.SetWindowWithFocus(UIWindowsNames.Load); // must do this first else the reciving window does not know what it has

            // and then command the open window command
            UILoadWindow loadWindow = UIWindows.Win_Load;

            loadWindow.isVisible = true;
        }

        public static void Action_OpenSaveAsWindow()
        {
            // yep, needs to set focuse to this one modal at this point
            UIWindows.SetWindowWithFocus(UIWindowsNames.Save); // must do this first else the reciving window does not know what it has

            // and then command the open window command
            UISaveWindow saveWindow = UIWindows.Win_Save;

            saveWindow.isVisible = true;
        }

        /// <summary>
        /// Focus moves to the editor before the file window is hidden, the same order the open
        /// methods use.
        /// </summary>
        public static void Action_CloseFileWindowSetFocusToEditor()
        {
            UIWindows.SetWindowWithFocus(UIWindowsNames.Editor); // must do this first else the reciving window does not know what it has

            UIFileWindow fileWindow = UIWindows.Win_File;

            fileWindow.isVisible = false;
        }

        public static void Action_SetFocusToEditorWindowAndCloseLoadWindow()
        {
            UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);

            UILoadWindow loadWindow = UIWindows.Win_Load;
            loadWindow.isVisible = false;
        }

        public static void Action_SetFocusToEditorWindowAndCloseSaveWindow()
        {
            UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);

            UISaveWindow saveWindow = UIWindows.Win_Save;
            saveWindow.isVisible = false;
        }

        /// <summary>
        /// Every failed save is reported with Warning_NoSpace, because LoadAndSave_Save gives only
        /// a bool and no cause.
        /// </summary>
        public static void Action_SetFocusToConfirmSaveFailWarningWindowAndCloseSaveWindow()
        {
            Action_OpenConfirmWindow(ConfirmChoiceWindowType.Warning_NoSpace);

            UIWindows.Win_Save.isVisible = false;
        }

        /// <summary>
        /// Whole app helpers
        /// </summary>

        public static void Action_RequestExitProgramAndCleanUp()
        {
            // A one-way request: only Initialise clears it, and the shutdown happens wherever
            // ShouldProgramCloseDown is polled.
            shouldCloseDownFlag = true;
        }

        public static bool ShouldProgramCloseDown()
        {
            return shouldCloseDownFlag;
        }

        /// <summary>
        /// Internal Functions to do the actual action (for each state)
        /// </summary>

        //////// SetSceneCamera
        public static void Action_SetSceneCameraState(EditorStateCameraMode camera_mode)
        {
            // The field is stored before SceneCamera.InitialiseCameraMode runs, and the call is
            // made even when the mode is unchanged.
            activeCameraMode = camera_mode;
            SceneCamera.InitialiseCameraMode();
        }

        /////// SetEditorTool
        public static void Action_SetActiveTool(EditorStateTool tool)
        {
            // Markers are cleared only on a real change; choosing the current tool again keeps any
            // markers in place.
            if (EditorState.activeTool != tool)
            {
                EditorState.activeTool = tool;
                EditorState.ClearToolShapeMarkers();
            }
        }

        ////// SceneSetting
        public static void Action_SetSceneSettingInitialiseForFileLoad(EditorStateSceneSetting scene_setting)
        {
            // Sets the field and the renderer with no trial check and no focus change, unlike
            // ProcessControls_SceneSettingPressed. A value outside the three settings is stored
            // but calls no renderer method.
            activeSceneSetting = scene_setting;

            if (activeSceneSetting == EditorStateSceneSetting.SettingAlien)
            {
                Renderer.UI_SetSceneSetting_Alien();
            }
            else if (activeSceneSetting == EditorStateSceneSetting.SettingEarth)
            {
                Renderer.UI_SetSceneSetting_Earth();
            }
            else if (activeSceneSetting == EditorStateSceneSetting.SettingSterile)
            {
                Renderer.UI_SetSceneSetting_Editor();
            }
        }


        ////////// Active Brush Index methods
        internal static int GetActiveBrushIndex()
        {
            // The active slot's size goes through BrushHelper_BrushToIndex, so a slot at
            // Brush_3MCross reports 2.
            return  EditorState.BrushHelper_BrushToIndex(GetActiveSwapBrush_BrushSize());
        }

        ////////// misc editor stuff
        public static int BrushHelper_BrushToIndex(EditorStateBrush brush)
        {
            // Indexes run 0 to 7 in size order, each cross variant before its square, and
            // BrushHelper_IndexToBrush inverts the mapping exactly for 0..7. An unlisted brush
            // maps to 0, and an out-of-range index maps back to Brush_1M.
            switch (brush)
            {
                case EditorStateBrush.Brush_1M:
                    return 0;
                case EditorStateBrush.Brush_2M:
                    return 1;
                case EditorStateBrush.Brush_3MCross:
                    return 2;
                case EditorStateBrush.Brush_3M:
                    return 3;
                case EditorStateBrush.Brush_4MCross:
                    return 4;
                case EditorStateBrush.Brush_4M:
                    return 5;
                case EditorStateBrush.Brush_5MCross:
                    return 6;
                case EditorStateBrush.Brush_5M:
                    return 7;
                default:
                    return 0;
            }
        }

        public static EditorStateBrush BrushHelper_IndexToBrush(int i_brush)
        {
            switch (i_brush)
            {
                case 0:
                    return EditorStateBrush.Brush_1M;
                case 1:
                    return EditorStateBrush.Brush_2M;
                case 2:
                    return EditorStateBrush.Brush_3MCross;
                case 3:
                    return EditorStateBrush.Brush_3M;
                case 4:
                    return EditorStateBrush.Brush_4MCross;
                case 5:
                    return EditorStateBrush.Brush_4M;
                case 6:
                    return EditorStateBrush.Brush_5MCross;
                case 7:
                    return EditorStateBrush.Brush_5M;
                default:
                    return EditorStateBrush.Brush_1M;
            }
        }

        // pass through these functions to what the name says
        internal static void Action_SetActiveBrushState(int i_brush)
        {
            // Changes the size of the active slot only; an index outside 0..7 becomes Brush_1M
            // through the default case.
            SetActiveSwapBrushBrushSize(BrushHelper_IndexToBrush(i_brush));
        }

        internal static void Action_SetActiveBrushSnappingState(bool doesSnap)
        {
            isBrushSnappingOn = doesSnap;
        }

        internal static void Action_SetActiveBrushSnappingState_Toggle()
        {
            // Flips the flag; Action_SetActiveBrushSnappingState sets it to a given value instead.
            if (isBrushSnappingOn == true)
            {
                isBrushSnappingOn = false;
            }
            else // == false
            {
                isBrushSnappingOn = true;
            }            
        }

        internal static int BrushHelper_ValidateBrushIndex(int i_brush)
        {
            // Bounds the index to 0..7, the eight sizes BrushHelper_IndexToBrush knows: 9 gives 7
            // (Brush_5M) and -2 gives 0.
            i_brush = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i_brush, 0, 7);

            return i_brush;
        }

        internal static void Action_SetActiveSwapBrush_Next()
        {
            // Wraps after the last slot: 0, 1, 2, then back to 0.
            activeSwapBrush = activeSwapBrush + 1;
            if (activeSwapBrush >= NumSwapBrushes)
            {
                activeSwapBrush = 0;
            }
        }


        ////////////// Tools

        internal static void Action_RequestUndo()
        {
            // A shape tool's marker is removed in preference to a canvas undo, so one request does
            // one of the two, not both.
            if (!TryToAppliedToolUndoFirst())
            {
                Canvas.Undo_UndoActions();
            }
        }

        public static bool TryToAppliedToolUndoFirst()
        {
            // Pen is not in this list, so with Pen active an undo always goes to the canvas.
            if ((activeTool == EditorStateTool.Line) ||
                (activeTool == EditorStateTool.Cube) ||
                (activeTool == EditorStateTool.Triangle) ||
                (activeTool == EditorStateTool.Sphere))
            {
                // When a shape tool is active but no markers are on the canvas, this falls through
                // to false and the canvas undo runs instead.
                if (Canvas.voxelTools.ShapeMarkersAreOnTheCanvas())
                {
                    Canvas.voxelTools.RemoveShapeMarker(); // can be considered an undo
                    return true; // no more undo on top of undo please
                }
            }

            return false;
        }

        public static void ClearToolShapeMarkers()
        {
            if (Canvas.voxelTools.ShapeMarkersAreOnTheCanvas())
            {
                Canvas.voxelTools.ClearShapeMarker();
            }
        }

        ////////////// checks
        public static bool IsAnyDrawingToolSelected()
        {
            bool tool_result = false; // no tool selected whatsoever

            // True for the five drawing tools; any other EditorStateTool value gives false.
            if ((EditorState.activeTool == EditorStateTool.Pen) ||
                (EditorState.activeTool == EditorStateTool.Line) ||
                (EditorState.activeTool == EditorStateTool.Cube) ||
                (EditorState.activeTool == EditorStateTool.Triangle) ||
                (EditorState.activeTool == EditorStateTool.Sphere))
            {
                tool_result = true; // any draw tool selected
            }

            return tool_result;
        }

        internal static bool IsCameraInEditorMode()
        {
            bool result = false;

            if (activeCameraMode == EditorStateCameraMode.Editor)
            {
                result = true;
            }
            return result;
        }

        internal static bool IsCameraIn_FunControllerMode()
        {
            bool result = false;

            // Covers AutoView and FreeCamera as well as the four game modes, whereas
            // Game_IsInInterativeGameMode covers only the game modes. Editor and Inactive give
            // false here.
            if ((activeCameraMode == EditorStateCameraMode.AutoView) ||
                (activeCameraMode == EditorStateCameraMode.Drive) ||
                (activeCameraMode == EditorStateCameraMode.Fly) ||
                (activeCameraMode == EditorStateCameraMode.FreeCamera) ||
                (activeCameraMode == EditorStateCameraMode.Spidey) ||
                (activeCameraMode == EditorStateCameraMode.WalkAndJump))
            {
                result = true;
            }
            return result;
        }

        internal static bool IsCameraIn_FlyOrDriveControllerMode()
        {
            bool result = false;

            if ((activeCameraMode == EditorStateCameraMode.Drive) ||
                (activeCameraMode == EditorStateCameraMode.Fly))
            {
                result = true;
            }
            return result;
        }

        // Colour Swatches
        internal static void Action_SetColourSwatch(int i, int j)
        {
            // Selecting a cell makes it the active swatch and copies its colour and pattern into
            // the active swap brush. For a plain cell the pattern is 0; for a preset cell it is
            // the stored W index.
            activeColourSwatch = ConvertColourSwatchPosition(i, j);

            Color target_colour = GetColourSwatchColour(activeColourSwatch);
            int ipattern = GetColourSwatchPatternIndex(activeColourSwatch);
            SetActiveSwapBrushColourAndPattern(target_colour, ipattern);
        }


        internal static void Action_SetActiveColourSwatchColour(Color colour)
        {
            // Preset cells in columns 6 and 7 are left alone, since SetColourSwatchColour would
            // zero their W and turn them into plain pattern 0 cells.
            if (!IsActiveSwatchAPatternBlock())
            {
                SetColourSwatchColour(activeColourSwatch, colour);
            }
        }

        internal static void Action_SetColourSwatchPreview(int i, int j)
        {
            // Reads the cell without selecting it. Only the preview brush and the help text
            // change; activeColourSwatch and the swap brushes stay as they were.
            Color target_colour = GetColourSwatchColour(i, j);
            int ipattern = GetColourSwatchPatternIndex(i, j);
            SetSwapBrushPreviewColourAndPattern(target_colour, ipattern);

            EditorHelpText.SetHelpText_ColourSwatches(i, j);
        }

        internal static int ConvertColourSwatchPosition(int i, int j)
        {
            // Example: (3, 2) gives 2 * 8 + 3 = 19, and (10, 2) is brought to (7, 2) and gives 23,
            // so out-of-grid coordinates land on an edge cell instead of throwing. The literal 8
            // must match NumColourSwatchesAcross.
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, 7); // 7 is a max point for the swatches (zero offset, 8 wide)
            j = EddsXNAPatternsV2.GeneralMathsHelpers.Range(j, 0, 7); // hard coded to 8x8
            return (j * 8) + i;
        }

        internal static Color GetColourSwatchColour(int i, int j) // I J is 2D coordinate,   ICS is array position
        {
            int ics = ConvertColourSwatchPosition(i, j);
            return GetColourSwatchColour(ics);
        }

        internal static Color GetColourSwatchColour(int ics)
        {
            // The index is bounded to 0..63 before reading.
            ics = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ics, 0, colourSwatches.Length - 1);
            Vector4 v = colourSwatches[ics];
            // W holds a pattern index, or 0 for plain cells, so passing it through as alpha would
            // make plain cells fully transparent. Forcing 1 keeps every swatch opaque and keeps
            // the pattern out of the colour.
            v.W = 1.0f; // alpha is always full strength
            return new Color(v);
        }

        public static bool IsActiveSwatchAPatternBlock()
        {
            // Tests only the column, whatever W holds. For example, activeColourSwatch 22 gives 22
            // % 8 = 6, so it counts as a pattern block.
            int x = activeColourSwatch % EditorState.NumColourSwatchesAcross;

            bool is_pattern_block = ((x == 6) || (x == 7));
            return is_pattern_block;
        }

        internal static void SetColourSwatchColour(int ics, Color colour)
        {
            ics = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ics, 0, colourSwatches.Length - 1);
            Vector4 c = colour.ToVector4();
            c.W = 0.0f; // colour swatches do not use W, W is used for patterns
            // The index is bounded to 0..63 before writing; the colour's alpha is discarded along
            // with the W overwrite.
            colourSwatches[ics] = c;
        }

        internal static int GetColourSwatchPatternIndex(int i, int j)
        {
            int ics = ConvertColourSwatchPosition(i, j);
            return GetColourSwatchPatternIndex(ics);
        }

        internal static int GetColourSwatchPatternIndex(int ics)
        {
            ics = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ics, 0, EditorState.colourSwatches.Length - 1);
            // The cast truncates, so a W of 4.0 gives 4 and 4.9 also gives 4. The result is then
            // bounded to 0..15, so a byte of 200 read from a palette record yields 15.
            int result = (int)EditorState.colourSwatches[ics].W;
            result = EddsXNAPatternsV2.GeneralMathsHelpers.Range(result, 0, 15);
            return result;
        }

        // Palette Colour and Pattern Brush Helpers
        internal static BrushSetting GetSwapBrush(int i)
        {
            // The index is bounded to 0..2 before reading, so any int is accepted.
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i];
        }

        /// <summary>
        /// This and the active-slot getters below all bound activeSwapBrush the same way before
        /// reading, so an out-of-range activeSwapBrush reads the nearest slot instead of throwing.
        /// </summary>
        internal static BrushSetting GetActiveSwapBrush()
        {
            int i = activeSwapBrush;
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i];
        }

        internal static EditorStateBrush GetActiveSwapBrush_BrushSize()
        {
            int i = activeSwapBrush;
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i].GetBrushSize();
        }

        internal static int GetActiveSwapBrush_PatternIndex()
        {
            int i = activeSwapBrush;
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i].GetDecodePatternIndex();
        }

        internal static Color GetActiveSwapBrush_Color()
        {
            int i = activeSwapBrush;
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i].GetDecodeColour();
        }

        internal static Vector4 GetActiveSwapBrush_ColorVec4()
        {
            int i = activeSwapBrush;
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            return swapBrushes[i].GetDecodeColourVec4();
        }

        internal static void SetSwapBrushColourAndPattern(int i, Color color, int i_texPattern)
        {
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            swapBrushes[i].SetColourAndPattern(color, i_texPattern);
        }

        internal static void SetSwapBrushBrushSize(int i, EditorStateBrush brush)
        {
            i = EddsXNAPatternsV2.GeneralMathsHelpers.Range(i, 0, (NumSwapBrushes - 1));

            swapBrushes[i].SetBrushSize(brush);
        }


        internal static void SetActiveSwapBrushColourAndPattern(Color color, int i_texPattern)
        {
            // activeSwapBrush is passed as it is; SetSwapBrushColourAndPattern bounds it to 0..2.
            SetSwapBrushColourAndPattern(activeSwapBrush, color, i_texPattern);
        }

        internal static void SetActiveSwapBrushBrushSize(EditorStateBrush brush)
        {
            SetSwapBrushBrushSize(activeSwapBrush, brush); // clamped by the called function
        }

        internal static void SetSwapBrushPreviewColourAndPattern(Color color, int i_texPattern)
        {
            // The preview brush has no index, so nothing is bounded here.
            previewSwapBrush.SetColourAndPattern(color, i_texPattern);
        }

        ///////////////////////// JoystickY axis helper

        // YAxis
        internal static void Action_SetJoystickYAxisState(bool is_inverted)
        {    
            // Sets the flag directly; Action_SetJoystickYAxisState_Toggle flips it, and the
            // settings record persists it.
            isYAxisInverted = is_inverted;
        }

        internal static void Action_SetJoystickYAxisState_Toggle()
        {
            if (isYAxisInverted == true)
            {
                isYAxisInverted = false;
            }
            else // == false
            {
                isYAxisInverted = true;
            }
        }

        /////// JoystickSensitivity

        internal static void Action_SetJoystickSensitivity(EditorJoystickSensitivity joy_sensitivity)
        {
            // Stores the level as given; GetEditor_JoystickSensitivityMultiplier turns it into a
            // multiplier.
            joystickSensitivityLevel = joy_sensitivity;
        }

        internal static void Action_SetJoystickSensitivity_ToggleNext()
        {
            // The order is High, Low, Medium, then High again. A value outside these three, such
            // as one read from the settings record, is left as it is.
            if (joystickSensitivityLevel == EditorJoystickSensitivity.High)
            {
                joystickSensitivityLevel = EditorJoystickSensitivity.Low;
            }
            else if (joystickSensitivityLevel == EditorJoystickSensitivity.Low)
            {
                joystickSensitivityLevel = EditorJoystickSensitivity.Medium;
            }
            else if (joystickSensitivityLevel == EditorJoystickSensitivity.Medium)
            {
                joystickSensitivityLevel = EditorJoystickSensitivity.High;
            }
        }

        internal static float GetEditor_JoystickSensitivityMultiplier()
        {
            float high = 0.6f;
            float low = 0.2f;

            // (0.6 + 0.2) / 2 = 0.4. The same value is also returned when the level is none of the
            // three.
            float medchalc = (high + low) / 2.0f;
            float medium = medchalc;

            float runningtotal = medium;

            if (joystickSensitivityLevel == EditorJoystickSensitivity.High)
            {
                runningtotal = high;
            }
            else if (joystickSensitivityLevel == EditorJoystickSensitivity.Medium)
            {
                runningtotal = medium;
            }
            else if (joystickSensitivityLevel == EditorJoystickSensitivity.Low)
            {
                runningtotal = low;
            }

            return runningtotal;
        }

        /// <summary>
        /// Check Trial Mode status.
        /// </summary>
        public static bool IsInTrialMode()
        {
            return isInTrialMode;
        }

        /// <summary>
        /// Updates the State of the is In Trial Mode switch.
        /// </summary>
        public static void UpdateIsInTrialModeSwitch()
        {
            // The only place trial status is refreshed; until it runs, isInTrialMode keeps the
            // true value set by Initialise.
            isInTrialMode = Guide.IsTrialMode;
        }

        /// <summary>
        /// Load and Save Canvas helpers
        /// </summary>
        
        public static void LoadAndSave_LoadDebug()
        {
            // Slot 99 goes through the same file-name helper as slots 1 to 5, but it is never
            // recorded as the active document.
            LoadAndSave_Load(99);
        }

        public static void LoadAndSave_SaveDebug()
        {
            LoadAndSave_Save(99);
        }

        public static void LoadAndSave_Load(int iLoadSaveNumber)
        {
            // The canvas is reset first, so the file is read into an empty scene. The false
            // argument matches scene saves and differs from the settings load, which passes true.
            Canvas.ResetEverythingSceneForStartup();

            string fileName = LoadSaveHelpers.GetCanvasFilenameFrom(iLoadSaveNumber);
            LoadSaveHelpers.LoadCanvasFile(fileName, false);
        }

        public static bool LoadAndSave_Save(int iLoadSaveNumber)
        {
            string fileName = LoadSaveHelpers.GetCanvasFilenameFrom(iLoadSaveNumber);
            // Returns the helper's success flag; Action_SaveFile_SuccessGotoEdito_FailPopUpWarning
            // uses it to choose between the editor and the no-space warning.
            return LoadSaveHelpers.SaveCanvasFile(fileName, false);
        }

        public static void LoadAndSave_SaveUserAndGameSettings()
        {
            // Settings use the fixed name "SysSet" rather than a numbered slot. Saving goes
            // through a dedicated settings writer, while loading reuses LoadCanvasFile with true
            // as its second argument.
            LoadSaveHelpers.SaveFile_SaveUserAndGameSettings("SysSet");
        }

        public static void LoadAndSave_LoadUserAndGameSettings()
        {
            LoadSaveHelpers.LoadCanvasFile("SysSet", true);
        }

        public static void LoadAndSave_DeleteUserAndGameSettings()
        {
            LoadSaveHelpers.DeleteFile("SysSet");
        }

        /// <summary>
        ///  Serialization file parts
        /// </summary>

        public static void LoadAndSavePart_LoadPalette(BinaryReader fileStream)
        {
            // Reads 64 * 4 = 256 bytes in one call, one RGBW group per swatch in index order. The
            // RGB bytes become 0..1 floats by dividing by 255, while the fourth byte is kept
            // undivided as the pattern index, so byte 7 gives W = 7.0.
            int numEntries = NumColourSwatches;
            byte[] theBuffer = fileStream.ReadBytes(numEntries * 4); // 4 bytes per swatch

            for (int i = 0; i < numEntries; i++)
            {
                int theBufferOffset = i * 4;

                colourSwatches[i] = new Vector4(
                    (((float)theBuffer[theBufferOffset]) / 255.0f),
                    (((float)theBuffer[theBufferOffset + 1]) / 255.0f),
                    (((float)theBuffer[theBufferOffset + 2]) / 255.0f),
                    ((float)theBuffer[theBufferOffset + 3]));
            }
        }

        public static void LoadAndSavePart_SavePalette(BinaryWriter fileStream)
        {
            int numEntries = NumColourSwatches;

            byte[] theBuffer = new byte[numEntries * 4];

            if (theBuffer == null) { return; }

            for (int i = 0; i < numEntries; i++)
            {
                int theBufferOffset = i * 4;

                // Channels are scaled to 0..255 and truncated. So 0.8 becomes 204 and reads back
                // as 0.8, while 0.39 becomes 99 and reads back as about 0.388; a round trip can
                // lower a channel by less than 1/255.
                theBuffer[theBufferOffset] = (byte)(colourSwatches[i].X * 255.0f);
                theBuffer[theBufferOffset + 1] = (byte)(colourSwatches[i].Y * 255.0f);
                theBuffer[theBufferOffset + 2] = (byte)(colourSwatches[i].Z * 255.0f);
                // W is written as a raw byte, so pattern indices 0..15 survive a round trip
                // exactly.
                theBuffer[theBufferOffset + 3] = (byte)(colourSwatches[i].W);
            }

            // Written as one 256-byte block, matching the single ReadBytes call in
            // LoadAndSavePart_LoadPalette.
            fileStream.Write(theBuffer, 0, numEntries * 4);
        }


        /// <summary>
        /// Writes the 49-byte settings record in a fixed order: Int32 101, three zero Int32s, the
        /// invert bool as one byte, the sensitivity Int32, three more zero Int32s, then the sixteen
        /// unlock bools at one byte each. LoadAndSavePart_LoadUserAndGameSettings reads the record
        /// back in exactly this order, so any change must be made in both.
        /// </summary>
        static private bool LoadAndSavePart_SaveUserAndGameSettings_Helper(BinaryWriter fileStream,
            bool invert, int sensitivity,
            bool bl_01_found,
            bool bl_02_found,
            bool bl_03_found,
            bool bl_04_found,
            bool bl_05_found,
            bool bl_06_found,
            bool bl_07_found,
            bool bl_08_found,
            bool bl_09_found,
            bool bl_10_found,
            bool bl_11_found,
            bool bl_12_found,
            bool bl_13_found,
            bool bl_14_found,
            bool bl_15_found,
            bool bl_16_found)
        {
            int dataSection01 = 101; // not really read, just expected to be there

            int dataSection0_unused_01 = 0; // junk values to pad sections so old row structure is retained for back compatible
            int dataSection0_unused_02 = 0;
            int dataSection0_unused_03 = 0;

            bool dataSection2_whatever = invert;

            // 4b
            int dataSection3_whatever = sensitivity;

            // another 12b
            int dataSection0_freesection_1 = 0;
            int dataSection0_freesection_2 = 0;
            int dataSection0_freesection_3 = 0;

            // If the stream cannot be written, false is returned before anything is written.
            if (!fileStream.BaseStream.CanWrite) return false;
            fileStream.Write(dataSection01);
            fileStream.Write(dataSection0_unused_01);
            fileStream.Write(dataSection0_unused_02);
            fileStream.Write(dataSection0_unused_03);

            // BinaryWriter stores a bool as one byte. That is why the record is 49 bytes rather
            // than a multiple of 4, and why the sensitivity Int32 that follows starts at offset
            // 17.
            fileStream.Write(dataSection2_whatever);

            // 4b
            fileStream.Write(dataSection3_whatever);

            // another 12b
            fileStream.Write(dataSection0_freesection_1);
            fileStream.Write(dataSection0_freesection_2);
            fileStream.Write(dataSection0_freesection_3);

            // block unlock states
            fileStream.Write(bl_01_found);
            fileStream.Write(bl_02_found);
            fileStream.Write(bl_03_found);
            fileStream.Write(bl_04_found);
            fileStream.Write(bl_05_found);
            fileStream.Write(bl_06_found);
            fileStream.Write(bl_07_found);
            fileStream.Write(bl_08_found);
            fileStream.Write(bl_09_found);
            fileStream.Write(bl_10_found);
            fileStream.Write(bl_11_found);
            fileStream.Write(bl_12_found);
            fileStream.Write(bl_13_found);
            fileStream.Write(bl_14_found);
            fileStream.Write(bl_15_found);
            fileStream.Write(bl_16_found);

            return true;
        }

        public static bool LoadAndSavePart_SaveUserAndGameSettings(BinaryWriter fileStream)
        {
            // Saves the live invert flag, sensitivity level and unlock flags, casting the
            // sensitivity enum to its integer value.
            return LoadAndSavePart_SaveUserAndGameSettings_Helper(
                fileStream,
                EditorState.isYAxisInverted,
                (int)EditorState.joystickSensitivityLevel,
                EditorState.isBlock_01_Unlocked,
                EditorState.isBlock_02_Unlocked,
                EditorState.isBlock_03_Unlocked,
                EditorState.isBlock_04_Unlocked,
                EditorState.isBlock_05_Unlocked,
                EditorState.isBlock_06_Unlocked,
                EditorState.isBlock_07_Unlocked,
                EditorState.isBlock_08_Unlocked,
                EditorState.isBlock_09_Unlocked,
                EditorState.isBlock_10_Unlocked,
                EditorState.isBlock_11_Unlocked,
                EditorState.isBlock_12_Unlocked,
                EditorState.isBlock_13_Unlocked,
                EditorState.isBlock_14_Unlocked,
                EditorState.isBlock_15_Unlocked,
                EditorState.isBlock_16_Unlocked);
        }

        public static bool LoadAndSavePart_SaveUserAndGameSettings_InitialCreate(BinaryWriter fileStream)
        {
            // Writes false and 1 for invert and sensitivity instead of the current values; the
            // unlock flags still come from the live fields.
            return LoadAndSavePart_SaveUserAndGameSettings_Helper(
                fileStream,
                false,
                1,
                EditorState.isBlock_01_Unlocked,
                EditorState.isBlock_02_Unlocked,
                EditorState.isBlock_03_Unlocked,
                EditorState.isBlock_04_Unlocked,
                EditorState.isBlock_05_Unlocked,
                EditorState.isBlock_06_Unlocked,
                EditorState.isBlock_07_Unlocked,
                EditorState.isBlock_08_Unlocked,
                EditorState.isBlock_09_Unlocked,
                EditorState.isBlock_10_Unlocked,
                EditorState.isBlock_11_Unlocked,
                EditorState.isBlock_12_Unlocked,
                EditorState.isBlock_13_Unlocked,
                EditorState.isBlock_14_Unlocked,
                EditorState.isBlock_15_Unlocked,
                EditorState.isBlock_16_Unlocked);
           
        }

        public static bool LoadAndSavePart_LoadUserAndGameSettings(BinaryReader fileStream)
        {
            // 4 + 12 + 1 + 4 + 12 + 16 = 49 bytes, the size the helper writes. A shorter stream
            // returns false before anything is read, leaving every setting unchanged.
            int fileByteCheck = 49; // total size of the settings record
            if (fileStream.BaseStream.Length < fileByteCheck) return false;
            if (!fileStream.BaseStream.CanRead) return false;

            // The marker and the six padding ints are read only to advance the stream; their
            // values are not checked.
            int dataSection01_ignore = fileStream.ReadInt32();

            int dataSection0_unused_01 = fileStream.ReadInt32();
            int dataSection0_unused_02 = fileStream.ReadInt32();
            int dataSection0_unused_03 = fileStream.ReadInt32();

            // The sensitivity Int32 that follows is cast straight to EditorJoystickSensitivity. If
            // it matches none of High, Medium or Low, GetEditor_JoystickSensitivityMultiplier
            // returns 0.4 for it and the toggle leaves it unchanged.
            EditorState.isYAxisInverted = fileStream.ReadBoolean();

            // 4b
            EditorState.joystickSensitivityLevel = (EditorJoystickSensitivity)fileStream.ReadInt32();

            // another 12b
            int dataSection0_freesection_1 = fileStream.ReadInt32();
            int dataSection0_freesection_2 = fileStream.ReadInt32();
            int dataSection0_freesection_3 = fileStream.ReadInt32();

            // block unlock states
            EditorState.isBlock_01_Unlocked = fileStream.ReadBoolean();
            // Unlock flags are read in 01 to 16 order, matching the write order, and replace
            // whatever ClearBlockUnlockState set.
            EditorState.isBlock_02_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_03_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_04_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_05_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_06_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_07_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_08_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_09_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_10_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_11_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_12_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_13_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_14_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_15_Unlocked = fileStream.ReadBoolean();
            EditorState.isBlock_16_Unlocked = fileStream.ReadBoolean();

            return true;
        }

        /// <summary>
        /// More Bits and Pieces for misc!
        /// </summary>
        public static void UserHasJustPressedStartOnTitleScreen()
        {
            // Settings from "SysSet" are loaded first, so the stored unlock flags and controls are
            // in place before the new scene is built. The camera is then put at its start location
            // once more after the scene exists.
            LoadAndSave_LoadUserAndGameSettings();
            Action_CreateNewScene();
            SceneCamera.SetToStartupLocation();
        }

        /// <summary>
        /// GameVar Score
        /// Primary game score tracker
        /// </summary>
        public static void Game_AddScore(int amount)
        {
            EditorState.GameVars_Score += amount; // can go negative, clamped at point of display
        }

        public static int Game_GetScoreForDisplayOnly()
        {
            int r = EditorState.GameVars_Score;

            // Example: -25 shows as 0 and 123456 shows as 99999, while the stored score stays -25
            // or 123456.
            if (r < 0)
            {
                r = 0;
            }
            else if (r > 99999)
            {
                r = 99999;
            }

            return r;
        }

        /// <summary>
        /// Game_Health
        /// </summary>
        public static void Game_AddOrDecreaseHealth(float amount)
        {
            // After adding, health is bounded to 0..99.9, and only a drop below 0 stops the timer,
            // so landing exactly on 0 leaves it running. Example: 10 plus -15 gives -5, which
            // becomes 0 and stops the timer.
            EditorState.GameVars_Health += amount;

            if (EditorState.GameVars_Health > 99.9f)
            {
                EditorState.GameVars_Health = 99.9f;
            }
            else if (EditorState.GameVars_Health < 0.0f)
            {
                EditorState.GameVars_Health = 0.0f;
                Game_StopTimer();
            }
        }

        public static int Game_GetHealth()
        {
            // The cast truncates toward zero, so 99.9 shows as 99 and 0.5 shows as 0.
            int r = (int)EditorState.GameVars_Health;

            return r;
        }

        /// <summary>
        /// Timer - game version - started and stopped by the timer blocks
        /// </summary>
        public static void Game_StartTimer()
        {
            // Zeroes the count, so a second start call restarts timing from 0 rather than
            // resuming.
            EditorState.GameVars_TimerCount = 0;
            EditorState.GameVars_Timer_IsCounting = true;
        }

        public static void Game_StopTimer()
        {
            // Leaves the count as it is, so the last time stays available for display.
            EditorState.GameVars_Timer_IsCounting = false;
        }

        // called once per update, 1000000 is max counter
        public static void Game_UpdateTimer()
        {
            // Counting stops at 1000000, so the int count cannot overflow however long the timer
            // runs.
            if ((EditorState.GameVars_Timer_IsCounting) && (EditorState.GameVars_TimerCount < 1000000))
            {
                EditorState.GameVars_TimerCount++;
            }
        }

        // packs the timer into a number for display only
        public static int Game_GetTimerForDisplayNotForTiming()
        {
            // Counts of 3 or less are shown as 0, and counts above 18000 are capped. The value is
            // then multiplied by 3.3333 and truncated, and split into three parts: the remainder
            // by 100 in the lowest two digits, (value / 100) % 60 two digits up, and (value / 100)
            // / 60 four digits up.
            float allin_t = EditorState.GameVars_TimerCount;

            if (allin_t <= 3.0f) { allin_t = 0.0f; }                    // zero counter timer                    
            if (allin_t > 18000.0f) { allin_t = 18000.0f; }             // cap the counter
            allin_t = allin_t * 3.3333f;

            // Example: a count of 600 gives 1999.98, truncated to 1999; then 1999 % 100 = 99, 19 %
            // 60 = 19 and 19 / 60 = 0, so the result is 99 + 1900 + 0 = 1999. At the 18000 cap,
            // 59999 gives 99 + 5900 + 90000 = 95999.
            int allin_int = (int)(allin_t);

            // hundredths - 99 max
            int seconds = (allin_int % 100);


            // seconds - 59 max
            int minutes = ((int)(allin_int / 100) % 60);

            // minutes
            int hours = ((int)(allin_int / 100) / 60);

            // final assembly
            int result = seconds + (minutes * 100) + (hours * 10000);

            return result;
        }

        /// <summary>
        /// IsInterativeGame - drawing tools are not allowed while a character mode is selected
        /// </summary>
        internal static bool Game_IsInInterativeGameMode()
        {
            // Only the four game modes count. FreeCamera, AutoView, Editor and any other mode
            // return false here, unlike in IsCameraIn_FunControllerMode.
            switch (activeCameraMode)
            {
                case EditorStateCameraMode.Fly:
                case EditorStateCameraMode.WalkAndJump:
                case EditorStateCameraMode.Drive:
                case EditorStateCameraMode.Spidey:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// GameVar Undo 
        /// </summary>
        private static void Game_ResetUndoCountAndOtherGameVariables()
        {
            // ResetGameVars also restores health to 99.9 and stops the timer, so each entry into a
            // game mode starts from fresh values.
            EditorState.ResetGameVars();
        }

        public static void Game_UndosForGameModeAreRequired()
        {
            // Stays true until the next ResetGameVars, which runs on entering a game mode or from
            // Initialise.
            EditorState.GameVars_UndosRequired = true;
        }

        public static bool Game_AreUndosForGameModeRequired()
        {
            return EditorState.GameVars_UndosRequired;
        }

        /// <summary>
        /// Blocktype Unlock Checks
        /// </summary>
        internal static bool IsBlockTypeUnlocked(int i, int j) // helper for ui
        {
            // anything in the first 6 columns is always unlocked
            if ((i >= 0) && (i <= 5) && (j >= 0) && (j <= 7))
            {
                return true;
            }

            // Rows 0 to 7 of column 6 map to MudAndGrass, Mud, Cobbles, WoodPlanks, Bricks, Stone,
            // Sand and Bark. Coordinates matched by neither column block fall through to false.
            // Example: (6, 5) checks Stone, which ClearBlockUnlockState leaves locked.
            if (i == 6)
            {
                if (j == 0)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.MudAndGrass);
                }
                else if (j == 1)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Mud);
                }
                else if (j == 2)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Cobbles);
                }
                else if (j == 3)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.WoodPlanks);
                }
                else if (j == 4)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bricks);
                }
                else if (j == 5)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Stone);
                }
                else if (j == 6)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Sand);
                }
                else if (j == 7)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bark);
                }
            }
            else if (i == 7)
            {
                // Rows 0 to 7 of column 7 map to Leaves, TimerStart, TimerStop, Trampoline,
                // Health_Increase, Health_Drain, Score_SmallIncrease and Score_LargeIncrease.
                if (j == 0)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Leaves);
                }
                else if (j == 1)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStart);
                }
                else if (j == 2)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStop);
                }
                else if (j == 3)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Trampoline);
                }
                else if (j == 4)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Increase);
                }
                else if (j == 5)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Drain);
                }
                else if (j == 6)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_SmallIncrease);
                }
                else if (j == 7)
                {
                    return BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_LargeIncrease);
                }
            }    

            // not found - default to locked
            return false;
        }

        internal static bool IsBlockTypeAPatternedType(int i, int j) // helper for ui
        {
            // anything in the first 6 columns is a plain colour
            if ((i >= 0) && (i <= 5) && (j >= 0) && (j <= 7))
            {
                // Only cells inside columns 0..5 and rows 0..7 count as plain. Everything else,
                // including off-grid coordinates such as (2, 9), reports patterned.
                return false;
            }

            return true; // patterned block
        }

        internal static bool BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap blocktype) // return the unlock flag specified from the enumeration
        {
            // Uses the same flag order as BlockType_UnlockBlock and the settings record.
            switch (blocktype)
            {
                case CanvasBlockTypeNameReMap.MudAndGrass:
                    return isBlock_01_Unlocked;
                case CanvasBlockTypeNameReMap.Mud:
                    return isBlock_02_Unlocked;
                case CanvasBlockTypeNameReMap.Cobbles:
                    return isBlock_03_Unlocked;
                case CanvasBlockTypeNameReMap.WoodPlanks:
                    return isBlock_04_Unlocked;
                case CanvasBlockTypeNameReMap.Bricks:
                    return isBlock_05_Unlocked;
                case CanvasBlockTypeNameReMap.Stone:
                    return isBlock_06_Unlocked;
                case CanvasBlockTypeNameReMap.Sand:
                    return isBlock_07_Unlocked;
                case CanvasBlockTypeNameReMap.Bark:
                    return isBlock_08_Unlocked;
                case CanvasBlockTypeNameReMap.Leaves:
                    return isBlock_09_Unlocked;
                case CanvasBlockTypeNameReMap.TimerStart:
                    return isBlock_10_Unlocked;
                case CanvasBlockTypeNameReMap.TimerStop:
                    return isBlock_11_Unlocked;
                case CanvasBlockTypeNameReMap.Trampoline:
                    return isBlock_12_Unlocked;
                case CanvasBlockTypeNameReMap.Health_Increase:
                    return isBlock_13_Unlocked;
                case CanvasBlockTypeNameReMap.Health_Drain:
                    return isBlock_14_Unlocked;
                case CanvasBlockTypeNameReMap.Score_SmallIncrease:
                    return isBlock_15_Unlocked;
                case CanvasBlockTypeNameReMap.Score_LargeIncrease:
                    return isBlock_16_Unlocked;
                case CanvasBlockTypeNameReMap.PlainBlockPattern:
                    // PlainBlockPattern and any type without a flag count as unlocked.
                    // PlainBlockPattern is also what BlockType_GetBlockTypeThatIsStillLocked
                    // returns once every flag is set.
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Blocktype Explore and Buy Mode
        /// </summary>
        internal static void BlockType_UnlockBlock(CanvasBlockTypeNameReMap blocktype)
        {
            // Only ever sets flags to true; a flag returns to false only through
            // ClearBlockUnlockState or a settings load. PlainBlockPattern and other types reach
            // the default case and change nothing.
            switch (blocktype)
            {
                case CanvasBlockTypeNameReMap.MudAndGrass:
                    isBlock_01_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Mud:
                    isBlock_02_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Cobbles:
                    isBlock_03_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.WoodPlanks:
                    isBlock_04_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Bricks:
                    isBlock_05_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Stone:
                    isBlock_06_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Sand:
                    isBlock_07_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Bark:
                    isBlock_08_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Leaves:
                    isBlock_09_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.TimerStart:
                    isBlock_10_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.TimerStop:
                    isBlock_11_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Trampoline:
                    isBlock_12_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Health_Increase:
                    isBlock_13_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Health_Drain:
                    isBlock_14_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Score_SmallIncrease:
                    isBlock_15_Unlocked = true;
                    break;
                case CanvasBlockTypeNameReMap.Score_LargeIncrease:
                    isBlock_16_Unlocked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks MudAndGrass first, then TimerStop, then Mud through Score_LargeIncrease in the
        /// order below. With the ClearBlockUnlockState defaults, MudAndGrass is unlocked and
        /// TimerStop is locked, so TimerStop is returned. When all sixteen are unlocked, the result
        /// is PlainBlockPattern.
        /// </summary>
        internal static CanvasBlockTypeNameReMap BlockType_GetBlockTypeThatIsStillLocked()
        {
            // scans across the list and returns the first one that is still locked

            if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.MudAndGrass))
            {
                return CanvasBlockTypeNameReMap.MudAndGrass;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStop))
            {
                return CanvasBlockTypeNameReMap.TimerStop;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Mud))
            {
                return CanvasBlockTypeNameReMap.Mud;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Cobbles))
            {
                return CanvasBlockTypeNameReMap.Cobbles;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.WoodPlanks))
            {
                return CanvasBlockTypeNameReMap.WoodPlanks;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bricks))
            {
                return CanvasBlockTypeNameReMap.Bricks;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Stone))
            {
                return CanvasBlockTypeNameReMap.Stone;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Sand))
            {
                return CanvasBlockTypeNameReMap.Sand;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bark))
            {
                return CanvasBlockTypeNameReMap.Bark;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Leaves))
            {
                return CanvasBlockTypeNameReMap.Leaves;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStart))
            {
                return CanvasBlockTypeNameReMap.TimerStart;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Trampoline))
            {
                return CanvasBlockTypeNameReMap.Trampoline;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Increase))
            {
                return CanvasBlockTypeNameReMap.Health_Increase;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Drain))
            {
                return CanvasBlockTypeNameReMap.Health_Drain;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_SmallIncrease))
            {
                return CanvasBlockTypeNameReMap.Score_SmallIncrease;
            }
            else if (!BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_LargeIncrease))
            {
                return CanvasBlockTypeNameReMap.Score_LargeIncrease;
            }
            else
            {
                return CanvasBlockTypeNameReMap.PlainBlockPattern;
            }
        }

        // helper sorting out what pattern and what colour is required for a given block type
        public static void BlockType_GetBlockTypeColourAndPattern(CanvasBlockTypeNameReMap blocktype, ref Vector4 rgb, ref int ipattern)
        {
            // The defaults are white with W at 1 and a pattern equal to the enum's integer value;
            // only the four cases that set texture_pattern override the pattern. Unlike
            // GetPresetColourSwatch, W here is always 1, and the pattern comes back separately
            // through ipattern.
            Vector4 colour_preset = new Vector4(1f, 1f, 1f, 1f);
            int      texture_pattern = (int)blocktype;

            switch (blocktype)
            {
                case CanvasBlockTypeNameReMap.MudAndGrass: // isBlock_01_Unlocked  // MudAndGrass Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);        // yes the colour has to be set but gets overidden anyway by the flag code that forces the colour to the grass/mud colours for the pattern
                    break;
                case CanvasBlockTypeNameReMap.Mud:                              // isBlock_02_Unlocked     // Mud Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Cobbles:                         // isBlock_03_Unlocked     // Cobbles Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.WoodPlanks:                      // isBlock_04_Unlocked     // WoodPlanks Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Bricks:                          // isBlock_05_Unlocked     // Bricks Block
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Stone:                             // isBlock_06_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Sand:                              // isBlock_07_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Bark:                             // isBlock_08_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Leaves:                       // isBlock_09_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.TimerStart:                        // isBlock_10_Unlocked
                    colour_preset = new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
                    // TimerStart and TimerStop share pattern 7 and are told apart by green versus
                    // red.
                    texture_pattern = 7;
                    break;
                case CanvasBlockTypeNameReMap.TimerStop:                               // isBlock_11_Unlocked
                    colour_preset = new Vector4(1.0f, 0.0f, 0.0f, 1.0f);
                    texture_pattern = 7;
                    break;
                case CanvasBlockTypeNameReMap.Trampoline:                      // isBlock_12_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Health_Increase:                       // isBlock_13_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Health_Drain:                      // isBlock_14_Unlocked
                    colour_preset = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case CanvasBlockTypeNameReMap.Score_SmallIncrease:                        // isBlock_15_Unlocked
                    Color colour_raw_05 = Color.Silver;
                    colour_preset = new Vector4(colour_raw_05.ToVector3(), 1.0f);
                    // Both score types use pattern 11 and differ only in colour: silver for the
                    // small increase, gold for the large.
                    texture_pattern = 11;
                    break;
                case CanvasBlockTypeNameReMap.Score_LargeIncrease:                    // isBlock_16_Unlocked
                    colour_preset = new Vector4(Color.Gold.ToVector3(), 1.0f);
                    texture_pattern = 11;
                    break;
            }

            // final results
            rgb = colour_preset;
            // Both ref outputs are always assigned, so their incoming values are ignored. An
            // unlisted type returns white, with its own integer value as the pattern.
            ipattern = texture_pattern;
        }

        // the state of unlock based from original texture colour and pattern
        public static bool BlockType_IsBlockTypeUnlocked(Vector4 rgb, int ipattern, ref bool is_a_pattern_block)
        {
            // The block type is recovered from colour and pattern together, which matters for
            // pairs that share a pattern, such as the timer and score blocks.
            CanvasBlockTypeNameReMap target_block_type = CanvasBlockTypeHelper.IdentifyBlockType(rgb, ipattern);

            // The ref flag is assigned on every call before the unlock state is looked up.
            is_a_pattern_block = CanvasBlockTypeHelper.IsPatternBlockType(target_block_type);

            bool r = BlockType_IsBlockUnlocked(target_block_type);

            return r;
        }



        /// <summary>
        /// Set the current working file - typically as set when a save/load operation to a certain block file happens
        /// </summary>
        /// <param name="file_num"></param>
        private static void SetActiveDocument(int file_num)
        {
            // Slots 1 to 5 select File1 to File5; any other number clears the document to
            // NoFileSpecified.
            if (file_num == 1)
            {
                currentfileInUse = EditorActiveFile.File1;
            }
            else if (file_num == 2)
            {
                currentfileInUse = EditorActiveFile.File2;
            }
            else if (file_num == 3)
            {
                currentfileInUse = EditorActiveFile.File3;
            }
            else if (file_num == 4)
            {
                currentfileInUse = EditorActiveFile.File4;
            }
            else if (file_num == 5)
            {
                currentfileInUse = EditorActiveFile.File5;
            }
            else
            {
                currentfileInUse = EditorActiveFile.NoFileSpecified;
            }
        }

        /// <summary>
        /// Gets the number of the currently in use document
        /// </summary>
        /// <returns></returns>
        private static int GetActiveDocumentNumber()
        {
            // Returns the enum's integer value, which FileSave passes on as the slot number. A
            // save therefore reaches the slot SetActiveDocument recorded only when File1 to File5
            // have the values 1 to 5.
            return (int)currentfileInUse;
        }
    }

}
