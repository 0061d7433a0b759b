// Stand-in for an Xbox 360 pad, for machines that have none. It attaches an SDL virtual game
// controller, which MonoGame's GamePad reports as a connected pad on PlayerIndex.One, and sets its
// buttons, D-pad, sticks and triggers every frame: from the keyboard, or from a test's script.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GamePadHost
{
    /// <summary>What the pad holds for one frame.</summary>
    public struct PadInput
    {
        public Buttons Buttons;
        public Vector2 LeftStick, RightStick;
        public float LeftTrigger, RightTrigger;
    }

    public class VirtualGamePad : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();
        [DllImport(Sdl)] static extern IntPtr SDL_GetError();

        const int GameControllerType = 1;

        /// <summary>The pad's buttons in SDL's game controller order (a, b, x, y, back, guide, start, ...).</summary>
        static readonly Buttons[] SdlButtonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        /// <summary>The keyboard map; the README prints it.</summary>
        static readonly (Keys Key, Buttons Button)[] KeyButtons =
        {
            (Keys.Z, Buttons.A), (Keys.X, Buttons.B), (Keys.C, Buttons.X), (Keys.V, Buttons.Y),
            (Keys.Enter, Buttons.Start), (Keys.Back, Buttons.Back), (Keys.Home, Buttons.BigButton),
            (Keys.Q, Buttons.LeftShoulder), (Keys.E, Buttons.RightShoulder),
            (Keys.F, Buttons.LeftStick), (Keys.H, Buttons.RightStick),
            (Keys.Up, Buttons.DPadUp), (Keys.Down, Buttons.DPadDown), (Keys.Left, Buttons.DPadLeft), (Keys.Right, Buttons.DPadRight)
        };

        IntPtr joystick;

        /// <summary>Scripted steps from tests; while any is queued the keyboard is not read.</summary>
        readonly ConcurrentQueue<Step> script = new ConcurrentQueue<Step>();

        class Step
        {
            public PadInput Input;
            public int Frames;
            public Action OnGameThread;
            public TaskCompletionSource<bool> Done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        /// <summary>Frames (updates) the pad has seen.</summary>
        public long Frame { get; private set; }

        public VirtualGamePad(Game game)
            : base(game)
        {
            UpdateOrder = int.MinValue;
        }

        public override void Initialize()
        {
            int index = SDL_JoystickAttachVirtual(GameControllerType, 6, SdlButtonOrder.Length, 0);
            joystick = index < 0 ? IntPtr.Zero : SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
                throw new InvalidOperationException("SDL virtual pad: " + Marshal.PtrToStringAnsi(SDL_GetError()));
            Apply(new PadInput());
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            Frame++;
            Step step;
            if (script.TryPeek(out step))
            {
                step.OnGameThread?.Invoke();
                Apply(step.Input);
                if (--step.Frames <= 0)
                {
                    script.TryDequeue(out step);
                    step.Done.SetResult(true);
                }
            }
            else
                Apply(FromKeyboard(Keyboard.GetState()));
            base.Update(gameTime);
        }

        static PadInput FromKeyboard(KeyboardState k)
        {
            PadInput input = new PadInput();
            foreach (var map in KeyButtons)
            {
                if (k.IsKeyDown(map.Key))
                    input.Buttons |= map.Button;
            }
            input.LeftStick = Stick(k, Keys.A, Keys.D, Keys.S, Keys.W);
            input.RightStick = Stick(k, Keys.J, Keys.L, Keys.K, Keys.I);
            input.LeftTrigger = k.IsKeyDown(Keys.D1) ? 1 : 0;
            input.RightTrigger = k.IsKeyDown(Keys.D3) ? 1 : 0;
            return input;
        }

        static Vector2 Stick(KeyboardState k, Keys left, Keys right, Keys down, Keys up)
        {
            return new Vector2((k.IsKeyDown(right) ? 1 : 0) - (k.IsKeyDown(left) ? 1 : 0),
                               (k.IsKeyDown(up) ? 1 : 0) - (k.IsKeyDown(down) ? 1 : 0));
        }

        /// <summary>
        /// Sets the virtual controller and has SDL update its joysticks, so the game's
        /// GamePad.GetState sees the change on its next read. Stick Y is up-positive as in XNA;
        /// SDL's is down-positive. SDL's triggers run from -32768 (released) to 32767.
        /// </summary>
        void Apply(PadInput input)
        {
            for (int i = 0; i < SdlButtonOrder.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, (byte)((input.Buttons & SdlButtonOrder[i]) != 0 ? 1 : 0));
            SDL_JoystickSetVirtualAxis(joystick, 0, Axis(input.LeftStick.X));
            SDL_JoystickSetVirtualAxis(joystick, 1, Axis(-input.LeftStick.Y));
            SDL_JoystickSetVirtualAxis(joystick, 2, Axis(input.RightStick.X));
            SDL_JoystickSetVirtualAxis(joystick, 3, Axis(-input.RightStick.Y));
            SDL_JoystickSetVirtualAxis(joystick, 4, Axis(input.LeftTrigger * 2 - 1));
            SDL_JoystickSetVirtualAxis(joystick, 5, Axis(input.RightTrigger * 2 - 1));
            SDL_JoystickUpdate();
        }

        static short Axis(float v)
        {
            return (short)Math.Round(MathHelper.Clamp(v, -1, 1) * (v < 0 ? 32768 : 32767));
        }

        // ---- Test controls: each call waits until the game has run the frames it asks for. ----

        /// <summary>Holds the input for the given number of frames.</summary>
        public void Hold(PadInput input, int frames)
        {
            Enqueue(new Step { Input = input, Frames = frames });
        }

        /// <summary>Presses a button for one frame and releases it for one.</summary>
        public void Press(Buttons button)
        {
            Hold(new PadInput { Buttons = button }, 1);
            Wait(1);
        }

        /// <summary>Lets the given number of frames pass with nothing held.</summary>
        public void Wait(int frames)
        {
            Hold(new PadInput(), frames);
        }

        /// <summary>Runs the function on the game's thread between frames and returns its result.</summary>
        public T Run<T>(Func<T> function)
        {
            T result = default(T);
            Enqueue(new Step { Frames = 1, OnGameThread = () => result = function() });
            return result;
        }

        void Enqueue(Step step)
        {
            script.Enqueue(step);
            if (!step.Done.Task.Wait(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("The game did not run the pad's frames.");
        }
    }
}
