namespace EddsXNAPatternsV2
{
    /// <summary>
    /// A set of three axes for the camera; the camera only makes one and reads nothing from it.
    /// </summary>
    public class Axes3D
    {
    }
}
