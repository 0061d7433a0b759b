using System;
using System.IO;
using System.Reflection;
using System.Threading;
using GamePadHost;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VelsaTix.Tests
{
    /// <summary>
    /// The one Game1 a test process may have, running its own loop on its own thread with the
    /// stand-in pad added, as the pad host starts it. HOME points at a fresh folder, so save slots
    /// and settings never touch a real user's files. Tests drive it through the pad.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public Game1 Game;
        public VirtualGamePad Pad;
        readonly Thread thread;
        Exception failure;

        public GameFixture()
        {
            string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);

            thread = new Thread(() =>
            {
                try
                {
                    Game = new Game1();
                    Pad = new VirtualGamePad(Game);
                    Game.Components.Add(Pad);
                    Game.Run();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.Start();

            // LoadContent and the first frames have run once the pad has counted frames.
            DateTime until = DateTime.Now.AddMinutes(2);
            while ((Pad == null || Pad.Frame < 3) && failure == null && DateTime.Now < until)
                Thread.Sleep(50);
            if (failure != null)
                throw new InvalidOperationException("The game stopped while starting.", failure);
            if (Pad == null || Pad.Frame < 3)
                throw new TimeoutException("The game did not start.");
        }

        /// <summary>What the first press of Start on the title screen saw, before and after.</summary>
        public UIWindowsNames TitleFocus, FocusAfterStart;
        public int TitleCanvasVoxels, TitleTextureVoxels;
        public uint FrameBeforeStart, FrameAfterStart;

        /// <summary>
        /// Leaves the title screen as a user does, by pressing Start, the first time it is called;
        /// every test that needs the editor calls it, whichever runs first.
        /// </summary>
        public void EnterEditor()
        {
            if (Run(() => UIWindows.FocusWindow) != UIWindowsNames.StartWindow)
                return;
            TitleFocus = UIWindowsNames.StartWindow;
            TitleCanvasVoxels = Run(() => Canvas.GetNumberOfCubesToDrawThisFrame());
            TitleTextureVoxels = Run(() => Renderer.blockWorldRenderer.voxelDataTex.GetNumberOfVoxelToDraw());
            FrameBeforeStart = Run(() => VelsaTixApp.GetFrameCounter());
            Pad.Press(Buttons.Start);
            Pad.Wait(2);
            FocusAfterStart = Run(() => UIWindows.FocusWindow);
            FrameAfterStart = Run(() => VelsaTixApp.GetFrameCounter());
        }

        /// <summary>Presses and releases a button, the given number of times.</summary>
        public void Press(Buttons button, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Pad.Press(button);
        }

        /// <summary>Holds the input for the given frames, then lets one frame pass with nothing held.</summary>
        public void Hold(PadInput input, int frames = 1)
        {
            Pad.Hold(input, frames);
            Pad.Wait(1);
        }

        /// <summary>Opens a menu window with the button and presses A on its item at the index.</summary>
        public void ChooseMenuItem(Buttons openWith, int index)
        {
            Press(openWith);
            PickMenuItem(index);
        }

        /// <summary>In the menu window with focus, goes to the item at the index and presses A.</summary>
        public void PickMenuItem(int index)
        {
            Press(Buttons.DPadUp, 14);
            Press(Buttons.DPadDown, index);
            Press(Buttons.A);
        }

        /// <summary>
        /// Puts the editor back as after Start: a new scene, in trial, with the editor window in
        /// focus. Each test that changes the scene begins here.
        /// </summary>
        public void NewSceneInEditor()
        {
            EnterEditor();
            Run(() =>
            {
                Guide.IsTrialMode = true;
                EditorState.Action_CreateNewScene();
                EditorState.Action_SetActiveBrushSnappingState(true);
                UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                UIWindows.SetWindowVisibility_GotoEditorScreen();
                return 0;
            });
            Pad.Wait(3);
        }

        /// <summary>The help text and the quick message showing, read without advancing its timer.</summary>
        public string HelpText()
        {
            return Run(() =>
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
                Type help = typeof(EditorHelpText);
                bool quick = (int)help.GetField("quickMessageTimer", flags).GetValue(null) > 0;
                return (string)help.GetField(quick ? "quickMessageHelpText" : "currentHelpText", flags).GetValue(null);
            });
        }

        /// <summary>Adds a block of the type, in the colour and pattern that mark it; game thread only.</summary>
        public static void Place(CanvasBlockTypeNameReMap type, int x, int y, int z)
        {
            Microsoft.Xna.Framework.Vector4 colour = new Microsoft.Xna.Framework.Vector4();
            int pattern = 0;
            EditorState.BlockType_GetBlockTypeColourAndPattern(type, ref colour, ref pattern);
            Canvas.AddVoxel(x, y, z, colour, pattern);
        }

        public int Blocks()
        {
            return Run(() => Canvas.GetNumberOfCubesToDrawThisFrame());
        }

        /// <summary>Runs the function on the game's thread between frames.</summary>
        public T Run<T>(Func<T> function)
        {
            return Pad.Run(function);
        }

        public void Dispose()
        {
            if (thread.IsAlive)
            {
                Pad.Run(() => { Game.Exit(); return 0; });
                thread.Join(TimeSpan.FromSeconds(30));
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
