/*
 * Gives block textures numbers; Skyscraper is 1, so the default value 0 has no name.
 */
namespace VelsaTix
{
    public enum BlockTextureNumber
    {
        Skyscraper = 1
    }
}
