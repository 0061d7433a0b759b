using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace VelsaTix
{
    /// <summary>
    /// Blocks can have empty slots in the block atlas. we need to remap
    /// the block ID numbers to a sequential list so as to draw them in a list
    /// as blocks.
    /// 
    /// </summary>
    public enum CanvasBlockTypeNameReMap
    {
        /// <summary>
        /// Values are not in declaration order and the number 5 is never used, so a new member must
        /// not reuse an existing value.
        /// </summary>
        PlainBlockPattern = 0,

        Cobbles = 1,
        MudAndGrass = 4,
        Mud = 2,

        Bricks = 3,
        WoodPlanks = 12,

        Bark = 6,

        Leaves = 10,

        Timer_DONOTUSE_MUST_REMAP = 7,

        Trampoline = 9,

        Sand = 8,
        
        Stone = 14,
        
        Health_Increase = 13,
        
        Health_Drain = 15,

        TimerStart = 16,

        TimerStop = 17,

        Score_DONOTUSE_MUST_REMAP = 11,

        Score_SmallIncrease = 18,

        Score_LargeIncrease = 19
    }
}
