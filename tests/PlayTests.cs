/*
 * Drives the running game through a shared fixture to check each camera mode and scene setting
 * picked from the Tools window. Every test starts a new scene in the editor, chooses an item with
 * the pad, then reads engine state back through Run, which returns what its lambda returns.
 * Presses, holds and waits each take a count, and assertions compare state before and after them.
 * Tests that lift the trial or unlock a block type restore that state in finally blocks.
 */
using System;
using System.Reflection;
using GamePadHost;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The camera, play and scene-setting jobs, chosen in the Tools window with the pad.</summary>
    [Collection("Game")]
    public class PlayTests
    {
        /// <summary>
        /// Shared by every test in the Game collection, so trial and unlock state carry over
        /// between tests unless restored.
        /// </summary>
        readonly GameFixture game;

        public PlayTests(GameFixture game)
        {
            this.game = game;
        }

        // Tools window items.
        const int FreeCam = 5, AutoCam = 6, FlyCam = 7, WalkCam = 8, DriveCam = 9, SpiderCam = 10;
        /// <summary>
        /// Indices passed to ChooseMenuItem after DPadRight; DriveCam and SettingAlien are expected
        /// to show PurchaseMessage while the trial is on.
        /// </summary>
        const int SettingEarth = 11, SettingAlien = 12, SettingEditor = 13;
        /// <summary>
        /// Compared exactly with the help text, so any change in wording fails both locked-item
        /// tests.
        /// </summary>
        const string PurchaseMessage = "Purchase the game to unlock this feature.";

        /// <summary>A floor under the startup camera at (50, 5, 20), which looks along +Z.</summary>
        void BuildFloor()
        {
            // Lays a slab at height 0 from x 40 to 60 and z 10 to 45, so walking or driving
            // forward along +Z from z 20 stays over it.
            game.Run(() => { Canvas.AddVoxels(40, 0, 10, 60, 0, 45, Vector4.One, 0); return 0; });
        }

        Vector3 Position()
        {
            return game.Run(() => SceneCamera.GetPosition());
        }

        EditorStateCameraMode Mode()
        {
            return game.Run(() => EditorState.activeCameraMode);
        }

        static string Hud(string field)
        {
            // Reads a private static UIRenderer field and then its public strbuild field; a wrong
            // field name makes GetField return null and the test throws.
            object text = typeof(UIRenderer).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return text.GetType().GetField("strbuild").GetValue(text).ToString();
        }

        void BackToEditor()
        {
            // Start leaves play, and the wait lets the change take hold before focus and mode are
            // checked.
            game.Press(Buttons.Start);
            game.Pad.Wait(2);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(EditorStateCameraMode.Editor, Mode());
        }

        void TrialOff(Action job)
        {
            // The wait lets the game see the lifted trial before the job chooses a locked item.
            game.Run(() => { Guide.IsTrialMode = false; return 0; });
            game.Pad.Wait(1);
            try
            {
                job();
            }
            finally
            {
                // Runs even when an assertion in the job fails, so later tests still see the
                // trial.
                game.Run(() => { Guide.IsTrialMode = true; return 0; });
            }
        }

        [Fact]
        public void FreeCamAndAutoCamLeaveTheMenusAndStartReturns()
        {
            game.NewSceneInEditor();
            game.ChooseMenuItem(Buttons.DPadRight, FreeCam);
            Assert.Equal(EditorStateCameraMode.FreeCamera, Mode());
            // Choosing a camera hands focus to the Demo window and hides Tools; BackToEditor shows
            // Tools again.
            Assert.Equal(UIWindowsNames.Demo, game.Run(() => UIWindows.FocusWindow));
            Assert.False(game.Run(() => UIWindows.Win_Tools.isVisible));
            Vector3 before = Position();
            game.Hold(new PadInput { LeftStick = new Vector2(0, 1) }, 10);
            // Ten units of forward stick must move the free camera more than one unit.
            Assert.True(Vector3.Distance(before, Position()) > 1);
            BackToEditor();
            Assert.True(game.Run(() => UIWindows.Win_Tools.isVisible));

            game.ChooseMenuItem(Buttons.DPadRight, AutoCam);
            Assert.Equal(EditorStateCameraMode.AutoView, Mode());
            before = Position();
            game.Pad.Wait(10);
            // With no input, the auto camera still moves on its own.
            Assert.NotEqual(before, Position());

            // Triggers bring it in, the right stick lifts it, the left stick speeds and tilts it.
            var start = game.Run(() => (SceneCamera.autoCamRotDist, SceneCamera.autoCamRotHeight, SceneCamera.autoCamRotSpeed, SceneCamera.autoCamRotPitch));
            game.Hold(new PadInput { RightTrigger = 1, RightStick = new Vector2(0, 1), LeftStick = new Vector2(1, -1) }, 5);
            var after = game.Run(() => (SceneCamera.autoCamRotDist, SceneCamera.autoCamRotHeight, SceneCamera.autoCamRotSpeed, SceneCamera.autoCamRotPitch));
            // Only the direction of each change is checked, not its size.
            Assert.True(after.autoCamRotDist < start.autoCamRotDist);
            Assert.True(after.autoCamRotHeight > start.autoCamRotHeight);
            Assert.True(after.autoCamRotSpeed > start.autoCamRotSpeed);
            Assert.True(after.autoCamRotPitch > start.autoCamRotPitch);
            BackToEditor();
        }

        [Fact]
        public void WalkCamFallsLandsJumpsAndCollectsThenStartPutsThePickupsBack()
        {
            game.NewSceneInEditor();
            BuildFloor();
            game.Run(() =>
            {
                // The small score block sits right under the startup camera at (50, 5, 20), and
                // the large one two cells ahead along +Z.
                GameFixture.Place(CanvasBlockTypeNameReMap.Score_SmallIncrease, 50, 1, 20);
                GameFixture.Place(CanvasBlockTypeNameReMap.Score_LargeIncrease, 50, 1, 22);
                return 0;
            });
            // Taken pickups leave the canvas during play; this count is checked again after Start.
            int blocks = game.Blocks();
            try
            {
                game.ChooseMenuItem(Buttons.DPadRight, WalkCam);
                Assert.Equal(EditorStateCameraMode.WalkAndJump, Mode());

                // Gravity brings the body down onto the small score block, which is taken.
                game.Pad.Wait(40);
                // Landing on the small block gives a score of 5 and removes exactly one block.
                Assert.Equal(5, game.Run(() => EditorState.Game_GetScoreForDisplayOnly()));
                Assert.Equal(blocks - 1, game.Blocks());
                Assert.True(game.Run(() => SceneCamera.isTouchingGround));
                float standing = Position().Y;
                // The body comes to rest between 1.5 and 3 above the floor at height 0.
                Assert.InRange(standing, 1.5f, 3);

                game.Press(Buttons.A);
                Assert.True(Position().Y > standing + 0.5f);
                game.Pad.Wait(30);
                // After 30 the body is back at standing height, equal to two decimal places.
                Assert.Equal(standing, Position().Y, 2);

                // Walking forward meets the large score block, a type that is still locked.
                game.Hold(new PadInput { LeftStick = new Vector2(0, 1) }, 25);
                // The large block adds 20 to the earlier 5.
                Assert.Equal(25, game.Run(() => EditorState.Game_GetScoreForDisplayOnly()));
                Assert.Equal(UIWindowsNames.ConfirmChoice, game.Run(() => UIWindows.FocusWindow));
                // The dialog is up, and touching the block has already unlocked its type.
                Assert.True(game.Run(() => EditorState.BlockType_IsBlockUnlocked(CanvasBlockTypeNameReMap.Score_LargeIncrease)));
                game.Press(Buttons.B);
                Assert.Equal(UIWindowsNames.Demo, game.Run(() => UIWindows.FocusWindow));

                game.Pad.Wait(1);
                // The HUD strings are compared whole, leading characters and padding included.
                Assert.Equal("|    25", game.Run(() => Hud("gfScoreStr")));
                Assert.Equal("} 99", game.Run(() => Hud("gfHealthStr")));
                Assert.Equal("0:00.00", game.Run(() => Hud("gfTimerStr")));

                BackToEditor();
                Assert.Equal(blocks, game.Blocks());
            }
            finally
            {
                // Clears the unlock made by touching the large block and saves it, so it does not
                // reach later tests.
                game.Run(() => { EditorState.ClearBlockUnlockState(); EditorState.LoadAndSave_SaveUserAndGameSettings(); return 0; });
            }
        }

        [Fact]
        public void FlyCamKeepsFlyingForwardAndShowsItsSpeed()
        {
            game.NewSceneInEditor();
            game.ChooseMenuItem(Buttons.DPadRight, FlyCam);
            Assert.Equal(EditorStateCameraMode.Fly, Mode());
            Vector3 before = Position();
            game.Hold(new PadInput { LeftStick = new Vector2(0, 1) }, 30);
            Assert.True(game.Run(() => SceneCamera.simCarSpeed) > 0.3f);
            Assert.True(Position().Z - before.Z > 5);
            // int.Parse throws unless the HUD shows a plain integer.
            Assert.True(int.Parse(game.Run(() => Hud("gfSpeedStr"))) > 50);
            BackToEditor();
        }

        [Fact]
        public void SpiderCamSlingsToAWallAndClingsThere()
        {
            game.NewSceneInEditor();
            BuildFloor();
            // A wall at z 30, rising from 1 to 15, ten units ahead of the startup camera.
            game.Run(() => { Canvas.AddVoxels(40, 1, 30, 60, 15, 30, Vector4.One, 0); return 0; });
            game.ChooseMenuItem(Buttons.DPadRight, SpiderCam);
            Assert.Equal(EditorStateCameraMode.Spidey, Mode());
            game.Pad.Wait(30);
            Assert.True(game.Run(() => SceneCamera.isTouchingGround));

            // Looking up at the wall ahead, the right trigger shoots at it and, held, pulls there.
            game.Hold(new PadInput { RightStick = new Vector2(0, -1) }, 3);
            game.Hold(new PadInput { RightTrigger = 1 }, 30);
            // The cling point's z cell matches the wall's z of 30.
            Assert.True(game.Run(() => SceneCamera.simClingPos.iZ) == 30);
            Assert.True(Position().Z > 28, "at " + Position());
            Assert.True(game.Run(() => SceneCamera.isTouchingWall));

            // Let go: on the wall there is no gravity.
            float y = Position().Y;
            game.Pad.Wait(15);
            // Fifteen units with no input leave the height unchanged to two decimal places.
            Assert.Equal(y, Position().Y, 2);
            BackToEditor();
        }

        [Fact]
        public void DriveCamIsTrialLockedAndDrivesWhenBought()
        {
            game.NewSceneInEditor();
            Vector3 before = Position();
            game.ChooseMenuItem(Buttons.DPadRight, DriveCam);
            // While in the trial, the drive item only shows the message: the mode stays Editor and
            // the camera does not move.
            Assert.Equal(PurchaseMessage, game.HelpText());
            Assert.Equal(EditorStateCameraMode.Editor, Mode());
            Assert.Equal(before, Position());
            // B dismisses the message before the trial is lifted.
            game.Press(Buttons.B);

            TrialOff(() =>
            {
                BuildFloor();
                // Off the cell edges the startup camera sits on, so the wheels are over one cell.
                game.Hold(new PadInput { LeftStick = new Vector2(0.5f, 0) }, 4);
                game.ChooseMenuItem(Buttons.DPadRight, DriveCam);
                Assert.Equal(EditorStateCameraMode.Drive, Mode());
                // Gives the car time to come down onto the floor before the throttle.
                game.Pad.Wait(40);

                // Throttle.
                Vector3 start = Position();
                game.Hold(new PadInput { RightTrigger = 1 }, 30);
                float speed = game.Run(() => SceneCamera.simCarSpeed);
                Assert.True(speed > 0.1f, "speed " + speed + " at " + Position() + " from " + start);
                Assert.True(Position().Z - start.Z > 2, "at " + Position() + " from " + start);

                // Steering turns the car while it moves.
                Vector3 heading = game.Run(() => SceneCamera.GetDirection());
                game.Hold(new PadInput { RightTrigger = 1, LeftStick = new Vector2(1, 0) }, 10);
                // For unit directions, a dot product below 0.99 means a turn of about 8 degrees or
                // more.
                Assert.True(Vector3.Dot(heading, game.Run(() => SceneCamera.GetDirection())) < 0.99f);

                // The brake slows it.
                speed = game.Run(() => SceneCamera.simCarSpeed);
                game.Hold(new PadInput { LeftTrigger = 1 }, 10);
                // Ten units of brake must cut the speed by more than 0.03.
                Assert.True(game.Run(() => SceneCamera.simCarSpeed) < speed - 0.03f);
                BackToEditor();
            });
        }

        [Fact]
        public void SceneSettingsChangeSkyAndOceanAndAlienIsTrialLocked()
        {
            game.NewSceneInEditor();
            // Casts the first effect of the sky model's first mesh to BasicEffect; any other
            // effect type throws.
            Func<Texture> sky = () => ((BasicEffect)Renderer.skyModel.Meshes[0].Effects[0]).Texture;

            game.ChooseMenuItem(Buttons.DPadRight, SettingEditor);
            // The Editor item selects the sterile setting.
            Assert.Equal(EditorStateSceneSetting.SettingSterile, game.Run(() => EditorState.activeSceneSetting));
            game.ChooseMenuItem(Buttons.DPadRight, SettingEarth);
            Assert.Equal(EditorStateSceneSetting.SettingEarth, game.Run(() => EditorState.activeSceneSetting));
            // Assert.Same checks that both are the very same texture object, not just an equal
            // one.
            Assert.Same(game.Run(() => Renderer.skyEarthTex), game.Run(sky));
            // The ocean reflects the same sky texture.
            Assert.Same(game.Run(() => Renderer.skyEarthTex), game.Run(() => Renderer.oceanEffect.Parameters["ReflectionTex"].GetValueTexture2D()));

            game.ChooseMenuItem(Buttons.DPadRight, SettingAlien);
            Assert.Equal(PurchaseMessage, game.HelpText());
            // The locked Alien item leaves the Earth setting in place.
            Assert.Equal(EditorStateSceneSetting.SettingEarth, game.Run(() => EditorState.activeSceneSetting));
            game.Press(Buttons.B);

            TrialOff(() =>
            {
                game.ChooseMenuItem(Buttons.DPadRight, SettingAlien);
                Assert.Equal(EditorStateSceneSetting.SettingAlien, game.Run(() => EditorState.activeSceneSetting));
                Assert.Same(game.Run(() => Renderer.skyAlienTex), game.Run(sky));
            });
        }
    }
}
