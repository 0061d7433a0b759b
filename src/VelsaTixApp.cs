using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VelsaTix
{
    /// <summary>
    /// Holds the main loop for the game, it's sole purpose is to update anything that needs updating and call draw on anything that needs drawing!
    /// This is called in the main game loop (Game1.cs).
    /// </summary>
    public class VelsaTixApp
    {
        private GraphicsDevice graphicsDevice;
        private Microsoft.Xna.Framework.Content.ContentManager contentManager;

        /// <summary>
        /// frameCounter advances on every Update, including during the interactive game mode.
        /// </summary>
        private static uint frameCounter = 0;

        // hack for gamemode undo
        private static uint frameCounter_HackForGameModeUndo = 0;

        public VelsaTixApp()
        {
            graphicsDevice = null;
            contentManager = null;
            frameCounter = 0;
        }

        public void SetScreenSizeAndFrameRate(Game1 game1, GraphicsDeviceManager graphicsDevManager)
        {
            // this is a weird number, it's to do with ticks VS nanoseconds or something, but target 30FPS:
            double frameTime_30FPS = 333666.6666666666;
            
            // TimeSpan ticks are 100 ns each, so 333666 ticks is about 33.37 ms, which is 29.97
            // FPS. The cast truncates the fraction.
            game1.TargetElapsedTime = TimeSpan.FromTicks((long)frameTime_30FPS);

            // HD720P screen size
            graphicsDevManager.PreferredBackBufferWidth = 1280;
            graphicsDevManager.PreferredBackBufferHeight = 720;
        }
        

        public static uint GetFrameCounter()
        {
            // This returns the counter that stops during the interactive game mode, not
            // frameCounter.
            return frameCounter_HackForGameModeUndo;
        }

        public void Initialize()
        {
        }

        internal void LoadAndInitialiseContent(GraphicsDevice graphicsDev, Microsoft.Xna.Framework.Content.ContentManager content)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;

            // Renderer has to load first because UIRenderer takes Renderer.spriteBatch.
            Renderer.LoadAndInitialiseContent(graphicsDevice, contentManager);
            UIRenderer.LoadAndInitialiseContent(graphicsDevice, contentManager, Renderer.spriteBatch);
            Canvas.LoadContent(graphicsDevice, contentManager);
            UIWindows.Initialize();
        }

        public void Update(GameTime gameTime)
        {
            // The trial state is refreshed before the UI update, so the help text trial checks
            // read the current value this frame.
            EditorState.UpdateIsInTrialModeSwitch();

            // Input is read before anything consumes it, so the window and camera updates use this
            // frame's button presses.
            UserInput.Update();

            SceneCamera.Update();

            // 1 - update renderer thingys.
            Renderer.Update();
            
            // 2. Update UI stuff
            UIWindows.Update(gameTime);

            frameCounter++;

            if (EditorState.Game_IsInInterativeGameMode() == false)
            {
                frameCounter_HackForGameModeUndo = frameCounter;
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Draw runs in this order: world, then windows, then UI renderer, so later calls paint
            // over earlier ones.
            graphicsDevice.Clear(ColourScheme.GetColour_Color(ColorSchemeNames.EditorBackground));

            Renderer.Draw();
            UIWindows.Draw(gameTime);
            UIRenderer.Draw();
        }
    }
}
