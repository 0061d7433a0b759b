using System.Reflection;
using GamePadHost;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The editing jobs, done with the pad as a user does them.</summary>
    [Collection("Game")]
    public class EditingTests
    {
        readonly GameFixture game;

        public EditingTests(GameFixture game)
        {
            this.game = game;
        }

        static readonly PadInput RightTrigger = new PadInput { RightTrigger = 1 };
        static readonly PadInput LeftTrigger = new PadInput { LeftTrigger = 1 };

        void Turn(float x, float y, int frames)
        {
            game.Hold(new PadInput { RightStick = new Vector2(x, y) }, frames);
        }

        /// <summary>Lifts the camera (left stick held in, pushed up) so the cursor is clear of the floor.</summary>
        void RaiseCursor()
        {
            game.Hold(new PadInput { Buttons = Buttons.LeftStick, LeftStick = new Vector2(0, 1) }, 10);
            Assert.True(Cursor().iY >= 3);
        }

        int ShapeMarkers()
        {
            return game.Run(() => (int)typeof(CanvasTools).GetField("iShapeMarker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Canvas.voxelTools));
        }

        CanvasInt3 Cursor()
        {
            return game.Run(() => SceneCamera.GetCursorPos());
        }

        [Fact]
        public void PenPlacesAndRemovesBlocksAndHeldTriggerRepeats()
        {
            game.NewSceneInEditor();
            Vector3 cameraAtStart = game.Run(() => SceneCamera.GetPosition());

            game.Hold(RightTrigger);
            Assert.Equal(1, game.Blocks());
            game.Hold(LeftTrigger);
            Assert.Equal(0, game.Blocks());

            // The sticks move the camera and with it the cursor.
            CanvasInt3 cursor = Cursor();
            game.Hold(new PadInput { LeftStick = new Vector2(1, 1), RightStick = new Vector2(0.5f, 0) }, 10);
            Assert.NotEqual(cameraAtStart, game.Run(() => SceneCamera.GetPosition()));
            Assert.False(cursor.IsEqualTo(Cursor()));

            // Held, the trigger places again every frame after ten while the cursor sweeps.
            game.Hold(new PadInput { RightTrigger = 1, RightStick = new Vector2(1, 0) }, 20);
            Assert.True(game.Blocks() > 5);
        }

        [Fact]
        public void ShapeToolsDrawFromTheirMarkersAndBackRemovesAMarker()
        {
            game.NewSceneInEditor();

            // Line (item 1): two markers draw it.
            game.ChooseMenuItem(Buttons.DPadRight, 1);
            Assert.Equal(EditorStateTool.Line, game.Run(() => EditorState.activeTool));
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            game.Hold(RightTrigger);
            Assert.Equal(1, ShapeMarkers());
            Assert.Equal(0, game.Blocks());
            Turn(1, 0, 8);
            game.Hold(RightTrigger);
            Assert.Equal(0, ShapeMarkers());
            int line = game.Blocks();
            Assert.True(line > 5);

            // The left trigger erases the same line, marker by marker.
            Turn(-1, 0, 8);
            game.Hold(LeftTrigger);
            Turn(1, 0, 8);
            game.Hold(LeftTrigger);
            Assert.True(game.Blocks() < line);

            // Back takes a marker off before anything else is undone.
            int blocks = game.Blocks();
            game.Hold(RightTrigger);
            Assert.Equal(1, ShapeMarkers());
            game.Press(Buttons.Back);
            Assert.Equal(0, ShapeMarkers());
            Assert.Equal(blocks, game.Blocks());

            // Triangle (item 2) needs three markers; Cube (3) and Sphere (4) two.
            game.Run(() => { Canvas.ResetEverythingSceneForStartup(); return 0; });
            game.ChooseMenuItem(Buttons.DPadRight, 2);
            game.Hold(RightTrigger);
            Turn(1, 0, 6);
            game.Hold(RightTrigger);
            Assert.Equal(2, ShapeMarkers());
            Assert.Equal(0, game.Blocks());
            Turn(0, -1, 6);
            game.Hold(RightTrigger);
            Assert.Equal(0, ShapeMarkers());
            Assert.True(game.Blocks() > 5);

            foreach (int tool in new[] { 3, 4 })
            {
                game.Run(() => { Canvas.ResetEverythingSceneForStartup(); return 0; });
                game.ChooseMenuItem(Buttons.DPadRight, tool);
                game.Hold(RightTrigger);
                Turn(1, 0, 5);
                game.Hold(RightTrigger);
                Assert.Equal(0, ShapeMarkers());
                Assert.True(game.Blocks() > 8);
            }
            game.ChooseMenuItem(Buttons.DPadRight, 0);
        }

        [Fact]
        public void BrushesWindowSetsTheBrushAndTheSnap()
        {
            game.NewSceneInEditor();

            // Brushes window (D-pad down), third to the right is the 3M cube: 27 blocks at once.
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.DPadRight, 3);
            game.Press(Buttons.A);
            Assert.Equal(EditorStateBrush.Brush_3M, game.Run(() => EditorState.GetActiveSwapBrush_BrushSize()));
            RaiseCursor();
            game.Hold(RightTrigger);
            Assert.Equal(27, game.Blocks());
            // Removing is centred on the block the cursor now points at, on the near face.
            game.Hold(LeftTrigger);
            Assert.Equal(9, game.Blocks());

            // Up from the top row reaches the snap setting; A toggles it.
            bool snapping = game.Run(() => EditorState.isBrushSnappingOn);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.DPadUp);
            game.Press(Buttons.A);
            Assert.NotEqual(snapping, game.Run(() => EditorState.isBrushSnappingOn));
        }

        [Fact]
        public void SnappingPutsTheNewBlockAgainstTheOneUnderTheCursor()
        {
            game.NewSceneInEditor();
            game.Run(() => { EditorState.Action_SetActiveBrushSnappingState(true); return 0; });
            game.Hold(RightTrigger);
            game.Hold(RightTrigger);
            // Snapped, the second block goes beside the first rather than onto it.
            Assert.Equal(2, game.Blocks());

            game.Run(() => { Canvas.ResetEverythingSceneForStartup(); EditorState.Action_SetActiveBrushSnappingState(false); return 0; });
            game.Pad.Wait(2);
            game.Hold(RightTrigger);
            game.Hold(RightTrigger);
            Assert.Equal(1, game.Blocks());
            game.Run(() => { EditorState.Action_SetActiveBrushSnappingState(true); return 0; });
        }

        [Fact]
        public void AStepsToTheNextSwapBrushWithItsOwnSettings()
        {
            game.NewSceneInEditor();
            Assert.Equal(0, game.Run(() => EditorState.activeSwapBrush));
            game.Press(Buttons.A);
            game.Press(Buttons.A);
            Assert.Equal(2, game.Run(() => EditorState.activeSwapBrush));
            Assert.Equal(EditorStateBrush.Brush_3MCross, game.Run(() => EditorState.GetActiveSwapBrush_BrushSize()));
            RaiseCursor();
            game.Hold(RightTrigger);
            Assert.Equal(7, game.Blocks());
            game.Press(Buttons.A);
            Assert.Equal(0, game.Run(() => EditorState.activeSwapBrush));
        }

        [Fact]
        public void SwatchesSetTheBrushRefuseLockedBlocksAndYOpensThePicker()
        {
            game.NewSceneInEditor();

            // The cursor starts on the grass and mud block (column 6, row 0), which is unlocked.
            game.Press(Buttons.DPadLeft);
            Assert.Equal(UIWindowsNames.ColourSwatches, game.Run(() => UIWindows.FocusWindow));
            game.Press(Buttons.A);
            Assert.Equal(UIWindowsNames.Editor, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal(4, game.Run(() => EditorState.GetActiveSwapBrush_PatternIndex()));

            // Five rows down is stone, still locked: refused with its message.
            game.Press(Buttons.DPadLeft);
            game.Press(Buttons.DPadDown, 5);
            game.Press(Buttons.A);
            Assert.Equal(UIWindowsNames.ColourSwatches, game.Run(() => UIWindows.FocusWindow));
            Assert.Equal("Locked!", game.HelpText());
            Assert.Equal(4, game.Run(() => EditorState.GetActiveSwapBrush_PatternIndex()));

            // A plain colour (column 2, row 2) sets the brush colour with no pattern.
            game.Press(Buttons.DPadLeft, 4);
            game.Press(Buttons.DPadUp, 3);
            game.Press(Buttons.A);
            Color swatch = game.Run(() => EditorState.GetColourSwatchColour(2, 2));
            Assert.Equal(swatch, game.Run(() => EditorState.GetActiveSwapBrush_Color()));
            Assert.Equal(0, game.Run(() => EditorState.GetActiveSwapBrush_PatternIndex()));

            // Y takes that swatch's colour to the colour picker.
            game.Press(Buttons.DPadLeft);
            game.Press(Buttons.Y);
            Assert.Equal(UIWindowsNames.ColourPicker, game.Run(() => UIWindows.FocusWindow));
            game.Press(Buttons.A);
            Color picked = game.Run(() => EditorState.GetActiveSwapBrush_Color());
            Assert.InRange(picked.R, swatch.R - 3, swatch.R + 3);
            Assert.InRange(picked.G, swatch.G - 3, swatch.G + 3);
            Assert.InRange(picked.B, swatch.B - 3, swatch.B + 3);
        }

        [Fact]
        public void ColourPickerSticksSetTheBrushAndSwatchColour()
        {
            game.NewSceneInEditor();

            // The active swatch after a new scene is a pattern block: it can't be recoloured.
            game.Press(Buttons.DPadUp);
            Assert.Equal(UIWindowsNames.ColourPicker, game.Run(() => UIWindows.FocusWindow));
            Color swatchBefore = game.Run(() => EditorState.GetColourSwatchColour(EditorState.activeColourSwatch));
            game.Press(Buttons.Y);
            Assert.Equal("You cannot set a color to a pattern block.", game.HelpText());
            Assert.Equal(swatchBefore, game.Run(() => EditorState.GetColourSwatchColour(EditorState.activeColourSwatch)));

            // Full value and saturation (left stick), hue turned (right stick): A sets the brush.
            game.Hold(new PadInput { LeftStick = new Vector2(1, 1), RightStick = new Vector2(0, 1) }, 30);
            game.Press(Buttons.A);
            Color brush = game.Run(() => EditorState.GetActiveSwapBrush_Color());
            Assert.Equal(255, System.Math.Max(brush.R, System.Math.Max(brush.G, brush.B)));
            Assert.True(System.Math.Min(brush.R, System.Math.Min(brush.G, brush.B)) < 10);
            Assert.Equal(0, game.Run(() => EditorState.GetActiveSwapBrush_PatternIndex()));

            // On a plain swatch, Y sets the swatch to the picker's colour.
            game.Run(() => { EditorState.Action_SetColourSwatch(0, 0); return 0; });
            game.Press(Buttons.DPadUp);
            game.Press(Buttons.Y);
            Assert.Equal(brush, game.Run(() => EditorState.GetColourSwatchColour(0, 0)));
            game.Press(Buttons.B);
        }

        [Fact]
        public void BackUndoesTheLastActionThenTheOneBefore()
        {
            game.NewSceneInEditor();
            RaiseCursor();
            game.Hold(RightTrigger);
            Turn(1, 0, 5);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.DPadRight, 3);
            game.Press(Buttons.A);
            game.Hold(RightTrigger);
            Assert.Equal(28, game.Blocks());

            game.Press(Buttons.Back);
            Assert.Equal(1, game.Blocks());
            game.Press(Buttons.Back);
            Assert.Equal(0, game.Blocks());
            game.Press(Buttons.Back);
            Assert.Equal("Cannot Undo!", game.HelpText());
        }
    }
}
