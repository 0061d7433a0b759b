/*
 * Hosts the application in the XNA game loop. Game1 owns the graphics device manager and a
 * VelsaTixApp and forwards construction setup, Initialize, LoadContent, Update and Draw to the
 * app; it exits once the editor state asks to close down. Alongside it, UserInputHelpers reshapes
 * thumbstick axes through two fixed response curves built once in the static constructor. Small
 * deflections produce slow movement, while full deflection still maps to 1.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EddsXNAPatternsV2;


namespace VelsaTix
{
    public static class UserInputHelpers
    {
        //************************************************************************
        // Take input from the joypad, and 'easy-in, easy-out' the values on
        // both the X and Y axis.
        //************************************************************************

        static Microsoft.Xna.Framework.Curve joyCurve2;

        /// <summary>
        /// Both curves are built in the static constructor before any member of the class is used,
        /// so the processing methods always find them set.
        /// </summary>
        static Microsoft.Xna.Framework.Curve joyCurve_LeftStick;


        //*********************************************
        public static Vector2 ProcessJoypad_Curve1(Vector2 joy)
        //*********************************************
        {
            // Each axis is shaped on its own, not as one magnitude. For example, (0.5, -0.5)
            // becomes (0.25, -0.25) from the key at 0.5.
            float X_v2 = ProcessJoypad_Curve1Scalar(joy.X);
            float Y_v2 = ProcessJoypad_Curve1Scalar(joy.Y);
            return new Vector2(X_v2, Y_v2);
        }

        //*********************************************
        public static Vector2 ProcessJoypad_CurveLeftStick(Vector2 joy)
        //*********************************************
        {
            float X_v2 = ProcessJoypad_CurveScalarLeftStickMovement(joy.X);
            float Y_v2 = ProcessJoypad_CurveScalarLeftStickMovement(joy.Y);
            return new Vector2(X_v2, Y_v2);
        }


        //*********************************************
        // Input: -1.0 to 1.0, Output: -1.0 to 1.0
        //*********************************************
        // For argument 'v':
        //      Return = 
        //      + Absolute value using an animation curve to 'smooth' input.
        //      + Re-multipled by sign, to restore original sign (so that negative
        //      joypad input produces negative/backwards values)
        //
        public static float ProcessJoypad_Curve1Scalar(float v)
        //*********************************************
        {
            // Zero counts as positive, which makes no difference because the curve maps 0 to 0.
            float sign = (v >= 0.0f) ? (1.0f) : (-1.0f);
            // With Constant loop types the curve holds its end value past the last key, so an
            // absolute value above 1 still evaluates to 1.
            float simply = joyCurve2.Evaluate(System.Math.Abs(v));
            return simply * sign;
        }

        //*********************************************
        // Input: -1.0 to 1.0, Output: -1.0 to 1.0
        //*********************************************
        // For argument 'v':
        //      Return = 
        //      + Absolute value using an animation curve to 'smooth' input.
        //      + Re-multipled by sign, to restore original sign (so that negative
        //      joypad input produces negative/backwards values)
        //
        public static float ProcessJoypad_CurveScalarLeftStickMovement(float v)
        //*********************************************
        {
            float sign = (v >= 0.0f) ? (1.0f) : (-1.0f);
            // Uses the four-key left-stick curve. For example, an input of -0.72 lands on its
            // third key and gives -0.32.
            float simply = joyCurve_LeftStick.Evaluate(System.Math.Abs(v));
            return simply * sign;
        }

        //*********************************************
        static UserInputHelpers()
        //*********************************************
        {

            // Each CurveKey is position, value, tangent in, tangent out and continuity. The middle
            // key maps 0.5 to 0.25 for a gentle start, and the last key maps 1 to 1.
            joyCurve2 = CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant,
                new CurveKey(0.0f, 0.0f, 0.0f, 0.25f, CurveContinuity.Smooth),
                new CurveKey(0.5f, 0.25f, 0.5f, 0.5f, CurveContinuity.Smooth),
                new CurveKey(1.0f, 1.0f, 0.75f, 0.0f, CurveContinuity.Smooth));


            // The keys at 0.37 to 0.05 and 0.72 to 0.32 keep most of the stick's travel slow
            // before the curve climbs to 1 at full deflection.
            joyCurve_LeftStick = CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant,
                new CurveKey(0.0f, 0.0f, 0.0f, 0.05f, CurveContinuity.Smooth),
                new CurveKey(0.37f, 0.05f, 0.17f, 0.16f, CurveContinuity.Smooth),
                new CurveKey(0.72f, 0.32f, 0.52f, 0.43f, CurveContinuity.Smooth),
                new CurveKey(1.0f, 1.0f, 0.68f, 0.0f, CurveContinuity.Smooth));

        }
    }

    // ============================================================
    public class Game1 : Microsoft.Xna.Framework.Game
    // ============================================================
    {
        Microsoft.Xna.Framework.GraphicsDeviceManager graphics;
        
        VelsaTixApp VelsaTix;

        // --------------------------------------------------------
        public Game1()
        // --------------------------------------------------------
        {
            // The app must exist before the last constructor line hands it this game and the
            // graphics manager to set screen size and frame rate.
            VelsaTix = new VelsaTixApp();

            graphics = new Microsoft.Xna.Framework.GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Components added here are updated and drawn by the base Update and Draw calls below.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));


            VelsaTix.SetScreenSizeAndFrameRate(this, graphics);
        }

        // --------------------------------------------------------
        protected override void Initialize()
        // --------------------------------------------------------
        {
            VelsaTix.Initialize();
            // In XNA, base.Initialize is what triggers LoadContent, so the app's own
            // initialisation runs before its content is loaded.
            base.Initialize();
        }

        // --------------------------------------------------------
        protected override void LoadContent()
        // --------------------------------------------------------
        {
            VelsaTix.LoadAndInitialiseContent(this.GraphicsDevice, this.Content);
        }

        // --------------------------------------------------------
        protected override void UnloadContent()
        // --------------------------------------------------------
        {
        }


        // --------------------------------------------------------
        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        // --------------------------------------------------------
       {
            // The app updates first and the close-down request is checked afterwards in the same
            // frame, so a quit chosen during this update exits at once.
            VelsaTix.Update(gameTime);

            // Handle 'quit' from menu
            if (EditorState.ShouldProgramCloseDown())
            {
                this.Exit();
            }
            
            base.Update(gameTime);
        }

        // --------------------------------------------------------
        protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        // --------------------------------------------------------
        {
            VelsaTix.Draw(gameTime);

            // base.Draw draws the registered components after the app has drawn.
            base.Draw(gameTime);
        }
    }

}
