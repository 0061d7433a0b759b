/*
 * Keeps a fixed-size ring of voxel undo records and provides static collision tests between world
 * unit cubes and triangles, spheres or an actor's box. CanvasUndoRecord packs one voxel's
 * position, texture and RGB into bytes, plus flags saying whether the cell was full before and
 * after the edit. CanvasUndo writes records at a head index that wraps, and pops from just behind
 * it, so undo runs last-in-first-out and the oldest records are overwritten once the ring is full.
 * CDHelpers returns either a yes/no overlap or a push vector that moves the actor out of a cube.
 * CDSnappingCollision holds a picked cube and the neighbour cell to extrude into.
 */
using System;
using Microsoft.Xna.Framework;
using RendavanXNAPatternsV2;

namespace VelsaTix;

public struct CanvasUndoRecord {
    public uint timeStampFrame;
    /// <summary>
    /// Reached only through the flag properties below, so each flag is set or cleared without
    /// touching the other.
    /// </summary>
    CanvasUndoRecordFlags infoFlags;
    public byte oldVoxel_Position_X;
    public byte oldVoxel_Position_Y;
    public byte oldVoxel_Position_Z;

    public byte oldVoxel_iTexture;
    public byte oldVoxel_Colour_R;
    public byte oldVoxel_Colour_G;
    public byte oldVoxel_Colour_B;


    public bool OldVoxel_IsEmpty {
        get => !OldVoxel_IsFull;
    }
    public bool OldVoxel_IsFull {
        get => (infoFlags & CanvasUndoRecordFlags.oldVoxel_isFull) > 0;
        set {
            if (value)
                infoFlags |= CanvasUndoRecordFlags.oldVoxel_isFull;
            else
                infoFlags &= ~CanvasUndoRecordFlags.oldVoxel_isFull;
        }
    }
    public bool NewVoxel_IsEmpty {
        get => !NewVoxel_IsFull;
    }
    public bool NewVoxel_IsFull {
        get => (infoFlags & CanvasUndoRecordFlags.newVoxel_isFull) > 0;
        set {
            if (value)
                infoFlags |= CanvasUndoRecordFlags.newVoxel_isFull;
            else
                infoFlags &= ~CanvasUndoRecordFlags.newVoxel_isFull;
        }
    }
    /// <summary>
    /// True only when both flags are clear, as left by Clear.
    /// </summary>
    public bool IsRecordEmpty {
        get => infoFlags == CanvasUndoRecordFlags.AllFalse;
    }
    public bool OldIsEmpty_NewIsFull {
        get => OldVoxel_IsEmpty && NewVoxel_IsFull;
    }
    public bool OldIsFull_NewIsFull {
        get => OldVoxel_IsFull && NewVoxel_IsFull;
    }
    public bool OldIsFull_NewIsEmpty {
        get => OldVoxel_IsFull && NewVoxel_IsEmpty;
    }

    public void Clear() {
        timeStampFrame = 0;
        infoFlags = CanvasUndoRecordFlags.AllFalse;
        oldVoxel_Position_X = 0;
        oldVoxel_Position_Y = 0;
        oldVoxel_Position_Z = 0;
        oldVoxel_iTexture = 0;
        oldVoxel_Colour_R = 0;
        oldVoxel_Colour_G = 0;
        oldVoxel_Colour_B = 0;
    }
    /// <summary>
    /// Casts keep only the low 8 bits of each integer, so positions and pattern must fit 0..255.
    /// Colour channels scale 0..1 to bytes by truncation, e.g. 0.5 becomes 127. Alpha is dropped.
    /// Neither occupancy flag is touched.
    /// </summary>
    public void SetDataVoxel(int iX, int iY, int iZ, Vector4 rgba, int iPattern) {
        // position
        oldVoxel_Position_X = (byte)iX;
        oldVoxel_Position_Y = (byte)iY;
        oldVoxel_Position_Z = (byte)iZ;

        // matl qualities
        oldVoxel_iTexture = (byte)iPattern;
        oldVoxel_Colour_R = (byte)(rgba.X * 255);
        oldVoxel_Colour_G = (byte)(rgba.Y * 255);
        oldVoxel_Colour_B = (byte)(rgba.Z * 255);


    }
}

public class CanvasUndo {
    public CanvasUndoRecord[] undoRecord;
    public int numberOfUndoRecords;
    /// <summary>
    /// Index of the next slot AddRecord writes. The newest record sits one slot behind it, wrapping
    /// to the last slot when the head is 0.
    /// </summary>
    public int nextRecordToWriteHead;

    public CanvasUndo(int numUndoRecs) {
        nextRecordToWriteHead = 0;
        numberOfUndoRecords = numUndoRecs;
        undoRecord = new CanvasUndoRecord[numberOfUndoRecords];
        for (int x = 0; x < numberOfUndoRecords; x++)
            undoRecord[x].Clear();
    }

    /// <summary>
    /// Resets the head even when the array is missing, so later adds start at slot 0.
    /// </summary>
    public void Clear() {
        nextRecordToWriteHead = 0;
        if (undoRecord == null)
            return;
        for (int x = 0; x < numberOfUndoRecords; x++)
            undoRecord[x].Clear();
    }

    /// <summary>
    /// Records a removal: the data describes the voxel that was there, and only the old-full flag
    /// is set.
    /// </summary>
    public void AddRecord_NewEmpty_OldFull(int iX, int iY, int iZ, Vector4 rgba, int iPattern) {
        CanvasUndoRecord rec = new CanvasUndoRecord();
        rec.SetDataVoxel(iX, iY, iZ, rgba, iPattern);
        rec.OldVoxel_IsFull = true;
        AddRecord(rec);
    }
    /// <summary>
    /// Here the data given is the newly placed voxel, yet it is stored in the same old-voxel
    /// fields. Only the new-full flag marks the difference.
    /// </summary>
    public void AddRecord_NewFull_OldEmpty(int iX, int iY, int iZ, Vector4 rgba, int iPattern) {
        CanvasUndoRecord rec = new CanvasUndoRecord();
        rec.SetDataVoxel(iX, iY, iZ, rgba, iPattern);
        rec.NewVoxel_IsFull = true;
        AddRecord(rec);
    }
    /// <summary>
    /// Only colour and pattern are compared, so a call with differing positions but the same
    /// material still records nothing. When a record is made, it stores the old position and
    /// material.
    /// </summary>
    public void AddRecord_NewFull_OldFull(int new_iX, int new_iY, int new_iZ, Vector4 new_rgba, int new_iPattern,
        int old_iX, int old_iY, int old_iZ, Vector4 old_rgba, int old_iPattern) {
        // nothing has changed - ignore this event
        if (new_rgba.Equals(old_rgba) && new_iPattern == old_iPattern)
            return;

        CanvasUndoRecord rec = new CanvasUndoRecord();
        rec.SetDataVoxel(old_iX, old_iY, old_iZ, old_rgba, old_iPattern);
        rec.OldVoxel_IsFull = true;
        rec.NewVoxel_IsFull = true;
        AddRecord(rec);
    }

    /// <summary>
    /// Stamps the record with the current frame counter. The head is wrapped both before and after
    /// the write. With 4 slots and head 3, the record goes to slot 3 and the head becomes 0.
    /// </summary>
    void AddRecord(CanvasUndoRecord record) {
        uint ts = VelsaTixApp.GetFrameCounter();
        record.timeStampFrame = ts;
        if (nextRecordToWriteHead >= numberOfUndoRecords)
            nextRecordToWriteHead = 0;
        ref CanvasUndoRecord urec = ref undoRecord[nextRecordToWriteHead];
        urec = record;
        nextRecordToWriteHead++;
        if (nextRecordToWriteHead >= numberOfUndoRecords)
            nextRecordToWriteHead = 0;


    }
    /// <summary>
    /// Steps the head back one slot with wraparound, returns that slot's record and resets it to a
    /// default record. With 4 slots and head 0, slot 3 is read and the head stays at 3. There is no
    /// check that the slot was ever written.
    /// </summary>
    public CanvasUndoRecord GetAndRemoveRecord() {

        nextRecordToWriteHead--;
        if (nextRecordToWriteHead < 0)
            nextRecordToWriteHead = numberOfUndoRecords - 1;

        CanvasUndoRecord rec = undoRecord[nextRecordToWriteHead];
        undoRecord[nextRecordToWriteHead] = new CanvasUndoRecord();

        return rec;
    }

    /// <summary>
    /// Peeks at the timestamp of the record the next GetAndRemoveRecord would return, without
    /// moving the head.
    /// </summary>
    public uint GetRecordTimeStamp() {
        int idx = nextRecordToWriteHead - 1;
        if (idx < 0)
            idx = numberOfUndoRecords - 1;
        return undoRecord[idx].timeStampFrame;
    }

}




static class CDHelpers {

    public static CD_Direction GetDirection(float v) {
        // Zero counts as Positive.
        if (v < 0)
            return CD_Direction.Negative;
        return CD_Direction.Positive;
    }

    public static bool IsCloseToZero(float v) {
        // Both bounds are exclusive, so exactly ±0.001 is not close to zero.
        return v < 0.001f && v > -0.001f;
    }


    /// <summary>
    /// Returns true only if the box straddles the triangle's plane and does not lie wholly outside
    /// any of the three edge planes.
    /// </summary>
    public static bool TestTriangleBoundingBox(ref Vector3 v0, ref Vector3 v1, ref Vector3 v2, ref BoundingBox b) {
        // we have 4 planes.
        // the first is the triangle's polygon
        // the next 3 are aligned to the triangle's edges
        // ultimately, all 4 planes check the bounding box

        Plane polyPlane = new Plane(v0, v1, v2);
        // The centroid is on the inner side of every edge plane, so it tells each test which side
        // counts as inside.
        Vector3 centreOfTriangle = (v0 + v1 + v2) / 3;
        // Passing the edge's ends and one end shifted along the face normal gives a plane that
        // contains the edge and is perpendicular to the triangle.
        Plane plane1 = new Plane(v0, v1, v1 + polyPlane.Normal);
        Plane plane2 = new Plane(v0, v2, v2 + polyPlane.Normal);
        Plane plane3 = new Plane(v1, v2, v2 + polyPlane.Normal);

        //#0
        if (PlaneIntersectionType.Intersecting != b.Intersects(polyPlane))
            return false;

        //#1
        if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref plane1, ref centreOfTriangle, ref b))
            return false;

        //#2
        if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref plane2, ref centreOfTriangle, ref b))
            return false;

        //#3
        if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref plane3, ref centreOfTriangle, ref b))
            return false;

        return true;
    }

    /// <summary>
    /// The box passes if it crosses the plane or lies wholly on the reference point's side. A point
    /// exactly on the plane (dot 0) takes the positive branch.
    /// </summary>
    public static bool PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref Plane plane, ref Vector3 pointDefinatelyBehind, ref BoundingBox bbox) {
        PlaneIntersectionType intersection = plane.Intersects(bbox);
        float pointVsPlaneSign = plane.DotCoordinate(pointDefinatelyBehind);
        if (intersection == PlaneIntersectionType.Intersecting)
            return true;
        if (pointVsPlaneSign < 0) {
            if (intersection == PlaneIntersectionType.Back)
                return true;
        }
        else // positive
        {
            if (intersection == PlaneIntersectionType.Front)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unit cube spanning the integer cell, e.g. (2,0,5) gives (2,0,5)-(3,1,6).
    /// </summary>
    public static BoundingBox BoundingBoxHelper_CreateBoundingBoxFromCanvasPosition(int iX, int iY, int iZ) {
        Vector3 corner = new Vector3(iX, iY, iZ);
        Vector3 corner2 = corner + Vector3.One;
        return new BoundingBox(corner, corner2);
    }



    /// <summary>
    /// Shell test on the voxel centre: squared distance in [(r-0.5)², (r+0.5)²). For r=3 that is
    /// [6.25, 12.25), so a centre 3 away (9) is included. The inner radius clamps at 0 for r below
    /// 0.5.
    /// </summary>
    internal static bool TestSphereEdgeBoundingBox(ref Vector3 centre, float radius, int ix, int iy, int iz) {
        Vector3 p = new Vector3(ix + 0.5f, iy + 0.5f, iz + 0.5f);
        float innerRad = (radius - 0.5f);
        if (innerRad < 0)
            innerRad = 0;
        float outerRad = (radius + 0.5f);
        float len = 0;
        Vector3.DistanceSquared(ref centre, ref p, out len);

        return len >= innerRad * innerRad && len < outerRad * outerRad;
    }
    /// <summary>
    /// Keeps every voxel whose centre lies within r+0.5 of the centre.
    /// </summary>
    internal static bool TestSphereFilledBoundingBox(ref Vector3 centre, float radius, int ix, int iy, int iz) {
        Vector3 p = new Vector3(ix + 0.5f, iy + 0.5f, iz + 0.5f);
        float innerRad = (radius - 0.5f);
        if (innerRad < 0)
            innerRad = 0;
        float outerRad = (radius + 0.5f);
        float len = 0;
        Vector3.DistanceSquared(ref centre, ref p, out len);

        return len < outerRad * outerRad;
    }


    /// <summary>
    /// The filled flag chooses between the solid-ball bound and the shell bound used above.
    /// </summary>
    internal static bool TestSphereBoundingBox(ref Vector3 centre, float radius, int ix, int iy, int iz, bool filled) {

        Vector3 p = new Vector3(ix + 0.5f, iy + 0.5f, iz + 0.5f);
        float innerRad = (radius - 0.5f);
        if (innerRad < 0)
            innerRad = 0;
        float outerRad = (radius + 0.5f);
        float len = 0;
        Vector3.DistanceSquared(ref centre, ref p, out len);

        if (filled) {
            return len < outerRad * outerRad;
        }
        return len >= innerRad * innerRad && len < outerRad * outerRad;
    }

    public static Vector3 Vec3FloorThenCentre(Vector3 v) {
        // Moves to the centre of the containing unit cell, e.g. (1.7,-0.2,3) becomes
        // (1.5,-0.5,3.5).
        return new Vector3((float)Math.Floor(v.X) + 0.5f, (float)Math.Floor(v.Y) + 0.5f, (float)Math.Floor(v.Z) + 0.5f);
    }
    public static bool CollisionResponseSelfVsCube(CanvasInt3 worldCube, Vector3 selfPosCentre, Vector3 selfDimensionsRadius,
        ref Vector3 push) {
        Vector3 c2 = worldCube.GetCenteOfCubeVec3();
        Vector3 halfSizeC2 = new Vector3(0.5f);

        // Per axis, |diff| minus the summed half-sizes is negative exactly when the boxes overlap
        // on that axis. Its magnitude is the penetration depth.
        Vector3 diff = c2 - selfPosCentre;
        Vector3 absD = diff.Abs();
        absD -= Vector3.Add(halfSizeC2, selfDimensionsRadius);

        if (absD.X < 0 && absD.Y < 0 && absD.Z < 0) {

            // Multiplying the negative depth by the sign of diff points the push away from the
            // cube. A cube on the +X side gives a -X push.
            float sx = diff.X > 0 ? 1.0f : -1.0f;
            float sy = diff.Y > 0 ? 1.0f : -1.0f;
            float sz = diff.Z > 0 ? 1.0f : -1.0f;
            Vector3 absCorrect = new Vector3(absD.X * sx, absD.Y * sy, absD.Z * sz);
            Vector3 _abs = absCorrect.Abs();
            /***
             * The inflection here means that we don't set a push on more than one component - reason for this is
             * that an initial push on x will push us out of range with y or z, thus we don't need further checks -
             * causing us to push out of object
             */
            if (_abs.X <= _abs.Y && _abs.X <= _abs.Z) {
                absCorrect.Y = 0;
                absCorrect.Z = 0;
                push = absCorrect;
                return true;
            }
            if (_abs.Y <= _abs.X && _abs.Y <= _abs.Z) {
                absCorrect.X = 0;
                absCorrect.Z = 0;
                push = absCorrect;
                return true;
            }
            if (_abs.Z <= _abs.X && _abs.Z <= _abs.Y) {
                absCorrect.X = 0;
                absCorrect.Y = 0;
                push = absCorrect;
                return true;
            }

        }
        return false;
    }


    /// <summary>
    /// Same overlap test as CollisionResponseSelfVsCube, without computing a push.
    /// </summary>
    public static bool CollisionDetection_SelfVsCube(CanvasInt3 worldCube, Vector3 selfPosCentre, Vector3 selfDimensionsRadius) {
        Vector3 c2 = worldCube.GetCenteOfCubeVec3();
        Vector3 halfSizeC2 = new Vector3(0.5f);

        Vector3 diff = c2 - selfPosCentre;
        Vector3 absD = diff.Abs();
        absD -= Vector3.Add(halfSizeC2, selfDimensionsRadius);

        if (absD.X < 0 && absD.Y < 0 && absD.Z < 0) {
            return true;
        }
        return false;
    }

    /**
     * 
     * 
     * in this case we have a colision volume for an actor that represents a simple lifting of
     * its girth, as if it has legs that are a standible platform
     * 
     */
    public static bool CollisionResponseSelfVsCubePushUp(CanvasInt3 worldCube, Vector3 selfPosCentre, float legLength, ref Vector3 push) {

        // The actor becomes a vertical segment from its centre down to centre - legLength, with
        // zero horizontal extent. It hits only cubes whose centre is under 0.5 away in X and Z.
        selfPosCentre -= new Vector3(0, legLength / 2, 0);
        Vector3 c2 = worldCube.GetCenteOfCubeVec3();
        Vector3 halfSizeC2 = new Vector3(0.5f);

        Vector3 legVec = new Vector3(0, legLength / 2, 0);


        Vector3 diff = c2 - selfPosCentre;
        Vector3 absD = diff.Abs();
        absD -= Vector3.Add(halfSizeC2, legVec);

        if (absD.X < 0 && absD.Y < 0f && absD.Z < 0) {
            // The raise is always upward and equals the vertical overlap. With legLength 1, self
            // at y=1.2 and cube centre y=0.5, depth is 0.2-1.0=-0.8, so the push is 0.8 and the
            // foot lands on the cube top at 1.0.
            float raise = -absD.Y;
            push = new Vector3(0, raise, 0);
            return true;
        }
        return false;
    }

    /* the suspension pushup limits to prevent jitter by controling the size of the pushup"*/
    public static bool CollisionResponseSelfVsCubePushUp_Suspension(CanvasInt3 worldCube, Vector3 selfPosCentre, float legLength
        , ref Vector3 push) {

        // Same segment test as the plain push-up, except that zero vertical overlap also counts as
        // contact.
        selfPosCentre -= new Vector3(0, legLength / 2, 0);
        Vector3 c2 = worldCube.GetCenteOfCubeVec3();
        Vector3 halfSizeC2 = new Vector3(0.5f);

        Vector3 legVec = new Vector3(0, legLength / 2, 0);


        Vector3 diff = c2 - selfPosCentre;
        Vector3 absD = diff.Abs();
        absD -= Vector3.Add(halfSizeC2, legVec);

        if (absD.X < 0 && absD.Y <= 0f && absD.Z < 0) {
            float raise = -absD.Y;


            /***
             * Note - this limits the push up, thus trying to fix the jitter because the push up is not constant.
             * 
             * 0.11 lets the textureing be seen when driving over stuff. A value of 0.23 prevents
             * this - cant see it at all.
             */
            raise = Math.Min(0.23f, raise);


            push = new Vector3(0, raise, 0);
            return true;
        }
        return false;
    }
}

public struct CDSnappingCollision {
    public bool haveValidSelectedCube;
    public CanvasInt3 selectedCube;        // worldcube by which we are colliding

    // the face normal of the point of collision - we use this with opposites to know which
    // way to extrude a new cube
    public CD_CubeFace haveValidSelectedNeighbourToAdd;
    public CanvasInt3 selectedNeighbourToAdd;       // the recommended worldcube face index for the world cube


    /// <summary>
    /// Marks the neighbour as NoValidNeighbour rather than NotSet. HaveValidNeighbouringCube treats
    /// both the same.
    /// </summary>
    public void Clear() {
        haveValidSelectedCube = false;
        selectedCube = new CanvasInt3();
        haveValidSelectedNeighbourToAdd = CD_CubeFace.NoValidNeighbour;
        selectedNeighbourToAdd = new CanvasInt3();
    }

    public bool HaveValidNeighbouringCube() {
        return haveValidSelectedNeighbourToAdd != CD_CubeFace.NoValidNeighbour && haveValidSelectedNeighbourToAdd != CD_CubeFace.NotSet;
    }
}
