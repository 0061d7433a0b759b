// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices: the platform's sign-in and purchase
// services, which MonoGame does not have and this machine cannot reach. Only the members the game
// calls are here. No purchase can be made, so the game is always in trial; only the tests
// assembly can change that, through the internal setter.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>The purchase state as the platform reports it.</summary>
    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }
    }

    /// <summary>The platform's services component, added to the game; it has no work to do here.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
