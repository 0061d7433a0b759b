/*
 * Drives the File menu, its Save and Load windows and the controller settings window through the
 * fixture's pad, as a user would. It checks the save slots, generated scenes, confirm prompts and
 * settings file that result. PickMenuItem presses up to the top and then down the given number of
 * times, so the constants below are item positions counted from the top. File sizes are read from
 * isolated storage, and the slot in use from a private field of EditorState. The Exit test alone
 * starts a separate game process, because confirming Exit ends the program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The file and settings jobs, with the game's files under the fixture's HOME.</summary>
    [Collection("Game")]
    public class FileTests
    {
        readonly GameFixture game;

        public FileTests(GameFixture game)
        {
            this.game = game;
        }

        // File window items.
        const int Save = 0, SaveAs = 1, Load = 2, Close = 3, Exit = 4;
        // Load window items.
        const int NewTerrain = 0, NewCity = 1, LoadSlot1 = 2;

        /// <summary>
        /// Returns -1 when no file of that name exists, so a missing save is told apart from a
        /// short one.
        /// </summary>
        static long FileLength(string name)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(name))
                    return -1;
                using (Stream s = store.OpenFile(name, FileMode.Open))
                    return s.Length;
            }
        }

        EditorActiveFile FileInUse()
        {
            // The slot in use is a private static field of EditorState, read by reflection on the
            // game thread.
            return game.Run(() => (EditorActiveFile)typeof(EditorState).GetField("currentfileInUse", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        void Paint(int blocks)
        {
            game.Run(() =>
            {
                // Block i goes to (10 + i, 1, 10) with red i / 10 and pattern i % 16, so block 3
                // sits at (13, 1, 10) with red 0.3 and pattern 3; each call starts again at x 10,
                // landing on cells an earlier call filled.
                for (int i = 0; i < blocks; i++)
                    Canvas.AddVoxel(10 + i, 1, 10, new Vector4(i / 10f, 0.5f, 1, 1), i % 16);
                return 0;
            });
        }

        [Fact]
        public void SaveWithNoFileOpensSaveAsThenSaveWritesBackToTheSlot()
        {
            game.NewSceneInEditor();
            Paint(2);
            // With no slot chosen yet, Save opens the Save window instead of writing.
            game.ChooseMenuItem(Buttons.Start, Save);
            Assert.Equal(UIWindowsNames.Save, game.Run(() => UIWindows.FocusWindow));

            // Save As slot 3 (third item).
            game.PickMenuItem(2);
            // Picking a slot writes MoScene3, returns focus to the editor and makes slot 3 the
            // file in use.
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(EditorActiveFile.File3, FileInUse());
            // With two blocks the file is 48 + 256 + 2 * 8 = 320 bytes: a fixed 304 bytes plus 8
            // per block.
            Assert.Equal(48 + 256 + 2 * 8, FileLength("MoScene3"));

            // Paint(3) covers x 10 to 12, two of them cells already filled, so the scene holds 3
            // blocks rather than 5 and the expected size is 304 + 3 * 8 = 328.
            Paint(3);
            // Once a slot is in use, Save writes straight back to it and focus never leaves the
            // editor.
            game.ChooseMenuItem(Buttons.Start, Save);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(48 + 256 + 3 * 8, FileLength("MoScene3"));
        }

        [Fact]
        public void ASaveThatCannotWriteShowsTheWarningInsteadOfClosingAsSaved()
        {
            game.NewSceneInEditor();
            Paint(1);
            // A folder where slot 1's file would go: opening the file to write throws.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                store.CreateDirectory("MoScene1");
            try
            {
                // Slot 1 is the top item of the Save window; the failed write must bring up the
                // confirm window in place of closing back to the editor.
                game.ChooseMenuItem(Buttons.Start, SaveAs);
                game.PickMenuItem(0);
                Assert.Equal(UIWindowsNames.ConfirmChoice, game.Run(() => UIWindows.FocusWindow));
                // The Save window is already hidden while the warning shows, and B dismisses the
                // warning back to the editor.
                Assert.False(game.Run(() => UIWindows.Win_Save.isVisible));
                game.Press(Buttons.B);
                Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            }
            finally
            {
                // The directory is removed even when an assertion fails, so later saves to slot 1
                // can write.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.DeleteDirectory("MoScene1");
            }
        }

        [Fact]
        public void CloseFileWindowHidesItAndGivesTheEditorFocus()
        {
            game.NewSceneInEditor();
            var after = game.Run(() =>
            {
                // Called directly on the game thread, with visibility and focus read in the same
                // call so no frame runs between them.
                EditorState.Action_CloseFileWindowSetFocusToEditor();
                return (UIWindows.Win_File.isVisible, UIWindows.FocusWindow);
            });
            Assert.False(after.isVisible);
            Assert.Equal(UIWindowsNames.Editor, after.FocusWindow);
        }

        [Fact]
        public void LoadRestoresASlotAndAnEmptySlotLeavesANewScene()
        {
            game.NewSceneInEditor();
            Paint(5);
            game.Run(() =>
            {
                // Swatch (2, 3) is made active and coloured orange and the Sterile setting chosen,
                // so the load below has a swatch and a scene setting to bring back as well as
                // blocks.
                EditorState.Action_SetColourSwatch(2, 3);
                EditorState.Action_SetActiveColourSwatchColour(Color.Orange);
                EditorState.ProcessControls_SceneSettingPressed(UIControlID.SettingSterile);
                return 0;
            });
            game.ChooseMenuItem(Buttons.Start, SaveAs);
            // Item 3 of the Save window is slot 4.
            game.PickMenuItem(3);

            // A new scene, then Load slot 4.
            game.NewSceneInEditor();
            // Load items start with the two new-scene entries, so LoadSlot1 + 3 is slot 4.
            game.ChooseMenuItem(Buttons.Start, Load);
            game.PickMenuItem(LoadSlot1 + 3);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(5, game.Blocks());
            var loaded = game.Run(() =>
            {
                Color c = new Color();
                int pattern = 0;
                // Block 3 of Paint sits at (13, 1, 10) with red 0.3, green 0.5, blue 1 and pattern
                // 3.
                Canvas.ExamineVoxel(13, 1, 10, ref c, ref pattern);
                return (c, pattern, EditorState.GetColourSwatchColour(2, 3), EditorState.activeSceneSetting);
            });
            // Blue 1 converts to 255 exactly and is compared exactly; red 0.3 of 255 is 76.5, and
            // stored channels can come back a step lower, so red is allowed 75 to 77.
            Assert.Equal(new Color(new Vector4(0.3f, 0.5f, 1, 1)).B, loaded.c.B);
            Assert.InRange(loaded.c.R, 75, 77);
            Assert.Equal(3, loaded.pattern);
            Assert.Equal(Color.Orange, loaded.Item3);
            Assert.Equal(EditorStateSceneSetting.SettingSterile, loaded.activeSceneSetting);
            // Loading a slot makes it the file in use, so a later Save writes back to slot 4.
            Assert.Equal(EditorActiveFile.File4, FileInUse());

            // Slot 5 has never been saved.
            game.ChooseMenuItem(Buttons.Start, Load);
            game.PickMenuItem(LoadSlot1 + 4);
            // Loading an empty slot still clears the scene, leaving no blocks.
            Assert.Equal(0, game.Blocks());
        }

        [Fact]
        public void NewTerrainAndNewCityGenerateTheirScenesAndMoveTheCamera()
        {
            game.NewSceneInEditor();
            game.ChooseMenuItem(Buttons.Start, Load);
            // New Terrain builds its scene, moves the camera to a fixed place and leaves no slot
            // in use, so a later Save asks for a slot.
            game.PickMenuItem(NewTerrain);
            int terrain = game.Blocks();
            Assert.True(terrain > 5000);
            Assert.Equal(new Vector3(105.3697f, 17.78095f, 16.20432f), game.Run(() => SceneCamera.GetPosition()));
            Assert.Equal(EditorActiveFile.NoFileSpecified, FileInUse());
            // Hills: the ground is not all at one height.
            int[] heights = game.Run(() =>
            {
                // For ten columns at x 5, 15 and so on to 95, at z 50, the loop keeps the highest
                // y holding a block, since y counts up and later hits overwrite; an empty column
                // stays at 0. A spread of at least 3 between highest and lowest shows the ground
                // is not flat.
                int[] top = new int[10];
                Color c = new Color();
                int p = 0;
                for (int i = 0; i < top.Length; i++)
                    for (int y = 0; y < 100; y++)
                        if (Canvas.ExamineVoxel(i * 10 + 5, y, 50, ref c, ref p))
                            top[i] = y;
                return top;
            });
            Assert.True(System.Linq.Enumerable.Max(heights) - System.Linq.Enumerable.Min(heights) >= 3);

            game.ChooseMenuItem(Buttons.Start, Load);
            game.PickMenuItem(NewCity);
            // The street platform (100 x 100) and the buildings on it.
            Assert.True(game.Blocks() > 10000 + 1000);
            // Opposite corners of the street platform at y 0 must both be filled.
            Assert.True(game.Run(() => !Canvas.IsSpaceEmpty(0, 0, 0) && !Canvas.IsSpaceEmpty(99, 0, 99)));
            Assert.Equal(new Vector3(142.9248f, 16.82419f, 7.0024f), game.Run(() => SceneCamera.GetPosition()));
        }

        [Fact]
        public void CloseAsksFirstThenLeavesANewSceneWithNoFile()
        {
            game.NewSceneInEditor();
            Paint(3);
            // The slot is chosen straight through the Save window handler, so the test starts with
            // slot 2 in use without going through the menu.
            game.Run(() => { EditorState.ProcessControls_SaveWindowMenuPressed(UIControlID.SaveAs_File2); return 0; });
            Assert.Equal(EditorActiveFile.File2, FileInUse());

            // Close asks first, and B declines, leaving the blocks and slot 2 in use.
            game.ChooseMenuItem(Buttons.Start, Close);
            Assert.Equal(UIWindowsNames.ConfirmChoice, game.Run(() => UIWindows.FocusWindow));
            game.Press(Buttons.B);
            Assert.Equal(3, game.Blocks());
            Assert.Equal(EditorActiveFile.File2, FileInUse());

            // A confirms: the scene is cleared, the editor gets focus back and no slot is in use.
            game.ChooseMenuItem(Buttons.Start, Close);
            game.Press(Buttons.A);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(0, game.Blocks());
            Assert.Equal(EditorActiveFile.NoFileSpecified, FileInUse());
        }

        [Fact]
        public void ExitCancelledKeepsTheProgramRunning()
        {
            game.NewSceneInEditor();
            // Exit also asks first; after B the program must not be flagged to close down.
            game.ChooseMenuItem(Buttons.Start, Exit);
            Assert.Equal(UIWindowsNames.ConfirmChoice, game.Run(() => UIWindows.FocusWindow));
            game.Press(Buttons.B);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.False(game.Run(() => EditorState.ShouldProgramCloseDown()));
        }

        /// <summary>
        /// Exit ends the program, so it runs in a pad host of its own, on a display of its own,
        /// driven from the keyboard as a person would: Start, Start, down to Exit, A, A. The shared
        /// game waits on its own thread meanwhile, so the two do not share the CPU, and each key is
        /// held long enough for a slow frame to see it.
        /// </summary>
        [Fact]
        public void ExitConfirmedEndsTheProcessByItself()
        {
            // A fresh HOME for the child, so its settings and save files are its own.
            string home = Path.Combine(Path.GetTempPath(), "game-exit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            // The script starts the pad host in the background and gives it 20 seconds to start.
            // Each key is then held 0.6 s with a 0.6 s gap; Up five times reaches the top of the
            // five-item File window, and Down four times lands on Exit, item 4. The wait passes
            // the game's exit status on as the shell's, which the test checks.
            string script =
                "dotnet GamePadHost.dll & game=$!; sleep 20; " +
                "for k in Return Return Up Up Up Up Up Down Down Down Down z z; do xdotool keydown $k; sleep 0.6; xdotool keyup $k; sleep 0.6; done; " +
                "wait $game";
            // The -a flag picks a free display number and -s passes the screen size and depth to
            // the X server, so the child gets a display of its own.
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run");
            foreach (string argument in new[] { "-a", "-s", "-screen 0 1280x720x24", "sh", "-c", script })
                start.ArgumentList.Add(argument);
            // The child runs from the test output folder, where the script looks for
            // GamePadHost.dll.
            start.WorkingDirectory = AppContext.BaseDirectory;
            start.Environment["HOME"] = home;
            // Output is captured only to explain a failure in the last assertion.
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process host = Process.Start(start))
            {
                // Waiting inside Run blocks the shared game's thread for up to 90 seconds; on
                // timeout the host and every process it started are killed before the assertion
                // fails.
                bool ended = game.Run(() => host.WaitForExit(90000));
                if (!ended)
                    host.Kill(true);
                Assert.True(ended, "The game did not close after Exit was confirmed.");
                // Exit code 0 is required; on any other code the message carries the child's error
                // and standard output.
                Assert.True(host.ExitCode == 0, host.StandardError.ReadToEnd() + host.StandardOutput.ReadToEnd());
            }
        }

        [Fact]
        public void ControllerSettingsAreSavedOnCloseAndReadBackAtStart()
        {
            game.NewSceneInEditor();
            // Y in the editor opens the controller settings window.
            game.Press(Buttons.Y);
            Assert.Equal(UIWindowsNames.ControllerConfig, game.Run(() => UIWindows.FocusWindow));
            try
            {
                // Pages turn with left and right, seven of them, wrapping.
                FieldInfo page = typeof(UIHelpControllerConfigWindow).GetField("currentPageNumber", BindingFlags.NonPublic | BindingFlags.Instance);
                // Left from the first page wraps round to page 6, the last of seven, and Right
                // turns back to the first page.
                game.Press(Buttons.DPadLeft);
                Assert.Equal(6, game.Run(() => (int)page.GetValue(UIWindows.Win_ControllerConfig)));
                game.Press(Buttons.DPadRight);
                // On the first page X steps the sensitivity and Y inverts the Y axis.
                game.Press(Buttons.X);
                game.Press(Buttons.Y);
                // The test expects Low after one X press and inversion on after one Y press.
                Assert.Equal(EditorJoystickSensitivity.Low, game.Run(() => EditorState.joystickSensitivityLevel));
                Assert.True(game.Run(() => EditorState.isYAxisInverted));
                // Sand is unlocked directly, so the file written on close also carries an unlock.
                game.Run(() => { EditorState.BlockType_UnlockBlock(CanvasBlockTypeNameReMap.Sand); return 0; });
                // A closes the window, gives the editor focus and writes the 49-byte SysSet file.
                game.Press(Buttons.A);
                Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
                Assert.Equal(49, FileLength("SysSet"));

                // The next run starts from the defaults; Start on its title screen reads the file.
                bool readBack = game.Run(() =>
                {
                    // The values are first put back to High, not inverted and no unlocks, so only
                    // the load can make all three checks pass.
                    EditorState.Action_SetJoystickSensitivity(EditorJoystickSensitivity.High);
                    EditorState.Action_SetJoystickYAxisState(false);
                    EditorState.ClearBlockUnlockState();
                    EditorState.LoadAndSave_LoadUserAndGameSettings();
                    return EditorState.joystickSensitivityLevel == EditorJoystickSensitivity.Low && EditorState.isYAxisInverted
                        && EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Sand);
                });
                Assert.True(readBack);
            }
            finally
            {
                // The settings file is rewritten with those same values, so tests that load
                // settings later find no leftover changes on disk.
                game.Run(() =>
                {
                    EditorState.Action_SetJoystickSensitivity(EditorJoystickSensitivity.High);
                    EditorState.Action_SetJoystickYAxisState(false);
                    EditorState.ClearBlockUnlockState();
                    EditorState.LoadAndSave_SaveUserAndGameSettings();
                    return 0;
                });
            }
        }
    }
}
