/*
 * Maps points in 3D space to integer cells of a grid of unit cubes that accepts 0 to 99 on each
 * axis. It converts between float vectors and cells, tests and clamps cells to that range, and
 * takes per-axis minimum and maximum. It also gives each cell's bounding box and centre. Its face
 * test shifts a point into the cell's local space and picks the neighbouring cell across the first
 * face the point touches.
 */
using Microsoft.Xna.Framework;
using EddsXNAPatternsV2;
using System;

namespace VelsaTix
{
    /// <summary>
    /// A value type: passing it by value copies the three fields, so Set and MakePositionValid
    /// change only the copy they are called on.
    /// </summary>
    public struct CanvasInt3
    {
        public int iX;
        public int iY;
        public int iZ;

        /// <summary>
        /// Floor, not a cast, so negative coordinates fall into the cell below: -0.5 becomes -1,
        /// where ToCanvasInt3 would give 0.
        /// </summary>
        public CanvasInt3(Vector3 vec)
        {
            iX = (int)Math.Floor(vec.X);
            iY = (int)Math.Floor(vec.Y);
            iZ = (int)Math.Floor(vec.Z);
        }

        public CanvasInt3(int ix, int iy, int iz)
        {
            iX = ix;
            iY = iy;
            iZ = iz;
        }
        public CanvasInt3(short ix, short iy, short iz)
        {
            iX = ix;
            iY = iy;
            iZ = iz;
        }

        public void Clear()
        {
            iX = 0;
            iY = 0;
            iZ = 0;
        }

        public Vector3 ToVec3()
        {
            return new Vector3((float)iX, (float)iY, (float)iZ);
        }

        /// <summary>
        /// Accepts 0 to 99 inclusive per axis: (99, 0, 50) passes, (100, 0, 0) and (-1, 5, 5) fail.
        /// </summary>
        public bool IsValidCanvasPosition()
        {
            return (iX >= 0 && iY >= 0 && iZ >= 0 &&
                    iX < 100 && iY < 100 && iZ < 100);
        }

        /// <summary>
        /// Passes each axis with the bounds 0 and 99, the same limits IsValidCanvasPosition
        /// accepts.
        /// </summary>
        public void MakePositionValid()
        {
            iX = GeneralMathsHelpers.Range(iX, 0, 99);
            iY = GeneralMathsHelpers.Range(iY, 0, 99);
            iZ = GeneralMathsHelpers.Range(iZ, 0, 99);
        }

        /// <summary>
        /// Expects pos already relative to the cube's corner, and includes the box edges, so a
        /// point exactly on a face counts as inside.
        /// </summary>
        bool HACKDONOTUSE_IsCollidingVolume(Vector3 pos)
        {
            return pos.X >= 0.0f && pos.X <= 1.0f && pos.Y >= 0.0f && pos.Y <= 1.0f && pos.Z >= 0.0f && pos.Z <= 1.0f;
        }

        bool IsCollidingWithTop(Vector3 pos)
        {
            pos = pos - ToVec3();
            if (!HACKDONOTUSE_IsCollidingVolume(pos))
            {
                return false;
            }

            const float Threshold = 0.0001f;
            if (pos.Y < Threshold)
            {
                // hit top
            }
            return false;
        }

        /// <summary>
        /// Returns false and leaves both ref arguments untouched when pos is outside the cube. For
        /// a point inside but more than 0.0001 from every face, it returns false with neighbour
        /// equal to this cell and faceCol set to NoValidNeighbour. Example: cell (5,2,7) and pos
        /// (5.00005, 2.5, 7.5) give local x 0.00005, so neighbour becomes (4,2,7), faceCol
        /// NegativeX, and the result is true. For cell (0,2,7) the same hit gives neighbour
        /// (-1,2,7) and false, but faceCol is still NegativeX.
        /// </summary>
        public bool IsCollidingWithAnySideGetNeighbour(Vector3 pos, ref CanvasInt3 neighbour, ref CD_CubeFace faceCol)
        {
            pos = pos - ToVec3();
            if (!HACKDONOTUSE_IsCollidingVolume(pos))
            {
                return false;
            }

            // Starts from this cell so the neighbour differs on exactly one axis once a face is
            // found.
            neighbour.Set(this);
            faceCol = CD_CubeFace.NoValidNeighbour;

            const float Threshold = 0.0001f;
            // Faces are tested in the order -X, +X, -Y, +Y, -Z, +Z, and the first match returns. A
            // point near an edge or corner therefore reports the X face before the Y or Z faces.
            if (pos.X < Threshold)
            {
                // hit from -ve X
                neighbour.iX--;
                faceCol = CD_CubeFace.NegativeX;
                return neighbour.IsValidCanvasPosition();
            }
            if (pos.X > (1.0f - Threshold))
            {
                // hit from +ve X
                neighbour.iX++;
                faceCol = CD_CubeFace.PositiveX;
                return neighbour.IsValidCanvasPosition();
            }
            if (pos.Y < Threshold)
            {
                // hit from -ve Y
                neighbour.iY--;
                faceCol = CD_CubeFace.NegativeY;
                return neighbour.IsValidCanvasPosition();
            }
            if (pos.Y > (1.0f - Threshold))
            {
                // hit from +ve Y
                neighbour.iY++;
                faceCol = CD_CubeFace.PositiveY;
                return neighbour.IsValidCanvasPosition();
            }
            if (pos.Z < Threshold)
            {
                // hit from -ve Z
                neighbour.iZ--;
                faceCol = CD_CubeFace.NegativeZ;
                return neighbour.IsValidCanvasPosition();
            }
            if (pos.Z > (1.0f - Threshold))
            {
                // hit from +ve Z
                neighbour.iZ++;
                faceCol = CD_CubeFace.PositiveZ;
                return neighbour.IsValidCanvasPosition();
            }

            return false;
        }

        /// <summary>
        /// Works per component, so the result can match neither input: Min((1,5,3), (4,2,6)) is
        /// (1,2,3).
        /// </summary>
        public static CanvasInt3 Min(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(Math.Min(a1.iX, a2.iX), Math.Min(a1.iY, a2.iY), Math.Min(a1.iZ, a2.iZ));
        }

        public static CanvasInt3 Max(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(Math.Max(a1.iX, a2.iX), Math.Max(a1.iY, a2.iY), Math.Max(a1.iZ, a2.iZ));
        }

        public static CanvasInt3 Min(CanvasInt3 a1, CanvasInt3 a2, CanvasInt3 a3)
        {
            int iX = GeneralMathsHelpers.Min(a1.iX, a2.iX, a3.iX);
            int iY = GeneralMathsHelpers.Min(a1.iY, a2.iY, a3.iY);
            int iZ = GeneralMathsHelpers.Min(a1.iZ, a2.iZ, a3.iZ);

            return new CanvasInt3(iX, iY, iZ);
        }

        public static CanvasInt3 Max(CanvasInt3 a1, CanvasInt3 a2, CanvasInt3 a3)
        {
            int iX = GeneralMathsHelpers.Max(a1.iX, a2.iX, a3.iX);
            int iY = GeneralMathsHelpers.Max(a1.iY, a2.iY, a3.iY);
            int iZ = GeneralMathsHelpers.Max(a1.iZ, a2.iZ, a3.iZ);

            return new CanvasInt3(iX, iY, iZ);
        }

        /// <summary>
        /// Casts truncate toward zero, unlike the Vector3 constructor: -0.5 gives 0 here but -1
        /// there.
        /// </summary>
        public static CanvasInt3 ToCanvasInt3(Vector3 vec)
        {
            return new CanvasInt3((int)vec.X, (int)vec.Y, (int)vec.Z);
        }

        public static bool IsValidCanvasPosition(ref CanvasInt3 canvasInt3)
        {
            return (canvasInt3.iX >= 0 && canvasInt3.iY >= 0 && canvasInt3.iZ >= 0 &&
                    canvasInt3.iX < 100 && canvasInt3.iY < 100 && canvasInt3.iZ < 100);
        }

        internal void Set(Vector3 vec)
        {
            iX = (int)Math.Floor(vec.X);
            iY = (int)Math.Floor(vec.Y);
            iZ = (int)Math.Floor(vec.Z);
        }

        internal void Set(CanvasInt3 canvasI3)
        {
            iX = canvasI3.iX;
            iY = canvasI3.iY;
            iZ = canvasI3.iZ;
        }

        /// <summary>
        /// Spans the cell from its corner to corner + (1,1,1), matching the unit box that the
        /// collision test uses.
        /// </summary>
        internal BoundingBox GetBoundingBox()
        {
            Vector3 from = ToVec3();
            Vector3 to = from + Vector3.One;
            return new BoundingBox(from, to);
        }

        internal Vector3 GetCenteOfCubeVec3()
        {
            return ToVec3() + new Vector3(0.5f);
        }

        internal bool IsEqualTo(CanvasInt3 canvasInt3)
        {
            return (iX == canvasInt3.iX &&
                    iY == canvasInt3.iY &&
                    iZ == canvasInt3.iZ);
        }
    }
}
