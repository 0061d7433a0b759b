/*
 * Holds the single help string shown on the editor's controller info screen, plus a short-lived
 * quick message that can override it. Each regular SetHelpText_ method overwrites currentHelpText
 * with a fixed string. The SetHelpTextForWindowControls_ methods and SetHelpText_ColourSwatches
 * pick which text to apply from the focused control or swatch cell, sometimes checking trial mode
 * or block unlock state in EditorState. Quick messages keep their own text and countdown and leave
 * currentHelpText alone, so once the countdown runs out GetHelpText falls back to whatever the
 * last regular setter left. GetHelpText is also the only place the countdown ticks.
 */
namespace VelsaTix
{
    /// <summary>
    /// This class simply has a bunch of functions where each function is a different help message for the controller info screen in the in-game editor.
    /// The thing that uses these functions is the UIHelpRenderer, you just call the relevant function (e.g. SetHelpText_Tools_Pen) when you need the help screen updated.
    /// </summary>
    public static class EditorHelpText
    {
        /// <summary>
        /// The regular help text; every non-quick setter replaces it outright and nothing ever
        /// appends to it.
        /// </summary>
        private static string currentHelpText;

        // pants hack
        private static int quickMessageTimer;
        /// <summary>
        /// Text shown while quickMessageTimer is above zero; it is kept after the timer expires but
        /// is not shown again until a new quick message resets the timer.
        /// </summary>
        private static string quickMessageHelpText;

        /// <summary>
        /// Runs once before the class is first used, so no quick message is pending at start.
        /// </summary>
        static EditorHelpText()
        {
            quickMessageTimer = 0;
            currentHelpText = " ";
            quickMessageHelpText = " ";
            // Called last so the starting text is the controller prompt rather than the single
            // space assigned just above.
            SetHelpText_ControllerInfo();
        }

        #region quick message hack junk


        /// <summary>
        /// Ticks the quick message countdown before choosing, so each call both reads and advances
        /// it. Example: after a 30 tick quick message is set, calls 1 to 29 return the quick
        /// message (timer 29 down to 1) and call 30 returns currentHelpText. Calling this more than
        /// once per frame shortens quick messages by the same factor.
        /// </summary>
        public static string GetHelpText()
        {
            UpdateQuickMessageTimer();

            if (ShouldShowQuickMessageTimerInstead())
            {
                return quickMessageHelpText;
            }
            else
            {
                return currentHelpText;
            }
        }

        /// <summary>
        /// Decrements once per call and clamps at zero, so an idle timer stays at 0 rather than
        /// counting down without end however often GetHelpText runs.
        /// </summary>
        private static void UpdateQuickMessageTimer()
        {
            quickMessageTimer--;

            if (quickMessageTimer < 0)
            {
                quickMessageTimer = 0;
            }
        }

        /// <summary>
        /// Strictly greater than zero, so a timer of exactly 0 always yields currentHelpText.
        /// </summary>
        private static bool ShouldShowQuickMessageTimerInstead()
        {
            return (quickMessageTimer > 0);
        }

        #endregion
        
        /// <summary>
        /// used for short specific messages, e.g. "Cannot undo!", "Block is locked!"
        /// </summary>
        /// <param name="message"></param>
        private static void SetQuickMessageTimer_DefaultLength(string message)
        {
            // 30 ticks of the countdown; because GetHelpText decrements before checking, the
            // message is visible for 29 calls.
            const int defaultQuickMessageTimerLength = 30;
            SetQuickMessageTimerAndString(defaultQuickMessageTimerLength, message);
        }

        /// <summary>
        /// Replaces any quick message already running instead of queuing it, and resets the
        /// countdown to nframes even if the old one had longer left. A zero or negative nframes
        /// shows nothing, since the next GetHelpText clamps it to 0 before the check.
        /// </summary>
        private static void SetQuickMessageTimerAndString(int nframes, string message)
        {
            quickMessageTimer = nframes;
            quickMessageHelpText = message;
        }

        /// <summary>
        /// Also the text installed by the static constructor.
        /// </summary>
        public static void SetHelpText_ControllerInfo()
        {
            currentHelpText = "Press ~ for controller information.\nPress the D-Pad to get to the menus.";
        }

        public static void SetHelpText_Buttons_ABXY()
        {
            currentHelpText = "Buttons  A{ B| X} Y~";
        }

        /// <summary>
        /// Writes a single space, the same value SetHelpText_ writes.
        /// </summary>
        public static void SetHelpText_Empty()
        {
            currentHelpText = " ";
        }

        public static void SetHelpText_Tools_Pen()
        {
            currentHelpText = "Press or hold the Right or Left Trigger to place or remove blocks\r\nwith the current brush settings.";
        }

        public static void SetHelpText_Tools_Line()
        {
            currentHelpText = "Press the Right Trigger to place a marker for the start of the line, then\r\npress it once again to draw the line. Left Trigger will erase the line.";
        }

        public static void SetHelpText_Tools_Triangle()
        {
            currentHelpText = "Press the Right Trigger 3 times to mark out and draw a triangle, you\r\ncan press Back to remove a marker. Left Trigger erases the triangle.";
        }

        public static void SetHelpText_Tools_Cube()
        {
            currentHelpText = "Press the Right Trigger twice to mark out and draw the Cube, you\r\ncan press Back to remove a marker. Left Trigger erases the Cube.";
        }

        public static void SetHelpText_Tools_Sphere()
        {
            currentHelpText = "Press the Trigger twice, once for the center point, then another time to\r\nmark the outside. Right Trigger draws, Left Trigger erases the Sphere.";
        }

        public static void SetHelpText_Camera_FreeCam()
        {
            currentHelpText = "This camera mode allows you to view your scene without the menus\r\non screen. For controls, see page 2 of controller information";
        }

        public static void SetHelpText_Camera_AutoCam()
        {
            currentHelpText = "This camera mode orbits the scene automatically, you can adjust the\r\ndistance and angle. For controls, see page 3 of controller information";
        }

        public static void SetHelpText_Camera_FlyCam()
        {
            currentHelpText = "This camera mode allows you to control the camera like an airplane.\r\nFor controls, see page 4 of controller information";
        }

        public static void SetHelpText_Camera_WalkCam()
        {
            currentHelpText = "This camera mode allows you to control the camera as if you are a\r\nlittle man that can walk and jump. See page 5 of controller information";
        }

        public static void SetHelpText_Camera_DriveCam()
        {
            currentHelpText = "This camera mode allows you to control the camera like a car.\r\nFor controls, see page 6 of controller information";
        }

        public static void SetHelpText_Camera_SpiderCam()
        {
            currentHelpText = "Adds spider shot and the ability to climb walls to Walk Cam.\r\nFor controls, see page 7 of controller information";
        }

        public static void SetHelpText_Setting_Earth()
        {
            currentHelpText = "Sets evening sunset lighting and background.";
        }

        public static void SetHelpText_Setting_Alien()
        {
            currentHelpText = "Sets an alien world background and lighting to the scene.";
        }

        public static void SetHelpText_Setting_Editor()
        {
            currentHelpText = "Removes the background and ocean, and sets the lighting for easier\r\nediting.";
        }

        public static void SetHelpText_()
        {
            currentHelpText = " ";
        }

        public static void SetHelpText_File_Save()
        {
            currentHelpText = "Saves over the currently active file.";
        }
        public static void SetHelpText_File_SaveAs()
        {
            currentHelpText = "Allows you to select a file to save over.";
        }
        public static void SetHelpText_File_Load()
        {
            currentHelpText = "Allows you to select a file to load, or generate a new terrain or city.";
        }
        public static void SetHelpText_File_Close()
        {
            currentHelpText = "Closes the current scene and opens a new one.";
        }
        public static void SetHelpText_File_Exit()
        {
            currentHelpText = "Exit program, make sure all your files are saved!";
        }
        /// <summary>
        /// Private: reached only through SetHelpTextForWindowControls_SaveWindow, which uses it for
        /// all five save slots.
        /// </summary>
        private static void SetHelpText_Save_General()
        {
            currentHelpText = "Select a file that you wish to save over.\r\n{Save   |Cancel.";
        }
        /// <summary>
        /// Private: reached only through SetHelpTextForWindowControls_LoadWindow, which uses it for
        /// both generate options and all five load slots.
        /// </summary>
        private static void SetHelpText_Load_General()
        {
            currentHelpText = "Select a file that you wish to load, or generate a new terrain or city\r\n{Load   |Cancel.";
        }

        public static void SetHelpText_Brushes_General()
        {
            currentHelpText = "Select brush size and snap setting.";
        }

        public static void SetHelpText_Brushes_Snap()
        {
            currentHelpText = "Snap setting determines whether the cursor automatically\r\ntries to snap onto the closest block you are looking at directly.";
        }


        /// <summary>
        /// Differs from the CannotSetToSwatch variant only by its last sentence about the swatch;
        /// the caller decides which of the two applies.
        /// </summary>
        public static void SetHelpText_ColourPicker_General_CanSetToSwatch()
        {
            currentHelpText = "Left Stick changes brightness and saturation, Right Stick changes hue.\r\nPress { to set the brush color.    Press ~ to set the swatch color.";
        }

        public static void SetHelpText_ColourPicker_General_CannotSetToSwatch()
        {
            currentHelpText = "Left Stick changes brightness and saturation, Right Stick changes hue.\r\nPress { to set the brush color.";
        }

        /// <summary>
        /// Quick message with a 60 tick countdown, so it overrides the regular text for 59
        /// GetHelpText calls without altering currentHelpText.
        /// </summary>
        public static void SetHelpText_ColourPicker_CannotSetAColourToAPatternBlock()
        {
            SetQuickMessageTimerAndString(60, "You cannot set a color to a pattern block.");
        }

        /// <summary>
        /// Uses the default 30 tick length.
        /// </summary>
        public static void SetHelpText_AddQuickMessage_CantUndo()
        {
            SetQuickMessageTimer_DefaultLength("Cannot Undo!");
        }

        /// <summary>
        /// Longest quick message here at 90 ticks, to leave time for its two lines.
        /// </summary>
        internal static void SetHelpText_AddQuickMessage_MustUnlockBlockFirst()
        {
            SetQuickMessageTimerAndString(90, "You must unlock this block before you can pick it.\nTry bumping into it in Fly, Walk, Drive or Spider Cam mode.");
        }

        /// <summary>
        /// Passes 30 explicitly, the same length SetQuickMessageTimer_DefaultLength uses.
        /// </summary>
        internal static void SetHelpText_AddQuickMessage_BlockLocked()
        {
            SetQuickMessageTimerAndString(30, "Locked!");
        }

        /// <summary>
        /// Unlike the purchase prompt below, this replaces the regular text and stays until another
        /// setter runs.
        /// </summary>
        public static void SetHelpText_UnavailableInTrial()
        {
            currentHelpText = "This feature is not available in trial mode.";
        }

        internal static void SetHelpText_AddQuickMessage_PurchaseToUnlockFeature()
        {
            SetQuickMessageTimerAndString(60, "Purchase the game to unlock this feature.");
        }
        

        /// <summary>
        /// Maps the control focused in the editor tools window to its help text. The Alien setting
        /// and Drive camera first check EditorState.IsInTrialMode and show the trial notice
        /// instead; any controlID not listed leaves the current text unchanged, so the previous
        /// control's help stays up.
        /// </summary>
        public static void SetHelpTextForWindowControls_EditorToolsWindow(UIControlID controlID)
        {
            if (controlID == UIControlID.Pen)
            {
                SetHelpText_Tools_Pen();
            }
            else if (controlID == UIControlID.Line)
            {
                SetHelpText_Tools_Line();
            }
            else if (controlID == UIControlID.Triangle)
            {
                SetHelpText_Tools_Triangle();
            }
            else if (controlID == UIControlID.Cube)
            {
                SetHelpText_Tools_Cube();
            }
            else if (controlID == UIControlID.Sphere)
            {
                SetHelpText_Tools_Sphere();
            }
            else if (controlID == UIControlID.SettingAlien)
            {
                // Checked each time the control's help is set, so the text follows the trial state
                // at that moment.
                if (EditorState.IsInTrialMode())
                {
                    SetHelpText_UnavailableInTrial();
                }
                else
                {
                    SetHelpText_Setting_Alien();
                }
            }
            else if (controlID == UIControlID.SettingEarth)
            {
                SetHelpText_Setting_Earth();
            }
            else if (controlID == UIControlID.SettingSterile)
            {
                SetHelpText_Setting_Editor();
            }
            else if (controlID == UIControlID.FreeCamera)
            {
                SetHelpText_Camera_FreeCam();
            }
            else if (controlID == UIControlID.AutoView)
            {
                SetHelpText_Camera_AutoCam();
            }
            else if (controlID == UIControlID.Fly)
            {
                SetHelpText_Camera_FlyCam();
            }
            else if (controlID == UIControlID.WalkAndJump)
            {
                SetHelpText_Camera_WalkCam();
            }
            else if (controlID == UIControlID.Drive)
            {
                if (EditorState.IsInTrialMode())
                {
                    SetHelpText_UnavailableInTrial();
                }
                else
                {
                    SetHelpText_Camera_DriveCam();
                }
            }
            else if (controlID == UIControlID.Spidey)
            {
                SetHelpText_Camera_SpiderCam();
            }
        }

        /// <summary>
        /// Any controlID other than the five file actions leaves the current text unchanged.
        /// </summary>
        public static void SetHelpTextForWindowControls_FileWindow(UIControlID controlID)
        {
            if (controlID == UIControlID.FileSave)
            {
                SetHelpText_File_Save();
            }
            else if (controlID == UIControlID.FileSaveAs)
            {
                SetHelpText_File_SaveAs();
            }
            else if (controlID == UIControlID.FileLoad)
            {
                SetHelpText_File_Load();
            }
            else if (controlID == UIControlID.FileClose)
            {
                SetHelpText_File_Close();
            }
            else if (controlID == UIControlID.FileExit)
            {
                SetHelpText_File_Exit();
            }
        }

        /// <summary>
        /// All five save slots share one message; other IDs leave the text as it was.
        /// </summary>
        public static void SetHelpTextForWindowControls_SaveWindow(UIControlID controlID)
        {
            if (controlID == UIControlID.SaveAs_File1)
            {
                SetHelpText_Save_General();
            }
            else if (controlID == UIControlID.SaveAs_File2)
            {
                SetHelpText_Save_General();
            }
            else if (controlID == UIControlID.SaveAs_File3)
            {
                SetHelpText_Save_General();
            }
            else if (controlID == UIControlID.SaveAs_File4)
            {
                SetHelpText_Save_General();
            }
            else if (controlID == UIControlID.SaveAs_File5)
            {
                SetHelpText_Save_General();
            }
        }

        /// <summary>
        /// The two generate options and the five load slots all map to the same message; other IDs
        /// change nothing.
        /// </summary>
        public static void SetHelpTextForWindowControls_LoadWindow(UIControlID controlID)
        {
            if (controlID == UIControlID.Load_NewTerrain)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_NewCity)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_File1)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_File2)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_File3)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_File4)
            {
                SetHelpText_Load_General();
            }
            else if (controlID == UIControlID.Load_File5)
            {
                SetHelpText_Load_General();
            }
        }

        /// <summary>
        /// Chooses the help text for swatch cell (i, j). Cells with i from 0 to 5 and j from 0 to 7
        /// are plain colours; i of 6 or 7 are block types, each described only if EditorState
        /// reports it unlocked, otherwise the locked message stays. Indices outside these ranges
        /// also end with the locked message.
        /// </summary>
        internal static void SetHelpText_ColourSwatches(int i, int j)
        {
            // pants hack ... actually since we don't have word wrap code we can't really write a paragraph of text here
            // even if we wanted to
            // so we will have to break each message into different rows of text hackily?
            // note for i: 0 or 7 is vertical (and 7 is the top swatch), note for j: 0 is left (and 7 is the right)

            // row 0:	0, 0	1, 0	2, 0	3, 0	4, 0	5, 0
            // row 1:	0, 1	1, 1	2, 1	3, 1	4, 1	5, 1
            // row 2:	0, 2	1, 2	2, 2	3, 2	4, 2	5, 2
            // row 3:	0, 3	1, 3	2, 3	3, 3	4, 3	5, 3
            // row 4:	0, 4	1, 4	2, 4	3, 4	4, 4	5, 4
            // row 5:	0, 5	1, 5	2, 5	3, 5	4, 5	5, 5
            // row 6:	0, 6	1, 6	2, 6	3, 6	4, 6	5, 6
            // row 7:	0, 7	1, 7	2, 7	3, 7	4, 7	5, 7
            // row 8:	6, 0	7, 0
            // row 9:	6, 1	7, 1
            // row 10:	6, 2	7, 2
            // row 11:	6, 3	7, 3
            // row 12:	6, 4	7, 4
            // row 13:	6, 5	7, 5
            // row 14:	6, 6	7, 6
            // row 15:	6, 7	7, 7

            string text_lockedMessage = "This block is still locked, try loading a new city or terrain and then\nfinding them using the Fly, Walk, Drive or Spider Cam mode.";

            currentHelpText = "i = " + i + ", j = " + j;
            // Default for every case below that does not overwrite it: a locked block type, or any
            // i, j outside the grid. Example: (6, 2) with Cobbles still locked matches its branch,
            // fails the unlock check and keeps this text.
            currentHelpText = text_lockedMessage;
            
            // Colour cells; this check is separate from the chain below, but that chain only
            // matches i of 6 or 7, so the two never both assign.
            if (i >= 0 && i <= 5 && j >= 0 && j <= 7)
            {
                currentHelpText = "Move the cursor over a color then press { to use it.\nPress ~ to go to the Color Picker window with this color selected.";
            }
            // Each branch names one block type; the unlock check means a cell's text switches from
            // the locked message to the block description once EditorState reports that type
            // unlocked, with no unlock state kept in this class.
            if (i == 6 && j == 0)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.MudAndGrass))
                {
                    currentHelpText = "Grass and Mud Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 1)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Mud))
                {
                    currentHelpText = "Mud Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 2)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Cobbles))
                {
                    currentHelpText = "Cobble Stone Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 3)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.WoodPlanks))
                {
                    currentHelpText = "Wood Planks Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 4)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bricks))
                {
                    currentHelpText = "Brick Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 5)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Stone))
                {
                    currentHelpText = "Stone Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 6)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Sand))
                {
                    currentHelpText = "Sand Block.\nPress { to select it for use.";
                }
            }
            else if (i == 6 && j == 7)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Bark))
                {
                    currentHelpText = "Bark Block.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 0)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Leaves))
                {
                    currentHelpText = "Leaves Block.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 1)
            {
                // From here the i = 7 cells cover gameplay blocks whose text notes a camera-mode
                // effect; they follow the same locked-or-described pattern.
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStart))
                {
                    currentHelpText = "Timer Start Block, starts the timer in certain Camera modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 2)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.TimerStop))
                {
                    currentHelpText = "Timer Stop Block, stops the timer in certain Camera modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 3)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Trampoline))
                {
                    currentHelpText = "Trampoline Block, has special properties in certain Camera modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 4)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Increase))
                {
                    currentHelpText = "Heart Block, increases your health in certain Camera modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 5)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Drain))
                {
                    currentHelpText = "Lightning Block, decreases your health in certain modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 6)
            {
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_SmallIncrease))
                {
                    currentHelpText = "Score Block, adds a small amount of score in certain Camera modes.\nPress { to select it for use.";
                }
            }
            else if (i == 7 && j == 7)
            {
                // Last cell of the 8 by 8 grid; any other i, j falls back to the locked message
                // set above.
                if (EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_LargeIncrease))
                {
                    currentHelpText = "Score Block, adds a large amount of score in certain Camera modes.\nPress { to select it for use.";
                }
            }
        }
    }
}
