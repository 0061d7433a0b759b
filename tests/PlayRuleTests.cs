/*
 * Checks the rules behind the play modes by calling EditorState, SceneCamera and CanvasTools
 * directly on the game's thread. It covers how a body is pushed out of a block, what each special
 * block does to score, health and speed, and how a locked block type is unlocked and announced. It
 * also covers how the timer runs and stops, and which modes trial refuses. As every test shares
 * the one game, several tests put game variables, block unlocks, the settings file or trial mode
 * back before returning.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The rules the play modes rest on, run on the game's thread.</summary>
    [Collection("Game")]
    public class PlayRuleTests
    {
        readonly GameFixture game;

        public PlayRuleTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ABodyInsideABlockIsPushedOutTheShortestWay()
        {
            game.EnterEditor();
            var (fromAbove, fromSide, clear) = game.Run(() =>
            {
                // A single block at (10, 10, 10) fills 10 to 11 on each axis, so every overlap
                // below is with it.
                Canvas.ResetEverythingSceneForStartup();
                Canvas.AddVoxel(10, 10, 10, Vector4.One, 0);
                Vector3 size = new Vector3(0.25f);
                bool ground = false;
                Vector3 up = new Vector3(), side = new Vector3(), none = new Vector3();
                // Size 0.25 acts as the half extent, so the body above spans y 10.85 to 11.35. It
                // sits 0.15 into the block's top at 11, while its x and z overlap is 0.75, so the
                // shortest way out is 0.15 up with x left at 0.
                CanvasTools.CollisionResponse_SelfVsCubes(new Vector3(10.5f, 11.1f, 10.5f), size, false, 0, ref up, ref ground);
                // From the side the body spans x 9.65 to 10.15, 0.15 past the face at 10, so it is
                // pushed 0.15 toward negative x.
                CanvasTools.CollisionResponse_SelfVsCubes(new Vector3(9.9f, 10.5f, 10.5f), size, false, 0, ref side, ref ground);
                // At x 12 the body spans 11.75 to 12.25, clear of the block, so the call reports
                // no hit.
                bool hit = CanvasTools.CollisionResponse_SelfVsCubes(new Vector3(12, 10.5f, 10.5f), size, false, 0, ref none, ref ground);
                return (up, side, !hit);
            });
            Assert.Equal(0.15f, fromAbove.Y, 3);
            Assert.Equal(0, fromAbove.X);
            Assert.Equal(-0.15f, fromSide.X, 3);
            Assert.Equal(0, fromSide.Y);
            Assert.True(clear);
        }

        [Fact]
        public void EachSpecialBlockReactsAsItShould()
        {
            game.NewSceneInEditor();
            var result = game.Run(() =>
            {
                // Game variables are reset and special blocks made reactive, as in play, and three
                // types are unlocked first so no unlock prompt opens during the test.
                EditorState.ResetGameVars();
                SceneCamera.canReactToSpecialCubes = true;
                foreach (CanvasBlockTypeNameReMap type in new[] { CanvasBlockTypeNameReMap.Health_Increase, CanvasBlockTypeNameReMap.Health_Drain, CanvasBlockTypeNameReMap.Score_LargeIncrease })
                    EditorState.BlockType_UnlockBlock(type);

                GameFixture.Place(CanvasBlockTypeNameReMap.Score_SmallIncrease, 1, 1, 1);
                GameFixture.Place(CanvasBlockTypeNameReMap.Score_LargeIncrease, 2, 1, 1);
                // The small pickup is reached from above and the large one from beside; together
                // they give a score of 25, and taking them removes both blocks and marks that
                // game-mode undos are needed.
                SceneCamera.Callback_IsDirectlyOverCubeType(1, 1, 1, CanvasBlockTypeNameReMap.Score_SmallIncrease);
                SceneCamera.Callback_IsCloseToCubeType(2, 1, 1, CanvasBlockTypeNameReMap.Score_LargeIncrease);
                int score = EditorState.Game_GetScoreForDisplayOnly();
                bool pickupsTaken = Canvas.IsSpaceEmpty(1, 1, 1) && Canvas.IsSpaceEmpty(2, 1, 1) && EditorState.Game_AreUndosForGameModeRequired();

                // Health_Drain is applied twenty times with no block at (3, 1, 1), so the reaction
                // follows the type passed in, not what the canvas holds; health ends at 89.
                for (int i = 0; i < 20; i++)
                    SceneCamera.Callback_IsCloseToCubeType(3, 1, 1, CanvasBlockTypeNameReMap.Health_Drain);
                int drained = EditorState.Game_GetHealth();
                GameFixture.Place(CanvasBlockTypeNameReMap.Health_Increase, 4, 1, 1);
                // One Health_Increase takes health from 89 to 94, so it adds 5.
                SceneCamera.Callback_IsCloseToCubeType(4, 1, 1, CanvasBlockTypeNameReMap.Health_Increase);
                int healed = EditorState.Game_GetHealth();

                // Speed is zeroed first so the trampoline's effect can be read straight from
                // simSpeed.Y: beside it leaves 0, on it sets 0.9.
                SceneCamera.simSpeed = Vector3.Zero;
                SceneCamera.Callback_IsCloseToCubeType(5, 1, 1, CanvasBlockTypeNameReMap.Trampoline);
                float besideTrampoline = SceneCamera.simSpeed.Y;
                SceneCamera.Callback_IsDirectlyOverCubeType(5, 1, 1, CanvasBlockTypeNameReMap.Trampoline);
                float onTrampoline = SceneCamera.simSpeed.Y;

                // With reaction turned off, as in the editor, a pickup neither scores nor
                // disappears.
                SceneCamera.canReactToSpecialCubes = false;
                GameFixture.Place(CanvasBlockTypeNameReMap.Score_SmallIncrease, 6, 1, 1);
                SceneCamera.Callback_IsDirectlyOverCubeType(6, 1, 1, CanvasBlockTypeNameReMap.Score_SmallIncrease);
                bool ignoredInEditor = EditorState.Game_GetScoreForDisplayOnly() == score && !Canvas.IsSpaceEmpty(6, 1, 1);

                // Unlocks and game variables are cleared so later tests start from locked types
                // and fresh game state.
                EditorState.ClearBlockUnlockState();
                EditorState.ResetGameVars();
                return (score, pickupsTaken, drained, healed, besideTrampoline, onTrampoline, ignoredInEditor);
            });
            Assert.Equal(25, result.score);
            Assert.True(result.pickupsTaken);
            Assert.Equal(89, result.drained);
            Assert.Equal(94, result.healed);
            Assert.Equal(0, result.besideTrampoline);
            Assert.Equal(0.9f, result.onTrampoline);
            Assert.True(result.ignoredInEditor);
        }

        [Fact]
        public void ALockedBlockTypeIsUnlockedAndAnnouncedOnce()
        {
            game.NewSceneInEditor();
            var (firstWindow, unlocked, secondWindow) = game.Run(() =>
            {
                // All types are locked first, so the first touch of Health_Drain must unlock it
                // and bring up the confirm window.
                EditorState.ClearBlockUnlockState();
                SceneCamera.canReactToSpecialCubes = true;
                SceneCamera.Callback_IsCloseToCubeType(1, 1, 1, CanvasBlockTypeNameReMap.Health_Drain);
                UIWindowsNames first = UIWindows.FocusWindow;
                bool open = EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Drain);
                // Focus is handed back to the editor by hand; the second touch finds the type
                // unlocked and leaves focus there.
                UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                SceneCamera.Callback_IsCloseToCubeType(1, 1, 1, CanvasBlockTypeNameReMap.Health_Drain);
                UIWindowsNames second = UIWindows.FocusWindow;

                // The unlock was saved with the settings.
                EditorState.ClearBlockUnlockState();
                EditorState.LoadAndSave_LoadUserAndGameSettings();
                // This holds only when the type was unlocked straight after the touch and again
                // after the settings were loaded back.
                open &= EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Health_Drain);

                // The settings file is saved with no unlocks so this unlock does not carry into
                // later tests.
                SceneCamera.canReactToSpecialCubes = false;
                EditorState.ClearBlockUnlockState();
                EditorState.LoadAndSave_SaveUserAndGameSettings();
                return (first, open, second);
            });
            Assert.Equal(UIWindowsNames.ConfirmChoice, firstWindow);
            Assert.True(unlocked);
            Assert.Equal(UIWindowsNames.Editor, secondWindow);
        }

        [Fact]
        public void TheTimerRunsFromAStartBlockToAStopBlockOrToNoHealth()
        {
            game.EnterEditor();
            var (running, stopped, restarted, deadStopped) = game.Run(() =>
            {
                EditorState.ResetGameVars();
                EditorState.Game_StartTimer();
                for (int i = 0; i < 600; i++)
                    EditorState.Game_UpdateTimer();
                // 600 frames at 30 a second: 20 seconds, shown as 0:19.99 after the truncation.
                int shown = EditorState.Game_GetTimerForDisplayNotForTiming();
                // Stopping holds the shown time: a further update leaves it at 1999.
                EditorState.Game_StopTimer();
                EditorState.Game_UpdateTimer();
                int held = EditorState.Game_GetTimerForDisplayNotForTiming();

                // Starting again and updating once shows 0, so a restart begins from zero rather
                // than from the held time.
                EditorState.Game_StartTimer();
                EditorState.Game_UpdateTimer();
                int again = EditorState.Game_GetTimerForDisplayNotForTiming();

                for (int i = 0; i < 100; i++)
                    EditorState.Game_UpdateTimer();
                // Taking 200 health leaves health at 0, and from then on updates no longer move
                // the timer.
                EditorState.Game_AddOrDecreaseHealth(-200);
                int atDeath = EditorState.Game_GetTimerForDisplayNotForTiming();
                EditorState.Game_UpdateTimer();
                bool frozen = EditorState.Game_GetTimerForDisplayNotForTiming() == atDeath && EditorState.Game_GetHealth() == 0;
                EditorState.ResetGameVars();
                return (shown, held, again, frozen);
            });
            Assert.Equal(1999, running);
            Assert.Equal(1999, stopped);
            Assert.Equal(0, restarted);
            Assert.True(deadStopped);
        }

        [Fact]
        public void DriveAndAlienAreRefusedInTrialHoweverTheyAreReached()
        {
            game.NewSceneInEditor();
            var refused = game.Run(() =>
            {
                // NewSceneInEditor put the game in trial, where Drive and Alien are refused
                // whether chosen from the tool menu or through the control handlers; the camera
                // stays in Editor and the setting on Earth.
                EditorState.ToolMenuItemPressed(UIControlID.Drive);
                EditorState.ProcessControls_CameraModePressed(UIControlID.Drive);
                EditorState.ToolMenuItemPressed(UIControlID.SettingAlien);
                EditorState.ProcessControls_SceneSettingPressed(UIControlID.SettingAlien);
                return (EditorState.activeCameraMode, EditorState.activeSceneSetting);
            });
            Assert.Equal(EditorStateCameraMode.Editor, refused.activeCameraMode);
            Assert.Equal(EditorStateSceneSetting.SettingEarth, refused.activeSceneSetting);

            var allowed = game.Run(() =>
            {
                // UpdateIsInTrialModeSwitch follows each change of Guide.IsTrialMode so
                // EditorState takes up the new state; with trial off the same handlers switch to
                // Alien and Drive.
                Guide.IsTrialMode = false;
                EditorState.UpdateIsInTrialModeSwitch();
                EditorState.ProcessControls_SceneSettingPressed(UIControlID.SettingAlien);
                EditorState.ProcessControls_CameraModePressed(UIControlID.Drive);
                var modes = (EditorState.activeCameraMode, EditorState.activeSceneSetting);
                // Trial is turned back on before returning, as the other tests expect.
                Guide.IsTrialMode = true;
                EditorState.UpdateIsInTrialModeSwitch();
                return modes;
            });
            Assert.Equal(EditorStateCameraMode.Drive, allowed.activeCameraMode);
            Assert.Equal(EditorStateSceneSetting.SettingAlien, allowed.activeSceneSetting);
            // Start and a new scene are used to leave the Drive mode this test entered before the
            // next test runs.
            game.Press(Microsoft.Xna.Framework.Input.Buttons.Start);
            game.NewSceneInEditor();
        }
    }
}
