/*
 * Keeps a 100×100×100 voxel canvas in two linked stores. One is a dense array of up to 100000
 * voxel slots, held as pairs of half-precision vectors. The other is a spatial table that maps
 * each grid cell to its slot, or to -1 when the cell is empty. Adding a voxel appends it to the
 * next free slot. Removing one moves the top slot into the hole and repoints that voxel's cell, so
 * the live voxels always occupy slots 0 to nextFreeVoxel-1. Edits made through SetVoxel and
 * SetVoxel_Remove push records onto the shared undo stack; undo replay and file loading use the
 * non-recording variants. The file also turns camera rays into grid cursor positions by stepping
 * from cell boundary to cell boundary.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using System;
using System.IO;
using System.Linq;

namespace VelsaTix
{
    public static class Canvas
    {
        /// <summary>
        /// Cap on live voxels. Every add path checks it against nextFreeVoxel before writing a
        /// slot.
        /// </summary>
        public const int MaximumNumVoxels = 100000;
        public const int CanvasDimensionsX = 100;
        public const int CanvasDimensionsY = 100;
        public const int CanvasDimensionsZ = 100;
        public const float CanvasDimensionsXF = 100.0f;
        public const float CanvasDimensionsYF = 100.0f;
        public const float CanvasDimensionsZF = 100.0f;
        /// <summary>
        /// One lookup entry per grid cell: 100 × 100 × 100 = 1000000.
        /// </summary>
        public const int SpatialLookupArraySize = 1000000;

        // ** Valid indexes are from 0, as such the bounding box max are 1 in from the "apparent" edge of the canvas
        public static BoundingBox CanvasBoundingBox;
        /// <summary>
        /// Axis-aligned planes through the canvas faces. Each is built from three points on the
        /// face, so MinX is the plane x = 0 and MaxX is x = 100.
        /// </summary>
        public static Plane CanvasBBPlane_MinX;
        public static Plane CanvasBBPlane_MaxX;
        public static Plane CanvasBBPlane_MinY;
        public static Plane CanvasBBPlane_MaxY;
        public static Plane CanvasBBPlane_MinZ;
        public static Plane CanvasBBPlane_MaxZ;
        /// <summary>
        /// These sit at 99.99 rather than 100. A ray hit on them lands just inside the far cells
        /// instead of on coordinate 100, which is one past the last valid index 99.
        /// </summary>
        public static Plane CanvasBBPlane_JustBelow_MaxX;
        public static Plane CanvasBBPlane_JustBelow_MaxY;
        public static Plane CanvasBBPlane_JustBelow_MaxZ;
        /// <summary>
        /// Marks a cell with no voxel. Any other value is a slot number into voxelDataBuffer.
        /// </summary>
        private const int SpatialLookup_Empty = -1;

        public static Vector3 Debug_CanvasBoundingBox;
        public static CanvasInt3 Debug_CanvasBoundingBox_V2;

        /// <summary>
        /// Indexed by ConvertSpatialIndex. Holds the slot number of the voxel in each cell, or
        /// SpatialLookup_Empty.
        /// </summary>
        private static int[] voxelSpatialLookup;
        /// <summary>
        /// Slot i uses entries 2i and 2i+1. The first holds (x, y, z, pattern) and the second holds
        /// the colour (r, g, b, a). Half floats store whole numbers exactly up to 2048, so grid
        /// coordinates survive the round trip.
        /// </summary>
        public static HalfVector4[] voxelDataBuffer;
        /// <summary>
        /// Count of live voxels and also the index of the next slot to fill. Slots below it are
        /// live; slots at or above it are stale.
        /// </summary>
        private static int nextFreeVoxel;

        /// <summary>
        /// Undo stack that SetVoxel and SetVoxel_Remove push to, and that Undo_UndoActions pops
        /// from.
        /// </summary>
        public static CanvasUndo undoActions;
        public static CanvasTools voxelTools;
        public static CanvasSceneGen sceneGen;

        /// <summary>
        /// Builds the geometry, then the helpers and buffers. ClearBuffers must run last: a fresh
        /// int array is all zeros, which would map every cell to slot 0 until it is filled with -1.
        /// </summary>
        static Canvas()
        {
            CreateBoundingBoxAndPlanes();
            undoActions = new CanvasUndo(2000*100);                 // Max size is 200k (Number of cubes we can infeasible edit!)
            voxelTools = new CanvasTools();                         // Responsible for editting cubes/voxels
            sceneGen = new CanvasSceneGen();
            voxelSpatialLookup = new int[SpatialLookupArraySize];   // Main point of access to load and set cubes/voxels
            // 262144 entries give 131072 slots. That is above MaximumNumVoxels, so the slot bounds
            // checks in the VoxelArray helpers do not cut in below the cap.
            voxelDataBuffer = new HalfVector4[262144];              // We access this indirectly...basically each "cube" has 2 entries, this is the maximum buffer size we can handle
            nextFreeVoxel = 0;

            ClearBuffers();
        }

        /// <summary>
        /// Sets up the bounding box from 0 to 100 on each axis, the six face planes, and the three
        /// just-inside planes used by CalculateCursorPosition.
        /// </summary>
        private static void CreateBoundingBoxAndPlanes()
        {
            int canvasX = 100;
            int canvasY = 100;
            int canvasZ = 100;
            float delta = 0.01f;

            // Far-face offsets: 100 - 0.01 = 99.99 on each axis.
            float xf = ((float)canvasX) - delta;
            float yf = ((float)canvasY) - delta;
            float zf = ((float)canvasZ) - delta;

            Debug_CanvasBoundingBox = new Vector3(0, 0, 0);
            Debug_CanvasBoundingBox_V2 = new CanvasInt3();
            CanvasBoundingBox = new BoundingBox(new Vector3(0, 0, 0), new Vector3(((float)canvasX), ((float)canvasY), ((float)canvasZ)));  // We want to actually check when the block is in the canvas, this is the actual bounding box for the voxels!
            CanvasBBPlane_MinX = new Plane(new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 1, 1));
            CanvasBBPlane_MaxX = new Plane(new Vector3(((float)canvasX), 0, 0), new Vector3(((float)canvasX), 1, 0), new Vector3(((float)canvasX), 1, 1));
            CanvasBBPlane_MinY = new Plane(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1));
            CanvasBBPlane_MaxY = new Plane(new Vector3(0, ((float)canvasY), 0), new Vector3(1, ((float)canvasY), 0), new Vector3(1, ((float)canvasY), 1));
            CanvasBBPlane_MinZ = new Plane(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0));
            CanvasBBPlane_MaxZ = new Plane(new Vector3(0, 0, ((float)canvasZ)), new Vector3(1, 0, ((float)canvasZ)), new Vector3(1, 1, ((float)canvasZ)));
            CanvasBBPlane_JustBelow_MaxX = new Plane(new Vector3(xf, 0, 0), new Vector3(xf, 1, 0), new Vector3(xf, 1, 1));
            CanvasBBPlane_JustBelow_MaxY = new Plane(new Vector3(0, yf, 0), new Vector3(1, yf, 0), new Vector3(1, yf, 1));
            CanvasBBPlane_JustBelow_MaxZ = new Plane(new Vector3(0, 0, zf), new Vector3(1, 0, zf), new Vector3(1, 1, zf));
        }

        // ** Content and where to draw
        public static void LoadContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            sceneGen.LoadContent(graphicsDev, content);
        }

        /// <summary>
        /// Empties the canvas by marking every cell empty, zeroing every data entry and resetting
        /// the slot count. The undo stack is left alone; ResetEverythingSceneForStartup clears it
        /// as well.
        /// </summary>
        public static void ClearBuffers()
        {
            // Clear the voxel spatial lookup
            for (var i = 0; i < SpatialLookupArraySize; i++)
            {
                voxelSpatialLookup[i] = SpatialLookup_Empty;
            }

            // Clear the actual voxel buffer
            VoxelArrayClear();
            nextFreeVoxel = 0;
        }

        /// <summary>
        /// Drops all undo records and leaves the voxels as they are.
        /// </summary>
        internal static void ClearAllUndoActions()
        {
            if (Canvas.undoActions != null)
            {
                Canvas.undoActions.Clear();
            }
        }

        /// <summary>
        /// Full reset: empties the canvas, then the undo stack, so no undo record points at a voxel
        /// that no longer exists.
        /// </summary>
        internal static void ResetEverythingSceneForStartup()
        {
            ClearBuffers();
            if (Canvas.undoActions != null)
            {
                Canvas.undoActions.Clear();
            }
        }

        /// <summary>
        /// Reads the voxel at a cell. Returns false for an out-of-range or empty cell and leaves
        /// the outputs untouched in that case. The colour is returned as RGB only.
        /// </summary>
        public static bool ExamineVoxel(int iXX, int iYY, int iZZ, ref Color colourOut, ref int ipatternOut)
        {
            int iX, iY, iZ, iPattern = 0;
            Vector4 colour = new Vector4();

            // Each coordinate is narrowed to short and widened back, so only its low 16 bits reach
            // the range check.
            iX = (int)((short)iXX);
            iY = (int)((short)iYY);
            iZ = (int)((short)iZZ);

            if (IsValidIndex((short)iX, (short)iY, (short)iZ) == false) return false;
            int index = ConvertSpatialIndex((short)iX, (short)iY, (short)iZ);
            int index2 = voxelSpatialLookup[index];
            // Any negative slot counts as empty, not just the -1 marker.
            if (index2 == -1) return false;
            if (index2 < 0) return false;

            // VOXEL ACCESS "VOXELDATABUFFER" is an array of dynamic size for voxel data
            VoxelArrayGetValue(voxelSpatialLookup[index], ref iX, ref iY, ref iZ, ref colour, ref iPattern);

            // The stored alpha is dropped here, so the returned Color is built from the red, green
            // and blue channels only.
            colourOut = new Color(colour.X, colour.Y, colour.Z);
            ipatternOut = iPattern;

            return true;
        }

        /// <summary>
        /// Removes the voxel at a cell and records the removal for undo. Out-of-range or empty
        /// cells are ignored and push no record.
        /// </summary>
        public static void SetVoxel_Remove(short iX, short iY, short iZ)
        {
            if (IsValidIndex(iX, iY, iZ) == false) return;

            int index = ConvertSpatialIndex(iX, iY, iZ);
            int index2 = voxelSpatialLookup[index];

            if (index2 == -1) return;
            if (index2 < 0) return;

            int old_iX, old_iY, old_iZ;
            old_iX = 0; old_iY = 0; old_iZ = 0;
            int old_iPattern;
            old_iPattern = 0;
            Vector4 old_colour = new Vector4();
            old_colour.X = 0.25f;
            old_colour.Y = 0.25f;
            old_colour.Z = 0.25f;

            // Reads the voxel's stored position, colour and pattern so the undo record can rebuild
            // it. The 0.25 defaults are overwritten because the slot was found valid above.
            VoxelArrayGetValue(voxelSpatialLookup[index], ref old_iX, ref old_iY, ref old_iZ, ref old_colour, ref old_iPattern);
            undoActions.AddRecord_NewEmpty_OldFull(old_iX, old_iY, old_iZ, old_colour, old_iPattern);

            // Frees the cell before the slot is compacted. SetVoxel_MoveDownTopRecord then only
            // repoints the cell of the voxel it moves.
            voxelSpatialLookup[index] = SpatialLookup_Empty;

            SetVoxel_MoveDownTopRecord(index2);
        }

        /// <summary>
        /// Byte overload used by undo replay. It widens the coordinates and defers to the short
        /// version.
        /// </summary>
        public static void SetVoxel_Remove_WithoutUndoRecording(byte iXb, byte iYb, byte iZb)
        {
            SetVoxel_Remove_WithoutUndoRecording((short)iXb, (short)iYb, (short)iZb);
        }

        /// <summary>
        /// Same removal as SetVoxel_Remove but pushes no undo record. Undo replay and
        /// overwrite-in-place use it so they do not add entries to the stack they work from.
        /// </summary>
        public static void SetVoxel_Remove_WithoutUndoRecording(short iX, short iY, short iZ)
        {
            if (IsValidIndex(iX, iY, iZ) == false) return;

            int index = ConvertSpatialIndex(iX, iY, iZ);
            int index2 = voxelSpatialLookup[index];

            if (index2 == -1) return;
            if (index2 < 0) return;

            voxelSpatialLookup[index] = SpatialLookup_Empty;

            SetVoxel_MoveDownTopRecord(index2);
        }

        /// <summary>
        /// Fills the hole at slot iReplaceVox by copying the top live slot into it, keeping the
        /// live slots packed. For example, with 5 live voxels, removing slot 1 copies slot 4 into
        /// slot 1, points slot 4's old cell at 1, and drops the count to 4.
        /// </summary>
        private static void SetVoxel_MoveDownTopRecord(int iReplaceVox)
        {
            // Nothing is live, so there is no top slot to move.
            if (nextFreeVoxel <= 0) return;

            // EVEN IF THIS IS THE *LAST CUBE* IN THE LIST???
            if (iReplaceVox == nextFreeVoxel - 1)
            {
                // The removed slot was the top one, so shrinking the count is enough and no copy
                // is needed.
                nextFreeVoxel--;
                return;
            }

            // MOVE THE TOP VOXEL DOWN, TO FILL THE HOLE!
            VoxelArrayReplaceVoxelValue(/*leftvalue*/iReplaceVox, /*rightvalue*/nextFreeVoxel - 1);

            // Update the top voxel index in the lookup
            int index = VoxelArrayGetIndexInSpatialIndexArray(iReplaceVox);
            // The moved voxel's cell is found from its own stored coordinates, now held in slot
            // iReplaceVox, and is repointed at its new slot.
            voxelSpatialLookup[index] = iReplaceVox;

            nextFreeVoxel--;
        }

        /// <summary>
        /// Places a voxel and records undo. An empty cell gets an add record; an occupied cell is
        /// cleared first and gets a replace record holding the old voxel.
        /// </summary>
        public static void SetVoxel(short iX, short iY, short iZ, Vector4 rgba, int iTexPattern)
        {
            // New code 27-07-2013
            bool emptySpaceToStartWith = false, success = false;
            int old_iX, old_iY, old_iZ, old_iPattern;
            old_iX = 0; old_iY = 0; old_iZ = 0; old_iPattern = 0;
            Vector4 old_colour = new Vector4();

            // The capacity check runs before the cell is examined. At the cap, even a replacement
            // that would not grow the count is refused, and no undo record is pushed.
            bool cannotAdd = CannotAddMoreBlocks();
            if (cannotAdd == true) return;

            if (IsValidIndex(iX, iY, iZ) == false) return;

            // On an occupied cell this also copies the existing voxel into the old_ values for the
            // replace record.
            if (IsSpaceEmpty(iX, iY, iZ, ref old_iX, ref old_iY, ref old_iZ, ref old_colour, ref old_iPattern) == true)
            {
                success = SetVoxelHelper(iX, iY, iZ, rgba, iTexPattern);
                emptySpaceToStartWith = true;
            }
            else
            {
                // We're going to overwrite the already existing block, and add a new one there in its place!
                Canvas.SetVoxel_Remove_WithoutUndoRecording(iX, iY, iZ);
                // The removal just freed a slot, so the count is below the cap checked earlier
                // when this append runs.
                success = SetVoxelHelper(iX, iY, iZ, rgba, iTexPattern);
            }

            // Update the undo stack
            if (emptySpaceToStartWith == true)
            {
                if (success == true) undoActions.AddRecord_NewFull_OldEmpty(iX, iY, iZ, rgba, iTexPattern);
            }
            else
            {
                // If the append failed after the old voxel was removed, the cell is now empty, so
                // the change is recorded as a removal of the old voxel.
                if (success == true) undoActions.AddRecord_NewFull_OldFull(iX, iY, iZ, rgba, iTexPattern, old_iX, old_iY, old_iZ, old_colour, old_iPattern);
                else undoActions.AddRecord_NewEmpty_OldFull(old_iX, old_iY, old_iZ, old_colour, old_iPattern);
            }
        }

        /// <summary>
        /// Non-recording placement used by undo replay and file loading. Byte coordinates allow 0
        /// to 255, and the validity check limits them to 0 to 99.
        /// </summary>
        public static void SetVoxel_WithoutUndoRecording(byte iXb, byte iYb, byte iZb, Vector4 rgba, int iTexPattern)
        {
            bool cannotAdd = CannotAddMoreBlocks();
            if (cannotAdd == true) return;

            // New code 27-07-2013
            short iX = (short)iXb;
            short iY = (short)iYb;
            short iZ = (short)iZb;

            if (IsValidIndex(iX, iY, iZ) == false) return;
            
            int old_iX, old_iY, old_iZ, old_iPattern;
            old_iX = 0; old_iY = 0; old_iZ = 0; old_iPattern = 0;
            Vector4 old_colour = new Vector4();

            // The old_ values filled here are not used; the call serves only as the emptiness
            // test.
            if (IsSpaceEmpty(iX, iY, iZ, ref old_iX, ref old_iY, ref old_iZ, ref old_colour, ref old_iPattern) == true)
            {
                // The space was empty
                SetVoxelHelper(iX, iY, iZ, rgba, iTexPattern);
            }
            else
            {
                // We're going overwrite the already existing block, and add a new one there...
                Canvas.SetVoxel_Remove_WithoutUndoRecording(iXb, iYb, iZb);
                SetVoxelHelper(iX, iY, iZ, rgba, iTexPattern);
            }
        }

        /// <summary>
        /// Appends a voxel at the top slot and points its cell at that slot. The caller must make
        /// sure the cell is empty, or the old slot becomes unreachable from the lookup.
        /// </summary>
        private static bool SetVoxelHelper(short iX, short iY, short iZ, Vector4 rgba, int iTexPattern)
        {
            // Take no action if already maximum
            if (nextFreeVoxel >= Canvas.MaximumNumVoxels) return false;

            // Coordinates that reach here have passed IsValidIndex, so the clamping inside
            // ConvertSpatialIndex does not move them.
            int index = ConvertSpatialIndex(iX, iY, iZ); //(iX + iZ * canvasDimX + canvasDimX * canvasDimZ * iY);
            voxelSpatialLookup[index] = nextFreeVoxel;

            VoxelArraySetValue(nextFreeVoxel, iX, iY, iZ, rgba, iTexPattern);
            // Advancing the count after the write makes the new slot live.
            nextFreeVoxel++;

            return true;
        }

        /// <summary>
        /// True once the count reaches MaximumNumVoxels.
        /// </summary>
        private static bool CannotAddMoreBlocks()
        {
            return (nextFreeVoxel >= Canvas.MaximumNumVoxels);
        }

        /// <summary>
        /// Recolours one randomly picked live voxel in place, keeping its position. No undo record
        /// is pushed.
        /// </summary>
        public static void RandomlyChangeVoxel(Vector4 rgba, int iTexPattern)
        {
            // Needs at least 4 live voxels, so that the range from 1 to count-2 is not empty.
            if (nextFreeVoxel < 4) return;

            int id;
            id = EddsXNAPatternsV2.GenerateRandom.Integer(1, nextFreeVoxel - 2);
            // Clamps the pick to [1, count-2], so the first and last live slots are never chosen.
            if (id > nextFreeVoxel - 2) id = nextFreeVoxel - 2;
            if (id < 1) id = 1;
            if (id >= Canvas.MaximumNumVoxels) return;

            // VOXEL ACCESS "VOXELDATABUFFER" is an array of dynamic size for voxel data
            int iX = 0, iY = 0, iZ = 0, iPattern = 0;
            Vector4 colour = new Vector4();
            // Only the position read here is used; the stored colour and pattern are replaced
            // below.
            VoxelArrayGetValue(id, ref iX, ref iY, ref iZ, ref colour, ref iPattern);

            VoxelArraySetValue(id, iX, iY, iZ, rgba, iTexPattern);
        }

        /// <summary>
        /// Remaining capacity, clamped to [0, MaximumNumVoxels]. For example, with 99990 live
        /// voxels it returns 10.
        /// </summary>
        public static int GetNumberOfFreeBlocks()
        {
            int iFreeSize = Canvas.MaximumNumVoxels - nextFreeVoxel;

            if (iFreeSize < 0) { iFreeSize = 0; }
            else if (iFreeSize >= Canvas.MaximumNumVoxels) { iFreeSize = MaximumNumVoxels; }

            return iFreeSize;
        }

        /// <summary>
        /// Int wrappers narrow to short and go through the undo-recording paths.
        /// </summary>
        public static void AddVoxel(int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            SetVoxel((short)iX, (short)iY, (short)iZ, rgba, iPattern);
        }

        public static void RemoveVoxel(int iX, int iY, int iZ)
        {
            SetVoxel_Remove((short)iX, (short)iY, (short)iZ);
        }

        /// <summary>
        /// Applies the active brush at a cell using the editor's current size, colour and pattern.
        /// Removal ignores the colour and pattern.
        /// </summary>
        public static void AddOrRemoveVoxelUsingCurrentSettings(int iX, int iY, int iZ, bool removeBlocksInstead)
        {
            EditorStateBrush brush = EditorState.GetActiveSwapBrush_BrushSize();
            Vector4 rgba = EditorState.GetActiveSwapBrush_ColorVec4();
            int texPtrn = EditorState.GetActiveSwapBrush_PatternIndex();
            if (removeBlocksInstead == false)
                AddVoxelUsingBrush(brush, iX, iY, iZ, rgba, texPtrn);
            else
                RemoveVoxelUsingBrush(brush, iX, iY, iZ);
        }

        /// <summary>
        /// Fills an inclusive box from i - widthNegative to i + widthPositive on every axis, one
        /// undo-recorded SetVoxel per cell. For example, widths (2, 1) around x = 10 cover x 9 to
        /// 12. Cells outside the canvas are skipped by SetVoxel, so a brush at the edge is clipped.
        /// </summary>
        public static void AddVoxels(int iX, int iY, int iZ, Vector4 rgba, int iTexPattern, int additionWidthPositive, int additionWidthNegative)
        {
            for (int x = iX - additionWidthNegative; x <= iX + additionWidthPositive; x++)
            {
                for (int y = iY - additionWidthNegative; y <= iY + additionWidthPositive; y++)
                {
                    for (int z = iZ - additionWidthNegative; z <= iZ + additionWidthPositive; z++)
                    {
                        SetVoxel((short)x, (short)y, (short)z, rgba, iTexPattern);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the inclusive box from (iX, iY, iZ) to the max corner. If any min exceeds its max,
        /// nothing is placed.
        /// </summary>
        public static void AddVoxels(int iX, int iY, int iZ, int iX_MaxInclusive, int iY_MaxInclusive, int iZ_MaxInclusive, Vector4 rgba, int iTexPattern)
        {
            for (int x = iX; x <= iX_MaxInclusive; x++)
            {
                for (int y = iY; y <= iY_MaxInclusive; y++)
                {
                    for (int z = iZ; z <= iZ_MaxInclusive; z++)
                    {
                        SetVoxel((short)x, (short)y, (short)z, rgba, iTexPattern);
                    }
                }
            }
        }

        /// <summary>
        /// Removal counterpart of the width-based AddVoxels, with the same inclusive extents and
        /// the same clipping at the canvas edge.
        /// </summary>
        public static void RemoveVoxels(int iX, int iY, int iZ, int additionWidthPositive, int additionWidthNegative)
        {
            for (int x = iX - additionWidthNegative; x <= iX + additionWidthPositive; x++)
            {
                for (int y = iY - additionWidthNegative; y <= iY + additionWidthPositive; y++)
                {
                    for (int z = iZ - additionWidthNegative; z <= iZ + additionWidthPositive; z++)
                    {
                        SetVoxel_Remove((short)x, (short)y, (short)z);
                    }
                }
            }
        }

        /// <summary>
        /// Removal counterpart of the corner-based AddVoxels.
        /// </summary>
        public static void RemoveVoxels(int iX, int iY, int iZ, int iX_MaxInclusive, int iY_MaxInclusive, int iZ_MaxInclusive)
        {
            for (int x = iX; x <= iX_MaxInclusive; x++)
            {
                for (int y = iY; y <= iY_MaxInclusive; y++)
                {
                    for (int z = iZ; z <= iZ_MaxInclusive; z++)
                    {
                        SetVoxel_Remove((short)x, (short)y, (short)z);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each brush to a shape. 1M is one cell; 2M is a 2×2×2 box from the cell toward +x,
        /// +y, +z; 3M is a centred 3×3×3 box; 4M spans -1 to +2 on each axis (64 cells); 5M is a
        /// centred 5×5×5 box. The Cross brushes use the helpers below. Any other brush value does
        /// nothing.
        /// </summary>
        public static void AddVoxelUsingBrush(EditorStateBrush brush, int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            if (brush == EditorStateBrush.Brush_1M)
            {
                AddVoxel(iX, iY, iZ, rgba, iPattern);
            }
            else if (brush == EditorStateBrush.Brush_2M)
            {
                AddVoxels(iX, iY, iZ, rgba, iPattern, 1, 0);
            }
            else if (brush == EditorStateBrush.Brush_3M)
            {
                AddVoxels(iX, iY, iZ, rgba, iPattern, 1, 1);
            }
            else if (brush == EditorStateBrush.Brush_3MCross)
            {
                AddVoxelUsingBrushCross_3M(iX, iY, iZ, rgba, iPattern);
            }
            else if (brush == EditorStateBrush.Brush_4M)
            {
                AddVoxels(iX, iY, iZ, rgba, iPattern, 2, 1);
            }
            else if (brush == EditorStateBrush.Brush_4MCross)
            {
                AddVoxelUsingBrushCross_4M(iX, iY, iZ, rgba, iPattern);
            }
            else if (brush == EditorStateBrush.Brush_5M)
            {
                AddVoxels(iX, iY, iZ, rgba, iPattern, 2, 2);
            }
            else if (brush == EditorStateBrush.Brush_5MCross)
            {
                AddVoxelUsingBrushCross_5M(iX, iY, iZ, rgba, iPattern);
            }
        }

        /// <summary>
        /// Seven cells: the centre plus its six face neighbours.
        /// </summary>
        private static void AddVoxelUsingBrushCross_3M(int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            SetVoxel((short)(iX), (short)(iY), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX + 1), (short)(iY), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX - 1), (short)(iY), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY - 1), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY + 1), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY), (short)(iZ - 1), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY), (short)(iZ + 1), rgba, iPattern);
        }

        /// <summary>
        /// 32 cells. The core covers x from iX-1 to iX+2 and y, z from i to i+1 (16 cells). Four
        /// 2×2 caps of 4 cells each sit at y = iY+2, y = iY-1, z = iZ+2 and z = iZ-1.
        /// </summary>
        private static void AddVoxelUsingBrushCross_4M(int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            // X_AXIS are left/right positions to add new blocks
            AddVoxels(iX - 1, iY, iZ, /*x to inclusive*/iX + 2, iY + 1, iZ + 1, rgba, iPattern);

            // Y_AXIS part 1 and 2 are the pips that stick out from the cross
            AddVoxels(iX, iY + 2, iZ, /*x to inclusive*/iX + 1, iY + 2, iZ + 1, rgba, iPattern);
            AddVoxels(iX, iY - 1, iZ, /*x to inclusive*/iX + 1, iY - 1, iZ + 1, rgba, iPattern);

            // Z_AXIS part 1 and 2 are the pips that stick out from the cross
            AddVoxels(iX, iY, iZ + 2, /*x to inclusive*/iX + 1, iY + 1, iZ + 2, rgba, iPattern);
            AddVoxels(iX, iY, iZ - 1, /*x to inclusive*/iX + 1, iY + 1, iZ - 1, rgba, iPattern);
        }

        /// <summary>
        /// 33 cells: a full centred 3×3×3 block plus one cell two steps out along each of the six
        /// axis directions.
        /// </summary>
        private static void AddVoxelUsingBrushCross_5M(int iX, int iY, int iZ, Vector4 rgba, int iPattern)
        {
            // Main cross - 3x3x3
            AddVoxels(iX, iY, iZ, rgba, iPattern, 1, 1);

            int cube_dist_extra = 2;
            SetVoxel((short)(iX + cube_dist_extra), (short)(iY), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX - cube_dist_extra), (short)(iY), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY + cube_dist_extra), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY - cube_dist_extra), (short)(iZ), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY), (short)(iZ + cube_dist_extra), rgba, iPattern);
            SetVoxel((short)(iX), (short)(iY), (short)(iZ - cube_dist_extra), rgba, iPattern);
        }

        /// <summary>
        /// Removal counterpart of AddVoxelUsingBrushCross_3M, covering the same seven cells.
        /// </summary>
        private static void RemoveVoxelUsingBrush_3M(int iX, int iY, int iZ)
        {
            SetVoxel_Remove((short)(iX), (short)(iY), (short)(iZ));
            SetVoxel_Remove((short)(iX + 1), (short)(iY), (short)(iZ));
            SetVoxel_Remove((short)(iX - 1), (short)(iY), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY - 1), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY + 1), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY), (short)(iZ - 1));
            SetVoxel_Remove((short)(iX), (short)(iY), (short)(iZ + 1));
        }

        /// <summary>
        /// Removal counterpart of AddVoxelUsingBrushCross_4M, covering the same 32 cells.
        /// </summary>
        private static void RemoveVoxelUsingBrush_4M(int iX, int iY, int iZ)
        {
            // X_AXIS are left/right positions to add new blocks
            RemoveVoxels(iX - 1, iY, iZ, /*x to inclusive*/iX + 2, iY + 1, iZ + 1);

            // Y_AXIS part 1 and 2 are the pips that stick out from the cross
            RemoveVoxels(iX, iY + 2, iZ, /*x to inclusive*/iX + 1, iY + 2, iZ + 1);
            RemoveVoxels(iX, iY - 1, iZ, /*x to inclusive*/iX + 1, iY - 1, iZ + 1);

            // Z_AXIS part 1 and 2 are the pips that stick out from the cross
            RemoveVoxels(iX, iY, iZ + 2, /*x to inclusive*/iX + 1, iY + 1, iZ + 2);
            RemoveVoxels(iX, iY, iZ - 1, /*x to inclusive*/iX + 1, iY + 1, iZ - 1);
        }

        /// <summary>
        /// Removal counterpart of AddVoxelUsingBrushCross_5M, covering the same 33 cells.
        /// </summary>
        private static void RemoveVoxelUsingBrush_5M(int iX, int iY, int iZ)
        {
            // Main cross - 3x3x3
            RemoveVoxels(iX, iY, iZ, 1, 1);

            // Some extrsa
            int cube_dist_extra = 2;
            SetVoxel_Remove((short)(iX + cube_dist_extra), (short)(iY), (short)(iZ));
            SetVoxel_Remove((short)(iX - cube_dist_extra), (short)(iY), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY + cube_dist_extra), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY - cube_dist_extra), (short)(iZ));
            SetVoxel_Remove((short)(iX), (short)(iY), (short)(iZ + cube_dist_extra));
            SetVoxel_Remove((short)(iX), (short)(iY), (short)(iZ - cube_dist_extra));
        }

        /// <summary>
        /// Removal dispatch. The extents for each brush match AddVoxelUsingBrush, so removing with
        /// a brush clears exactly what adding with it placed.
        /// </summary>
        public static void RemoveVoxelUsingBrush(EditorStateBrush brush, int iX, int iY, int iZ)
        {
            if (brush == EditorStateBrush.Brush_1M)
            {
                SetVoxel_Remove((short)iX, (short)iY, (short)iZ);
            }
            else if (brush == EditorStateBrush.Brush_2M)
            {
                RemoveVoxels(iX, iY, iZ, 1, 0);
            }
            else if (brush == EditorStateBrush.Brush_3M)
            {
                RemoveVoxels(iX, iY, iZ, 1, 1);
            }
            else if (brush == EditorStateBrush.Brush_3MCross)
            {
                RemoveVoxelUsingBrush_3M(iX, iY, iZ);
            }
            else if (brush == EditorStateBrush.Brush_4M)
            {
                RemoveVoxels(iX, iY, iZ, 2, 1);
            }
            else if (brush == EditorStateBrush.Brush_4MCross)
            {
                RemoveVoxelUsingBrush_4M(iX, iY, iZ);
            }
            else if (brush == EditorStateBrush.Brush_5M)
            {
                RemoveVoxels(iX, iY, iZ, 2, 2);
            }
            else if (brush == EditorStateBrush.Brush_5MCross)
            {
                RemoveVoxelUsingBrush_5M(iX, iY, iZ);
            }
        }

        // In developement - skyscrapers within the scene hood
        public static void AddVoxel_SkyscraperBlock(int iX, int iY, int iZ)
        {
            // A grey with equal red, green and blue from GenerateRandom.Float(0.1, 0.25), full
            // alpha and pattern 0, placed through the undo-recording SetVoxel.
            float fCol;
            fCol = EddsXNAPatternsV2.GenerateRandom.Float(0.1f, 0.25f);
            SetVoxel((short)iX, (short)iY, (short)iZ, new Vector4(fCol, fCol, fCol, 1.0f), 0);
            return;
        }

        /// <summary>
        /// Zeroes every entry, including slots above the live count.
        /// </summary>
        private static void VoxelArrayClear()
        {
            for (int i = 0; i < voxelDataBuffer.Length; i++)
            {
                voxelDataBuffer[i] = new HalfVector4();
            }
        }

        /// <summary>
        /// Writes slot iVoxel's two entries: position and pattern first, then colour. Out-of-range
        /// slots are silently skipped.
        /// </summary>
        private static void VoxelArraySetValue(int iVoxel, int iX, int iY, int iZ, Vector4 rgba, int iTexPattern)
        {
            if (iVoxel < 0) return;
            // The check is on the second entry of the pair, 2i+1, so both writes are in bounds.
            if (((iVoxel * 2) + 1) >= voxelDataBuffer.Length) return;

            int iA, iB;

            iA = (iVoxel * 2);

            iB = iA + 1;

            voxelDataBuffer[iA] = new HalfVector4((float)iX, (float)iY, (float)iZ, (float)iTexPattern);
            voxelDataBuffer[iB] = new HalfVector4(rgba.X, rgba.Y, rgba.Z, rgba.W);
        }

        /// <summary>
        /// Reads slot iVoxel back into the refs, truncating position and pattern to int. For an
        /// out-of-range slot the refs keep the caller's values.
        /// </summary>
        private static void VoxelArrayGetValue(int iVoxel, ref int iX, ref int iY, ref int iZ, ref Microsoft.Xna.Framework.Vector4 rgba, ref int iTexPattern)
        {
            if (iVoxel < 0) return;
            if (((iVoxel * 2) + 1) >= voxelDataBuffer.Length) return;

            int iA, iB;

            iA = (iVoxel * 2);

            iB = iA + 1;

            Vector4 dataRow0 = voxelDataBuffer[iA].ToVector4();
            Vector4 dataRow1 = voxelDataBuffer[iB].ToVector4();
            iX = (int)dataRow0.X;
            iY = (int)dataRow0.Y;
            iZ = (int)dataRow0.Z;
            iTexPattern = (int)dataRow0.W;
            // The full stored colour, alpha included, is returned.
            rgba = dataRow1;
        }

        /// <summary>
        /// Copies both entries of slot iRightVal into slot iLeftVal. The source slot keeps its
        /// data; SetVoxel_MoveDownTopRecord then drops it from the live range.
        /// </summary>
        private static void VoxelArrayReplaceVoxelValue(int iLeftVal, int iRightVal)
        {
            if (iLeftVal < 0 || iRightVal < 0) return;
            if (((iLeftVal * 2) + 1) >= voxelDataBuffer.Length) return;
            if (((iRightVal * 2) + 1) >= voxelDataBuffer.Length) return;

            int iA, iB, iC, iD;

            iA = (iLeftVal * 2);
            iB = (iRightVal * 2);

            iC = iA + 1;
            iD = iB + 1;

            voxelDataBuffer[iA] = voxelDataBuffer[iB];
            voxelDataBuffer[iC] = voxelDataBuffer[iD];
        }

        /// <summary>
        /// Maps a slot back to its grid cell through the coordinates stored in the slot itself.
        /// This is how compaction finds which lookup entry to repoint.
        /// </summary>
        private static int VoxelArrayGetIndexInSpatialIndexArray(int iVoxel)
        {
            // Gets the voxel position, and converts the to the array-ordered position
            // This allows the renderer to find a voxel in spatial order!
            if (iVoxel < 0) return 0;
            if (((iVoxel * 2) + 1) >= voxelDataBuffer.Length) return 0;

            int iA;

            iA = (iVoxel * 2);

            Vector4 dataRow0 = voxelDataBuffer[iA].ToVector4();

            return ConvertSpatialIndex((short)dataRow0.X, (short)dataRow0.Y, (short)dataRow0.Z);
        }

        /// <summary>
        /// Strict range check of 0 to 99 on each axis. The add and remove paths use it to skip
        /// out-of-canvas cells rather than clamp them.
        /// </summary>
        public static bool IsValidIndex(short iX, short iY, short iZ)
        {
            // Return false if outside the spatial array
            if (iX < 0 || iX >= 100) return false;
            if (iY < 0 || iY >= 100) return false;
            if (iZ < 0 || iZ >= 100) return false;
            return true;
        }

        public static bool IsValidIndex(int iX, int iY, int iZ)
        {
            if (iX < 0 || iX >= 100) return false;
            if (iY < 0 || iY >= 100) return false;
            if (iZ < 0 || iZ >= 100) return false;
            return true;
        }

        /// <summary>
        /// Clamps each coordinate to 0 to 99 in place. Out-of-range input then maps to the nearest
        /// edge cell instead of outside the lookup array.
        /// </summary>
        private static void ValidateIndex_KeepAtEnds(ref short iX, ref short iY, ref short iZ)
        {
            // As above - but catches them to the edge instead and doesnt return false!

            if (iX < 0) iX = 0;
            else if (iX >= 100) iX = 99;

            if (iY < 0) iY = 0;
            else if (iY >= 100) iY = 99;

            if (iZ < 0) iZ = 0;
            else if (iZ >= 100) iZ = 99;
        }

        /// <summary>
        /// Layout puts x fastest, then z, then y. For example, (3, 2, 5) gives 3 + 5·100 + 2·10000
        /// = 20503, and (99, 99, 99) gives 999999, the last entry. Because of the clamp, (-5, 50,
        /// 120) reads the cell (0, 50, 99).
        /// </summary>
        public static int ConvertSpatialIndex(short iX, short iY, short iZ)
        {
            ValidateIndex_KeepAtEnds(ref iX, ref iY, ref iZ);
            return (int)(iX + iZ * 100 + 10000 * iY);
        }

        /// <summary>
        /// Out-of-range coordinates are clamped by ConvertSpatialIndex, so this reports on the
        /// nearest edge cell rather than failing.
        /// </summary>
        public static bool IsSpaceEmpty(short iX, short iY, short iZ)
        {
            // Return false if outside the spatial array
            int index = ConvertSpatialIndex(iX, iY, iZ);
            return (voxelSpatialLookup[index] == SpatialLookup_Empty);
        }

        public static bool IsSpaceEmpty(CanvasInt3 pos)
        {
            return IsSpaceEmpty((short)pos.iX, (short)pos.iY, (short)pos.iZ);
        }

        public static bool IsSpaceEmpty(int iX, int iY, int iZ)
        {
            return IsSpaceEmpty((short)iX, (short)iY, (short)iZ);
        }

        /// <summary>
        /// Same emptiness test. When the cell is occupied, it also copies that voxel's position,
        /// colour and pattern into the refs; when empty, the refs are untouched.
        /// </summary>
        public static bool IsSpaceEmpty(short iX, short iY, short iZ, ref int old_iX, ref int old_iY, ref int old_iZ, ref Vector4 old_rgba, ref int old_iTexPattern)
        {
            // Return false if outside the spatial array - assume its true for now, it doesnt really matter...
            int index = ConvertSpatialIndex(iX, iY, iZ);

            bool empty = (voxelSpatialLookup[index] == SpatialLookup_Empty);

            if (empty == false)
            {
                VoxelArrayGetValue(voxelSpatialLookup[index], ref old_iX, ref old_iY, ref old_iZ, ref old_rgba, ref old_iTexPattern);
            }

            return empty;
        }

        /// <summary>
        /// Returns whether the cell holds a voxel and passes its pattern out through i_texPattern.
        /// For an empty cell the pattern keeps the caller's value.
        /// </summary>
        public static bool IsSpaceFullGetCubeType(int iX, int iY, int iZ, ref int i_texPattern)
        {
            int old_iX, old_iY, old_iZ;
            old_iX = 0; old_iY = 0; old_iZ = 0;
            Vector4 old_rgba = new Vector4();

            // Return false if outside the spatial array - assume its true for now, it doesnt really matter...
            bool full = !IsSpaceEmpty((short)iX, (short)iY, (short)iZ, ref old_iX, ref old_iY, ref old_iZ, ref old_rgba, ref i_texPattern);
            return full;
        }

        public static bool IsSpaceFullGetCubeType(int iX, int iY, int iZ, ref CanvasBlockTypeNameReMap block_type)
        {
            int old_iX, old_iY, old_iZ, old_iTexPattern;
            old_iX = 0; old_iY = 0; old_iZ = 0; old_iTexPattern = 0;
            Vector4 old_rgba = new Vector4();

            // Return false if outside the spatial array - assume its true for now, it doesnt really matter...
            bool full = !IsSpaceEmpty((short)iX, (short)iY, (short)iZ, ref old_iX, ref old_iY, ref old_iZ, ref old_rgba, ref old_iTexPattern);
            // IdentifyBlockType runs even for an empty cell, on the zero colour and pattern 0 set
            // up above.
            block_type = CanvasBlockTypeHelper.IdentifyBlockType(old_rgba, old_iTexPattern);
            return full;
        }

        /// <summary>
        /// Per-frame editor input. It runs only on the editor window with the camera in editor
        /// mode, then dispatches to the active drawing tool.
        /// </summary>
        public static void Update()
        {
            // Are we in the editor?
            if (UIWindows.OnEditorWindow == false) return;

            // Are we in paint mode
            if (EditorState.IsCameraInEditorMode() == false) return;

            bool pickerUsed = false;

            // The eyedropper gets the input first. When it reports a pick, the tool handlers below
            // are skipped for this frame.
            if (EditorState.IsAnyDrawingToolSelected())
            {
                pickerUsed = voxelTools.Update_HandleUserInput_ColourSamplerEyeDropper();
            }

            if (pickerUsed == false)
            {
                if (EditorState.activeTool == EditorStateTool.Pen)
                {
                    voxelTools.Update_HandleUserInput_Pen();
                }
                else if (EditorState.activeTool == EditorStateTool.Line)
                {
                    voxelTools.Update_HandleUserInput_LineTool();
                } 
                else if (EditorState.activeTool == EditorStateTool.Cube)
                {
                    voxelTools.Update_HandleUserInput_CubeTool();
                }
                else if (EditorState.activeTool == EditorStateTool.Triangle)
                {
                    voxelTools.Update_HandleUserInput_TriangleTool();
                }
                else if (EditorState.activeTool == EditorStateTool.Sphere)
                {
                    voxelTools.Update_HandleUserInput_SphereTool();
                }
            }
        }

        /// <summary>
        /// Live voxel count, never below zero. The first this-many slots of voxelDataBuffer are
        /// exactly the live voxels.
        /// </summary>
        internal static int GetNumberOfCubesToDrawThisFrame()
        {
            int numOfCubes = nextFreeVoxel;
            if (numOfCubes < 0) numOfCubes = 0;
            return numOfCubes;
        }

        /// <summary>
        /// Finds the grid cell the cursor should target for a ray. It returns false, leaving
        /// cursor_pos unchanged, when neither the ray's end point, the snapped cube, nor any canvas
        /// face hit gives a valid cell. snapping_collision is always filled from the cast.
        /// </summary>
        public static bool CalculateCursorPosition(Vector3 pos, Vector3 dir, float rayLength, ref CanvasInt3 cursor_pos, ref CDSnappingCollision snapping_collision)
        {
            bool settingCube = false;
            Ray r = new Ray(pos, dir);

            // Default target is the point rayLength along the ray, i.e. a cell floating in front
            // of the camera.
            Vector3 rayLen_pos = r.Position + (r.Direction * rayLength);
            // The cast starts 0.5 along the ray and stops at rayLength.
            snapping_collision = CD_CastRay(ref r, 0.5f, rayLength);

            // Default away from off the canvas
            CanvasInt3 castWithSnap = new CanvasInt3(rayLen_pos);
            // With snapping on, a cube hit by the cast replaces the floating point.
            if (EditorState.isBrushSnappingOn)
            {
                if (snapping_collision.haveValidSelectedCube)
                {
                    castWithSnap = snapping_collision.selectedCube;
                }
            }

            // Is on canvas normally?
            settingCube = castWithSnap.IsValidCanvasPosition();
            // If the chosen cell is off the canvas, the ray is tested against the faces in a fixed
            // order: min X, Y, Z, then the just-inside max X, Y, Z. The first face whose hit
            // within rayLength maps to a valid cell wins.
            if (settingCube)
            {
                cursor_pos = castWithSnap;
            }
            else
            {
                // Is on a new edge?
                settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_MinX, ref r, rayLength, ref cursor_pos);
                if (!settingCube)
                {

                    settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_MinY, ref r, rayLength, ref cursor_pos);
                    if (!settingCube)
                    {

                        settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_MinZ, ref r, rayLength, ref cursor_pos);
                        if (!settingCube)
                        {

                            settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_JustBelow_MaxX, ref r, rayLength, ref cursor_pos);
                            if (!settingCube)
                            {

                                settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_JustBelow_MaxY, ref r, rayLength, ref cursor_pos);
                                if (!settingCube)
                                {

                                    settingCube = CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref CanvasBBPlane_JustBelow_MaxZ, ref r, rayLength, ref cursor_pos);
                                }
                            }
                        }
                    }
                }
            }

            return settingCube;
        }

        // This function is designed to function like CalculateCursorPosition but only for the spidey slig shot placement!
        public static bool CalculateSpideySligshotPosition(Vector3 pos, Vector3 dir, float rayLength, ref CanvasInt3 cursor_pos)
        {
            // Slingshot targeting accepts only a snapped cube hit. cursor_pos is still set to the
            // ray's end point before any early return.
            bool settingCube = false;
            Ray r = new Ray(pos, dir);

            Vector3 rayLen_pos = r.Position + (r.Direction * rayLength);
            cursor_pos = new CanvasInt3(rayLen_pos);

            // Returns false when the ray meets no occupied cell within rayLength, even if the end
            // point is on the canvas.
            CDSnappingCollision snapping_collision = CD_CastRay(ref r, 0.5f, rayLength);
            if (!snapping_collision.haveValidSelectedCube) return false;
            CanvasInt3 castWithSnap = snapping_collision.selectedCube;
            // Is on canvas normally?
            settingCube = castWithSnap.IsValidCanvasPosition();
            if (settingCube)
            {
                cursor_pos = castWithSnap;
                return true;
            }

            return false;
        }

        public static void Debug_DrawCursorStuff()
        {
            return;
        }        

        #region collision_helper_


        /// <summary>
        /// Inclusive test against 0 to 100 on each axis, so a point exactly on a far face counts as
        /// inside.
        /// </summary>
        public static bool CD_IsPointInsideCanvas(ref Vector3 pos)
        {
            if (pos.X > 100) return false;
            if (pos.Y > 100) return false;
            if (pos.Z > 100) return false;
            if (pos.X < 0) return false;
            if (pos.Y < 0) return false;
            if (pos.Z < 0) return false;
            // Assume its inside the canvas!
            return true;
        }

        /// <summary>
        /// True when the ray meets the plane no farther than rayLength along it and the hit point
        /// lies inside the canvas bounds. Ray.Intersects gives null when there is no hit in front
        /// of the ray.
        /// </summary>
        public static bool CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref Plane plane, ref Ray ray, float rayLength)
        {
            bool result = false;
            float rayFact;
            Vector3 rayPos;
            System.Nullable<Single> s = ray.Intersects(plane);
            if (s.HasValue == true)
            {
                rayFact = (float)s;
                // The distance is in ray-parameter units, which match world units only for a
                // unit-length direction.
                if (rayFact <= rayLength)
                {
                    rayPos = ray.Position + (ray.Direction * rayFact);
                    result = CD_IsPointInsideCanvas(ref rayPos);
                }
            }
            return result;
        }

        /// <summary>
        /// As the overload above, but it checks the hit point's grid cell for validity and writes
        /// outCanvasPos only on success. On failure the caller's value is left untouched.
        /// </summary>
        public static bool CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref Plane plane, ref Ray ray, float rayLength, ref CanvasInt3 outCanvasPos)
        {
            bool result = false, found = false;
            float rayFact;
            Vector3 rayPos;
            System.Nullable<Single> s = ray.Intersects(plane);
            if (s.HasValue == true)
            {
                rayFact = (float)s;
                if (rayFact <= rayLength)
                {
                    rayPos = ray.Position + (ray.Direction * rayFact);
                    CanvasInt3 pos = CD_ConvertPositionUnValidated(ref rayPos);
                    if (pos.IsValidCanvasPosition())
                    {
                        outCanvasPos = pos;
                        result = true;
                        found = true;
                    }
                }
            }
            return found;
        }

        public static CanvasInt3 CD_ConvertPositionUnValidated(ref Vector3 pos)
        {
            CanvasInt3 outval = new CanvasInt3(pos);
            return outval;
        }

        /// <summary>
        /// Steps the ray cell by cell from minDistance, for at most 300 boundary crossings or until
        /// maxDistance. It stops at the first occupied valid cell, records it as selectedCube, and
        /// tries to find the empty face-neighbour where a new voxel would go.
        /// </summary>
        public static CDSnappingCollision CD_CastRay(ref Ray ray, float minDistance, float maxDistance)
        {
            CDSnappingCollision result = new CDSnappingCollision();
            result.Clear();

            // Starting 0.5 along the ray avoids immediately selecting the cell the ray begins in.
            Vector3 projectedPoint = CD_RayProject(ref ray, minDistance);
            Vector3 dir = ray.Direction;
            Vector3 curPos = projectedPoint;
            float boundaryDistance = 0;
            Vector3 onBoundaryPos = new Vector3();
            int raycount = 0;
            float distanceTravelled = minDistance;
            CanvasInt3 curposInt3 = new CanvasInt3();
            CanvasInt3 neighbourPosInt3 = new CanvasInt3();
            CD_CubeFace faceCol = CD_CubeFace.NoValidNeighbour;

            // Both limits stop the loop. If DistanceToNextBoundary fails because the direction is
            // near zero on every axis, nothing advances and the loop ends only through the
            // 300-step cap.
            while (raycount < 300 && distanceTravelled < maxDistance)
            {
                // Each step finds the boundary point, then moves 0.01 past it into the next cell.
                // Without the bump the position would sit exactly on an integer, and the next
                // boundary search would return 0 and never move.
                raycount++;
                // Get the boundary distance
                if (DistanceToNextBoundary(ref curPos, ref dir, ref boundaryDistance))
                {
                    // Find out what the boundary distance is!
                    onBoundaryPos = curPos + dir * boundaryDistance;
                    // Give ourselves a little bump past the line
                    curPos = curPos + dir * (boundaryDistance + 0.01f);
                    // Update the distance
                    distanceTravelled = distanceTravelled + boundaryDistance + 0.01f;
                    // Find out what the spatial array value is!
                    curposInt3.Set(curPos);
                    // onBoundaryPos is the point where the ray entered this cell. It tells
                    // CD_FindNeighbour which face was crossed.
                    if (curposInt3.IsValidCanvasPosition() && !IsSpaceEmpty(curposInt3))
                    {
                        // Space is full, so id like to add a new voxel/cube to the bounding space known as neighbour!
                        result.haveValidSelectedCube = true;
                        result.selectedCube = curposInt3;
                        if (CD_FindNeighbour(curposInt3, onBoundaryPos, ref neighbourPosInt3, ref faceCol))
                        {
                            // Great success!
                            result.haveValidSelectedNeighbourToAdd = faceCol;
                            result.selectedNeighbourToAdd = neighbourPosInt3;
                        }
                        // Only the first occupied cell matters, so the march stops here whether or
                        // not a neighbour was found.
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Delegates the face test to CanvasInt3, which reports the neighbouring cell and the face
        /// the boundary point lies on.
        /// </summary>
        private static bool CD_FindNeighbour(CanvasInt3 curposInt3, Vector3 onBoundaryPos, ref CanvasInt3 neighbourPosOut, ref CD_CubeFace faceCol)
        {
            bool colByNeighbour = curposInt3.IsCollidingWithAnySideGetNeighbour(onBoundaryPos, ref neighbourPosOut, ref faceCol);
            return colByNeighbour;
        }

        /// <summary>
        /// Ray parameter to the nearest integer grid plane across all three axes. Axes with a
        /// near-zero direction keep the 10000 sentinel and cannot win. On ties, X is preferred over
        /// Y, and Y over Z.
        /// </summary>
        public static bool DistanceToNextBoundary(ref Vector3 pos, ref Vector3 dir, ref float dist)
        {
            float boundaryX = 10000f;
            bool foundX = false;
            float boundaryY = 10000f;
            bool foundY = false;
            float boundaryZ = 10000f;
            bool foundZ = false;

            // Each axis is measured on its own; the smallest distance is the next cell boundary
            // the ray crosses.
            foundX = DistanceToNextComponentBoundary(pos.X, dir.X, ref boundaryX);
            foundY = DistanceToNextComponentBoundary(pos.Y, dir.Y, ref boundaryY);
            foundZ = DistanceToNextComponentBoundary(pos.Z, dir.Z, ref boundaryZ);

            // Which axis is actually first on the way to any boundary?
            if (boundaryX <= boundaryY && boundaryX <= boundaryZ)
            {
                if (foundX)
                {
                    dist = boundaryX;
                    return true;
                }
            }
            if (boundaryY <= boundaryX && boundaryY <= boundaryZ)
            {
                if (foundY)
                {
                    dist = boundaryY;
                    return true;
                }
            }
            if (boundaryZ <= boundaryY && boundaryZ <= boundaryX)
            {
                if (foundZ)
                {
                    dist = boundaryZ;
                    return true;
                }
            }
            // Fail
            return false;
        }

        /// <summary>
        /// Ray parameter to the next integer boundary on one axis. For example, start 3.2 with
        /// speed 0.5 goes to ceiling 4, which is 0.8 / 0.5 = 1.6. Start 3.2 with speed -0.5 goes to
        /// floor 3, which is 0.2 / 0.5 = 0.4. A start already on an integer gives 0.
        /// </summary>
        public static bool DistanceToNextComponentBoundary(float start, float speed, ref float dist)
        {
            // If speed is extremely low, it wont ever reach that closest boundary - set to FAIL
            if (CDHelpers.IsCloseToZero(speed))
            {
                return false;
            }

            float speedAbs = System.Math.Abs(speed);
            CD_Direction dir = CDHelpers.GetDirection(speed);
            float boundaryEdge = 0.0f;

            if (dir == CD_Direction.Positive)
            {
                boundaryEdge = (float)System.Math.Ceiling(start);
            }
            else
            {
                boundaryEdge = (float)System.Math.Floor(start);
            }

            float diff = boundaryEdge - start;
            dist = System.Math.Abs(diff / speedAbs);

            return true;
        }

        /// <summary>
        /// Point at the given parameter along the ray, unscaled by the direction's length.
        /// </summary>
        public static Vector3 CD_RayProject(ref Ray ray, float distanceToProject)
        {
            return ray.Position + ray.Direction * distanceToProject;
        }

        #endregion collision_helper_

        /// <summary>
        /// Pops undo records and reverses each one. It keeps going while each popped record's frame
        /// stamp equals the stamp now on top of the stack, or is one above it. A stroke spread over
        /// adjacent frames is therefore undone as one step.
        /// </summary>
        public static void Undo_UndoActions()
        {
            // The loop runs at most one fewer time than the number of records.
            int numToRedo = undoActions.numberOfUndoRecords - 1;
            int i;
            uint frameAtRecordStamp, frameAtUndoStamp;
            bool timestampsMatchOrWithinOneOfEachother = true;
            CanvasUndoRecord cub;
            for (i = 0; timestampsMatchOrWithinOneOfEachother == true
                     && i < numToRedo; i++)
            {
                // Get the info off the undo stack, (undoes the undo actions, i.e. goes back in time!)
                cub = undoActions.GetAndRemoveRecord();
                // Has the undo done something?
                frameAtRecordStamp = cub.timeStampFrame;
                // The comparison is made after popping, against the next record, so it only
                // decides whether another pass follows. The record just popped is always applied.
                frameAtUndoStamp = undoActions.GetRecordTimeStamp();
                if ((frameAtRecordStamp == frameAtUndoStamp) || (frameAtRecordStamp == frameAtUndoStamp + 1))
                    timestampsMatchOrWithinOneOfEachother = true;
                else
                    timestampsMatchOrWithinOneOfEachother = false;

                // Record is Empty, we didnt get an undo, why?
                if (cub.IsRecordEmpty == true)
                {
                    // An empty record ends the batch. If it was the first record popped, the
                    // can't-undo hint is shown.
                    timestampsMatchOrWithinOneOfEachother = false;
                    if (i == 0) EditorHelpText.SetHelpText_AddQuickMessage_CantUndo();
                }

                // Otherwise, action the undo
                if (cub.OldIsEmpty_NewIsFull == true)
                {
                    // The old value was blank, but now its full...so lets remove it - there is a matching record that takes this undo
                    SetVoxel_Remove_WithoutUndoRecording(cub.oldVoxel_Position_X, cub.oldVoxel_Position_Y, cub.oldVoxel_Position_Z);
                }
                else if (cub.OldIsFull_NewIsEmpty == true)
                {
                    // The old value was full, but now its empty, so we need to redo a voxel with the old value added
                    Vector4 voxDest = new Vector4((float)cub.oldVoxel_Colour_R / 255.0f/*normalize*/, (float)cub.oldVoxel_Colour_G / 255.0f/*normalize*/, (float)cub.oldVoxel_Colour_B / 255.0f/*normalize*/, 1.0f/*yes, visible*/);
                    // Stored colour channels are bytes, so dividing by 255 restores the 0 to 1
                    // range. Alpha is forced to 1. Placement goes through the non-recording path
                    // so the undo stack is not refilled.
                    SetVoxel_WithoutUndoRecording(cub.oldVoxel_Position_X, cub.oldVoxel_Position_Y, cub.oldVoxel_Position_Z, voxDest, cub.oldVoxel_iTexture);
                }
                else if (cub.OldIsFull_NewIsFull == true)
                {
                    // The old value was full and was overwritten, so we restore a voxel with the old value
                    Vector4 voxDest = new Vector4((float)cub.oldVoxel_Colour_R / 255.0f/*normalize*/, (float)cub.oldVoxel_Colour_G / 255.0f/*normalize*/, (float)cub.oldVoxel_Colour_B / 255.0f/*normalize*/, 1.0f/*yes, visible*/);
                    SetVoxel_WithoutUndoRecording(cub.oldVoxel_Position_X, cub.oldVoxel_Position_Y, cub.oldVoxel_Position_Z, voxDest, cub.oldVoxel_iTexture);
                }
            }
        }

        /// <summary>
        /// Writes every live voxel as 8 bytes, in slot order rather than spatial order. Nothing is
        /// written when the canvas is empty, and no count is written here.
        /// </summary>
        public static void LoadSave_SaveCubes(BinaryWriter binWriter)
        {
            int numCubesToSave = Canvas.GetNumberOfCubesToDrawThisFrame();
            if (numCubesToSave <= 0) return;

            int iVox, iX, iY, iZ, iTexPattern;
            iVox = 0; iX = 0; iY = 0; iZ = 0;
            iTexPattern = 0;
            Vector4 colour = new Vector4();

            // 8 bytes per voxel: x, y, z, pattern, r, g, b, then a zero pad byte.
            byte[] cubes = new byte[numCubesToSave * 8];
            if (cubes == null) return;

            for (iVox = 0; iVox < numCubesToSave; iVox++)
            {
                LoadSave_WriteCube(cubes, iVox);
            }

            binWriter.Write(cubes, 0, numCubesToSave * 8);
        }

        /// <summary>
        /// Packs one slot into its 8-byte record at offset ivox × 8. Each value is truncated to a
        /// byte.
        /// </summary>
        private static void LoadSave_WriteCube(byte[] cubes, int ivox)
        {
            // Initialise variables
            int iX = 0, iY = 0, iZ = 0, iTexPattern = 0;
            Vector4 colour = new Vector4();

            // Get values
            VoxelArrayGetValue(ivox, ref iX, ref iY, ref iZ, ref colour, ref iTexPattern);

            // Save values to a byte array
            int ivv = ivox * 8;
            cubes[ivv + 0] = (byte)iX;
            cubes[ivv + 1] = (byte)iY;
            cubes[ivv + 2] = (byte)iZ;
            cubes[ivv + 3] = (byte)iTexPattern;
            // Scaling truncates, so a stored 0.5 becomes 127, not 128. The alpha channel is not
            // saved.
            cubes[ivv + 4] = (byte)(colour.X * 255);
            cubes[ivv + 5] = (byte)(colour.Y * 255);
            cubes[ivv + 6] = (byte)(colour.Z * 255);
            cubes[ivv + 7] = 0;

            // Do the write to file in the core load/save functions!
        }

        /// <summary>
        /// Reads up to numCubesToLoad 8-byte records and places each one without undo recording.
        /// Earlier contents are not cleared here, so a record for an occupied cell overwrites that
        /// voxel.
        /// </summary>
        public static void LoadSave_LoadCubes(BinaryReader binReader, int numCubesToLoad)
        {
            // Load the raw cube data from the file
            
            if (numCubesToLoad <= 0) return;
            // Clamped to the voxel cap so the read size cannot exceed what the canvas can hold.
            if (numCubesToLoad > Canvas.MaximumNumVoxels) numCubesToLoad = Canvas.MaximumNumVoxels;

            const int bytesInFile = 8;

            byte[] loadData = binReader.ReadBytes(numCubesToLoad * bytesInFile);
            // A short stream shrinks the count to the number of whole records actually read.
            if (loadData.Length / bytesInFile < numCubesToLoad) numCubesToLoad = loadData.Length / bytesInFile;

            int v0,v1,v2,v3;
            Vector4 colour = new Vector4();

            // Setup the cube from the data
            for (int c = 0; c < numCubesToLoad; c++)
            {
                int anb = c * 8;
                v0 = loadData[anb + 0];
                v1 = loadData[anb + 1];
                v2 = loadData[anb + 2];
                v3 = loadData[anb + 3];
                // Byte channels go through Color to get 0 to 1 floats, with alpha set to 1.
                colour = new Color(loadData[anb + 4], loadData[anb + 5], loadData[anb + 6]).ToVector4();
                // Coordinates above 99 are dropped by the validity check inside
                // SetVoxel_WithoutUndoRecording.
                SetVoxel_WithoutUndoRecording((byte)v0, ((byte)v1), ((byte)v2), colour, v3);
            }
        }

    }
}
