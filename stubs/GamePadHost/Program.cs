// Stand-in host for machines without a gamepad: starts the real game with the virtual pad added,
// so the keyboard (see VirtualGamePad) plays the part of an Xbox 360 pad on PlayerIndex.One.
using VelsaTix;

namespace GamePadHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new VirtualGamePad(game));
                game.Run();
            }
        }
    }
}
