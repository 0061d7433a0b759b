/*
 * Checks the canvas rules the editing jobs depend on by calling the game's code directly instead
 * of going through the pad. Each test passes a lambda to the shared fixture's Run and asserts on
 * the value it returns. Paint and the undo-grouping test reset the scene first, so only the blocks
 * added in that same call are counted. The undo ring test builds its own CanvasUndo and does not
 * touch the game. The lock-rules test clears the unlock state both before and after its checks.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>The rules the editing jobs rest on, run on the game's thread against its canvas.</summary>
    [Collection("Game")]
    public class EditingRuleTests
    {
        readonly GameFixture game;

        public EditingRuleTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Resets the scene, paints the brush at (x, y, z) in full white with pattern 0, and
        /// returns the number of cubes drawn, so counts never carry over between calls.
        /// </summary>
        int Paint(EditorStateBrush brush, int x, int y, int z)
        {
            return game.Run(() =>
            {
                Canvas.ResetEverythingSceneForStartup();
                Canvas.AddVoxelUsingBrush(brush, x, y, z, Vector4.One, 0);
                return Canvas.GetNumberOfCubesToDrawThisFrame();
            });
        }

        /// <summary>
        /// Inside counts are the whole shape, and corner counts are what stays at or above zero on
        /// every axis. Take the 5M cross, which is a 3M cube plus 5-long arms: it paints 27 + 6 arm
        /// tips = 33 inside. At the corner it keeps 2×2×2 = 8 plus one tip per axis, giving 11. The
        /// 2M brush loses nothing at the corner, so it lies wholly on the positive side of its
        /// point.
        /// </summary>
        [Theory]
        [InlineData(EditorStateBrush.Brush_1M, 1, 1)]
        [InlineData(EditorStateBrush.Brush_2M, 8, 8)]
        [InlineData(EditorStateBrush.Brush_3MCross, 7, 4)]
        [InlineData(EditorStateBrush.Brush_3M, 27, 8)]
        [InlineData(EditorStateBrush.Brush_4MCross, 32, 20)]
        [InlineData(EditorStateBrush.Brush_4M, 64, 27)]
        [InlineData(EditorStateBrush.Brush_5MCross, 33, 11)]
        [InlineData(EditorStateBrush.Brush_5M, 125, 27)]
        public void BrushesFillTheirShapeAreClippedAtTheCanvasCornerAndRemoveWhatTheyPaint(EditorStateBrush brush, int inside, int atCorner)
        {
            Assert.Equal(inside, Paint(brush, 50, 50, 50));
            Assert.Equal(atCorner, Paint(brush, 0, 0, 0));

            // Adding and then removing with the same brush at the same point must leave nothing,
            // so removal covers every block the add placed.
            int left = game.Run(() =>
            {
                Canvas.ResetEverythingSceneForStartup();
                Canvas.AddVoxelUsingBrush(brush, 50, 50, 50, Vector4.One, 0);
                Canvas.RemoveVoxelUsingBrush(brush, 50, 50, 50);
                return Canvas.GetNumberOfCubesToDrawThisFrame();
            });
            Assert.Equal(0, left);
        }

        [Fact]
        public void UndoTakesBackOneGroupOfEditsMadeInNeighbouringFrames()
        {
            game.EnterEditor();
            game.Run(() =>
            {
                Canvas.ResetEverythingSceneForStartup();
                Canvas.AddVoxel(10, 10, 10, Vector4.One, 0);
                return 0;
            });
            // Letting three frames pass puts the first block in an earlier undo group than the
            // edits below, which all happen inside one Run call.
            game.Pad.Wait(3);
            var (afterFirstUndo, afterSecondUndo, overwriteRestored) = game.Run(() =>
            {
                // Same frame: one group. A block painted over another is restored by its undo.
                Canvas.AddVoxel(11, 10, 10, Vector4.One, 0);
                Canvas.AddVoxel(10, 10, 10, new Vector4(1, 0, 0, 1), 3);
                // Both edits are undone together: the block at (11,10,10) goes, and (10,10,10) is
                // back to white with pattern 0, leaving one cube.
                Canvas.Undo_UndoActions();
                int first = Canvas.GetNumberOfCubesToDrawThisFrame();
                Color colour = new Color();
                int pattern = -1;
                Canvas.ExamineVoxel(10, 10, 10, ref colour, ref pattern);
                // The second undo takes back the older group, the block added before the wait.
                Canvas.Undo_UndoActions();
                return (first, Canvas.GetNumberOfCubesToDrawThisFrame(), colour == Color.White && pattern == 0);
            });
            Assert.Equal(1, afterFirstUndo);
            Assert.True(overwriteRestored);
            Assert.Equal(0, afterSecondUndo);
        }

        [Fact]
        public void UndoRecordsKeepTheOldBlockAndRingRoundTheirBuffer()
        {
            // The ring holds three records, and GetAndRemoveRecord returns them newest first.
            CanvasUndo undo = new CanvasUndo(3);
            undo.AddRecord_NewFull_OldEmpty(1, 2, 3, new Vector4(0.5f, 0, 1, 1), 4);
            // Painting a block with what it already holds is no change and leaves no record.
            undo.AddRecord_NewFull_OldFull(1, 2, 3, Vector4.One, 2, 1, 2, 3, Vector4.One, 2);
            undo.AddRecord_NewEmpty_OldFull(7, 8, 9, Vector4.One, 5);

            CanvasUndoRecord removed = undo.GetAndRemoveRecord();
            Assert.True(removed.OldIsFull_NewIsEmpty);
            Assert.Equal((byte)7, removed.oldVoxel_Position_X);
            Assert.Equal((byte)5, removed.oldVoxel_iTexture);

            CanvasUndoRecord added = undo.GetAndRemoveRecord();
            Assert.True(added.OldIsEmpty_NewIsFull);
            // Colours are kept as bytes, so a red of 0.5 comes back as 127.
            Assert.Equal((byte)127, added.oldVoxel_Colour_R);
            Assert.True(undo.GetAndRemoveRecord().IsRecordEmpty);

            // Past its size the oldest record is overwritten.
            for (int i = 0; i < 4; i++)
                undo.AddRecord_NewFull_OldEmpty(i, 0, 0, Vector4.One, 0);
            // Four adds into three slots overwrite the add with x 0, so the rest come back as 3,
            // 2, 1 before the ring is empty.
            Assert.Equal((byte)3, undo.GetAndRemoveRecord().oldVoxel_Position_X);
            Assert.Equal((byte)2, undo.GetAndRemoveRecord().oldVoxel_Position_X);
            Assert.Equal((byte)1, undo.GetAndRemoveRecord().oldVoxel_Position_X);
            Assert.True(undo.GetAndRemoveRecord().IsRecordEmpty);
        }

        [Fact]
        public void SwatchesAndPatternBlocksFollowTheLockRules()
        {
            game.EnterEditor();
            var result = game.Run(() =>
            {
                // In the default lock state, plain colours and grass (column 6, row 0) are open
                // and stone (column 6, row 5) is locked. The same call at the end restores that
                // state.
                EditorState.ClearBlockUnlockState();
                bool plain = EditorState.IsBlockTypeUnlocked(3, 5) && !EditorState.IsBlockTypeAPatternedType(3, 5);
                bool stoneLocked = !EditorState.IsBlockTypeUnlocked(6, 5) && EditorState.IsBlockTypeAPatternedType(6, 5);
                bool grassOpen = EditorState.IsBlockTypeUnlocked(6, 0);
                EditorState.BlockType_UnlockBlock(CanvasBlockTypeNameReMap.Stone);
                bool stoneOpen = EditorState.IsBlockTypeUnlocked(6, 5);

                // A pattern swatch keeps its pattern when a colour is set on it; a plain one takes it.
                EditorState.Action_SetColourSwatch(6, 1);
                // Swatch (6, 1) is a pattern block, so red leaves its pattern index at 2, while
                // the plain swatch (1, 1) takes the red.
                EditorState.Action_SetActiveColourSwatchColour(Color.Red);
                int patternKept = EditorState.GetColourSwatchPatternIndex(6, 1);
                EditorState.Action_SetColourSwatch(1, 1);
                EditorState.Action_SetActiveColourSwatchColour(Color.Red);
                Color plainSet = EditorState.GetColourSwatchColour(1, 1);

                EditorState.ClearBlockUnlockState();
                return (plain, stoneLocked, grassOpen, stoneOpen, patternKept, plainSet);
            });
            Assert.True(result.plain);
            Assert.True(result.stoneLocked);
            Assert.True(result.grassOpen);
            Assert.True(result.stoneOpen);
            Assert.Equal(2, result.patternKept);
            Assert.Equal(Color.Red, result.plainSet);

            // Timer and score blocks share a pattern and are told apart by their red channel.
            Assert.Equal(CanvasBlockTypeNameReMap.TimerStop, CanvasBlockTypeHelper.IdentifyBlockType(new Vector4(1, 0, 0, 1), 7));
            // Pattern 7 reads as a timer block, with red meaning stop and green meaning start;
            // pattern 11 reads as a score block, with gold meaning large and silver meaning small.
            Assert.Equal(CanvasBlockTypeNameReMap.TimerStart, CanvasBlockTypeHelper.IdentifyBlockType(new Vector4(0, 1, 0, 1), 7));
            Assert.Equal(CanvasBlockTypeNameReMap.Score_LargeIncrease, CanvasBlockTypeHelper.IdentifyBlockType(Color.Gold.ToVector4(), 11));
            Assert.Equal(CanvasBlockTypeNameReMap.Score_SmallIncrease, CanvasBlockTypeHelper.IdentifyBlockType(Color.Silver.ToVector4(), 11));
            bool isPattern = false;
            // A gold score block is reported as locked, and the ref argument marks it as a pattern
            // type.
            Assert.False(EditorState.BlockType_IsBlockTypeUnlocked(Color.Gold.ToVector4(), 11, ref isPattern));
            Assert.True(isPattern);
        }
    }
}
