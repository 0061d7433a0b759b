/*
 * Creates a Game1, runs it, and disposes it once Run returns.
 */
using Microsoft.Xna.Framework;
namespace VelsaTix
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
