/*
 * Labels which cube face or axis direction applies; in both enums NotSet is zero and so is the
 * default value.
 */
namespace VelsaTix
{
    public enum CD_CubeFace
    {
        NotSet,
        NoValidNeighbour,
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY,
        PositiveZ,
        NegativeZ,
        CentreCube
    }

    public enum CD_Direction
    {
        NotSet,
        Positive,
        Negative
    }
}
