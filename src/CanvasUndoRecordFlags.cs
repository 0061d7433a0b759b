using System;

namespace VelsaTix
{
    /// <summary>
    /// Flags are bytes that may be placed together like bits. These especific
    /// flags let the program tell what kind of record this is.
    /// E.g. is this a record created by clicking an UNDO or REDO button, or
    /// was it created by some other tool.
    /// </summary>
    [Flags]
    public enum CanvasUndoRecordFlags : byte
    {
         /// <summary>
        /// this record is empty, no data (false in a boolean).
        /// </summary>
        AllFalse= 0,
        /// <summary>
        /// the record contains information on how to undo something.
        /// </summary>
        RecordIsInUse = 1, //0000 0001
        /// <summary>
        /// was there a voxel where we're making a change
        /// </summary>
        oldVoxel_isFull = 2, //0000 0010
        /// <summary>
        /// are we adding a voxel or deleting one.
        /// </summary>
        newVoxel_isFull = 4, //0000 0100
        /// <summary>
        /// flag to mark a record as the beginning and end of a series
        /// of records created by a tool
        /// </summary>
        isEndOrBeginningMarker =8 //0000 1000
    }
}
