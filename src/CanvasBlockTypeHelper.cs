/*
 * Turns a raw texture-pattern index into a block type. The score and timer placeholder types are
 * each split into two concrete variants by the red channel of the block's colour, and a second
 * method tells whether a block type uses a pattern.
 */
using Microsoft.Xna.Framework;

namespace VelsaTix
{
    public static class CanvasBlockTypeHelper
    {
        //*************************************************
        public static CanvasBlockTypeNameReMap IdentifyBlockType(Vector4 rgba, int itexPattern)
        //*************************************************
        {
            // The pattern index is cast straight to the enum, so pattern numbers and enum values
            // must line up. An index with no matching placeholder comes back as the cast value
            // unchanged.
            CanvasBlockTypeNameReMap blockType = (CanvasBlockTypeNameReMap)itexPattern;

            // To 'remap' the blocks, just do several different colour tests based on the different blocktypes.
            if (blockType == CanvasBlockTypeNameReMap.Score_DONOTUSE_MUST_REMAP)
            {
                // Red above 0.9 picks the large increase. For example, X = 1.0 gives
                // Score_LargeIncrease, while X = 0.9 exactly falls through to Score_SmallIncrease.
                if (rgba.X > 0.9f)
                {
                    return CanvasBlockTypeNameReMap.Score_LargeIncrease;
                }
                else
                {
                    return CanvasBlockTypeNameReMap.Score_SmallIncrease;
                }
            }
            else if (blockType == CanvasBlockTypeNameReMap.Timer_DONOTUSE_MUST_REMAP)
            {

                // Same red threshold as the score case: red above 0.9 means stop, and anything
                // else means start.
                if (rgba.X > 0.9f)
                {
                    return CanvasBlockTypeNameReMap.TimerStop;
                }
                else
                {
                    return CanvasBlockTypeNameReMap.TimerStart;
                }
            }

            return blockType;
        }


        //*************************************************
        public static bool IsPatternBlockType(CanvasBlockTypeNameReMap blocktype)
        //*************************************************
        {
            // Every block type other than the plain one uses a pattern.
            return (blocktype != CanvasBlockTypeNameReMap.PlainBlockPattern);
        }
    }

}
