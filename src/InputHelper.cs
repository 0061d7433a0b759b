/*
 * Reads four XNA gamepads once per frame and turns their raw states into per-frame menu flags. It
 * then exposes those flags, plus the raw sticks, triggers and buttons, of one chosen port.
 * UserInput.Update polls each Joypad, which saves its last state into previousState, fetches a new
 * GamePadState and rebuilds its JoypadUIInfo from edge checks and frame-counting repeat timers.
 * The active port starts at index 0, and StartScreenWaitOnActiveUser switches it to whichever pad
 * presses Accept. From then on every UI_, analogue and EI_ accessor reads only that pad. Callers
 * must run Update before reading in a frame, because flags and timers are recomputed only there.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VelsaTix
{
    /// <summary>
    /// Can only have one controller providing input
    /// at a time
    /// </summary>
    public static class UserInput
    {
        /// <summary>
        /// Set to true by StartScreenWaitOnActiveUser and never set back to false anywhere in this
        /// class, so once any pad has pressed Accept it stays true from then on.
        /// </summary>
        static bool haveActivePort = false;
        /// <summary>
        /// Index into joypads, 0 to 3, matching PlayerIndex.One to Four. It stays 0 until a port is
        /// chosen, so every accessor below reads port one before then.
        /// </summary>
        static int activePortIndex = 0;

        /// <summary>
        /// One Joypad per XNA player index, built once by the static initializer. Each keeps its
        /// own previous state and repeat timers between frames, so all four keep tracking input
        /// even while only one is active.
        /// </summary>
        static Joypad[] joypads = new Joypad[4]   { 
            new Joypad(PlayerIndex.One), 
            new Joypad(PlayerIndex.Two),
            new Joypad(PlayerIndex.Three),
            new Joypad(PlayerIndex.Four)
        };




        /// <summary>
        /// Lets callers tell whether the accessors read a chosen pad or are still defaulting to
        /// port one.
        /// </summary>
        public static bool HaveActivePort { get { return haveActivePort; } }

        /// <summary>
        /// Must run once per frame, before any accessor is read: each Joypad shifts current to
        /// previous, polls a new state and recomputes its flags. A second call in the same frame
        /// compares the new poll against the one just taken, so edges mostly vanish, and
        /// held-control repeat timers advance twice.
        /// </summary>
        public static void Update()
        {
            // Update all joypads every frame
            joypads[0].Update();
            joypads[1].Update();
            joypads[2].Update();
            joypads[3].Update();

            // Note: Cannot assert on number of active controllers here
            //      because users may plug there controller in during game
            //      recieve information when users controller is plugged in
        }


        /// <summary>
        /// Clears the menu flags on all four pads, so anything reading them later in the same frame
        /// sees no press. It has effect only when called after Update, and the next Update
        /// recomputes every flag from the hardware.
        /// </summary>
        public static void Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead()
        {
            joypads[0].Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead();
            joypads[1].Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead();
            joypads[2].Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead();
            joypads[3].Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead();
        }









        #region Usercase Specific Functionality - Active joypad selection & management

        /// <summary>
        /// Scans the pads in order 0 to 3 and makes the first one with AcceptPressed this frame the
        /// active port, so if two pads press on the same frame the lower index wins. If called
        /// after a port is already chosen, an Accept from another pad moves the active port to that
        /// pad.
        /// </summary>
        internal static bool StartScreenWaitOnActiveUser()
        {
            // This function waits until one of the game ports
            // presses a button.  It then selects that port
            // for listening to input

            for (int i = 0; i < 4; i++)
            {
                // AcceptPressed is the A-or-Start edge with the Cancel rule already applied, so a
                // pad pressing A and B on the same frame is not picked.
                if (joypads[i].uiInfo.AcceptPressed == true)
                {
                    haveActivePort = true;
                    activePortIndex = i;
                    break;
                }
            }

            // Returns the shared flag rather than whether this call found a press, so it is true
            // on every call after the first selection even with no input.
            return haveActivePort;
        }
        
        /// <summary>
        /// Reports, without switching, the first non-active pad that pressed Start this frame. This
        /// method changes no state; iNewJoy is that pad's index, and it is 0 whenever the result is
        /// false.
        /// </summary>
        internal static bool Idea_CheckForRequestChangeOfJoypad(out int iNewJoy)
        {
            // Assigned up front because an out parameter must be set on every return path,
            // including the early false return below.
            iNewJoy = 0;

            // Check the players inactive joypads
            // The players current active joypad must always be inactive
            // So I don't need to do any checking there
            if (haveActivePort == false)
                return false;

            // Only inactive pads are checked, and the loop stops at the first match, so the lowest
            // index wins when several pads press Start on one frame.
            for (int i = 0; i < 4; i++)
            {
                if (activePortIndex != i)
                {
                    // StartButtonPressed is cleared on any frame where that pad's Cancel also
                    // fired, so Start pressed together with B or Back is not a request.
                    if (joypads[i].uiInfo.StartButtonPressed == true)
                    {
                        iNewJoy = i;
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion




        #region General UI Info Needed Globally
        // -- Used by VOUIMenu -- 
        // -- ie, titleScreen, Level Selector, Character Selector -- 
        public static JoypadUIInfo UI_GetJoypadUiInfo()
        {
            // JoypadUIInfo is a struct, so the caller gets a copy of this frame's flags; later
            // Updates or blanking do not change the copy it holds.
            return joypads[activePortIndex].uiInfo;
        }

        /// <summary>
        /// Each accessor below reads one flag of the active pad as set by the last Update, so
        /// repeated reads within a frame agree. A Start press also raises Accept on the same frame.
        /// </summary>
        public static bool UI_ButtonPressed_Start() 
        { return joypads[activePortIndex].uiInfo.StartButtonPressed; }

        public static bool UI_ButtonPressed_Accept() 
        { return joypads[activePortIndex].uiInfo.AcceptPressed; }

        /// <summary>
        /// Cancel fires on B or Back; when it does, Accept and Start read false for that frame.
        /// </summary>
        public static bool UI_ButtonPressed_Cancel()
        { return joypads[activePortIndex].uiInfo.CancelPressed; }

        /// <summary>
        /// Back alone. A Back press also raises Cancel, which in turn clears Accept and Start for
        /// that frame.
        /// </summary>
        public static bool UI_ButtonPressed_Back()
        { return joypads[activePortIndex].uiInfo.BackButtonPressed; }

        public static bool UI_ButtonPressed_ButtonX()
        { return joypads[activePortIndex].uiInfo.ButtonXPressed; }

        public static bool UI_ButtonPressed_ButtonY()
        { return joypads[activePortIndex].uiInfo.ButtonYPressed; }

        /// <summary>
        /// Plain A edge, not cleared by the Cancel rule, unlike UI_ButtonPressed_Accept.
        /// </summary>
        public static bool UI_ButtonPressed_ButtonA()
        { return joypads[activePortIndex].uiInfo.ButtonAPressed; }

        public static bool UI_ButtonPressed_ButtonB()
        { return joypads[activePortIndex].uiInfo.ButtonBPressed; }
        
        /// <summary>
        /// Left and right use a stick threshold of 0.7 on X, tighter than the 0.45 used for up and
        /// down. When both fire on one frame, left wins and MoveRight reads false.
        /// </summary>
        public static bool UI_ButtonPressed_MoveLeft()
        { return joypads[activePortIndex].uiInfo.LeftPressed; }

        public static bool UI_ButtonPressed_MoveRight()
        { return joypads[activePortIndex].uiInfo.RightPressed; }

        /// <summary>
        /// Up and down combine the D-pad and left stick Y, with up winning over down on a frame
        /// where both fire.
        /// </summary>
        public static bool UI_ButtonPressed_MoveUp()
        { return joypads[activePortIndex].uiInfo.UpPressed; }

        public static bool UI_ButtonPressed_MoveDown()
        { return joypads[activePortIndex].uiInfo.DownPressed; }





        /// <summary>
        /// The D-pad-only flags ignore the stick and are not cleared against their opposites, so
        /// each direction reports on its own.
        /// </summary>
        public static bool UI_DPad_LeftPressed()
        { return joypads[activePortIndex].uiInfo.LeftPressed_Dpad; }

        public static bool UI_DPad_RightPressed()
        { return joypads[activePortIndex].uiInfo.RightPressed_Dpad; }

        public static bool UI_DPad_UpPressed()
        { return joypads[activePortIndex].uiInfo.UpPressed_Dpad; }

        public static bool UI_DPad_DownPressed()
        { return joypads[activePortIndex].uiInfo.DownPressed_Dpad; }






        /// <summary>
        /// Left stick of the active pad from the last poll, with the per-axis dead zone applied in
        /// Joypad.Update; XNA reports positive Y as up.
        /// </summary>
        public static Vector2 GetLeftAnalogueRaw()
        {
            return joypads[activePortIndex].GetLeftAnalogueRaw();
        }

        public static Vector2 GetRightAnalogueRaw()
        {
            return joypads[activePortIndex].GetRightAnalogueRaw();
        }

        /// <summary>
        /// Shares ProcessJoypad_Curve1 with the right-stick version, so both editor sticks respond
        /// alike.
        /// </summary>
        public static Vector2 GetLeftAnalogue_ProcessedForEditor()
        {
            return UserInputHelpers.ProcessJoypad_Curve1(GetLeftAnalogueRaw());
        }

        public static Vector2 GetRightAnalogue_ProcessedForEditor()
        {
            return UserInputHelpers.ProcessJoypad_Curve1(GetRightAnalogueRaw());
        }

        /// <summary>
        /// Uses ProcessJoypad_CurveLeftStick instead of the curve used by
        /// GetLeftAnalogue_ProcessedForEditor.
        /// </summary>
        public static Vector2 GetLeftAnalogue_ProcessedEditorMovementOnly()
        {
            return UserInputHelpers.ProcessJoypad_CurveLeftStick(GetLeftAnalogueRaw());
        }
                
        #endregion



        #region Editor specific input functionality

        /// <summary>
        /// Analogue trigger value from the active pad's current state: 0 when released, up to 1
        /// when fully pulled.
        /// </summary>
        public static float EI_GetLeftTrigger()
        {
            return joypads[activePortIndex].currentState.Triggers.Left;
        }
        public static float EI_GetRightTrigger()
        {
            return joypads[activePortIndex].currentState.Triggers.Right;
        }

        /// <summary>
        /// Level check: true on every frame the button is down in the current poll.
        /// </summary>
        public static bool EI_IsButtonDown(Buttons button)
        {
            return joypads[activePortIndex].EI_IsButtonDown(button);
        }
        /// <summary>
        /// Edge check: true only on the frame the button goes from up to down compared with the
        /// previous poll.
        /// </summary>
        public static bool EI_IsButtonPressed(Buttons button)
        {
            return joypads[activePortIndex].EI_IsButtonPressed(button);
        }
        /// <summary>
        /// Unlike EI_IsButtonPressed, this fires on the press frame and then, once the trigger has
        /// been held for 10 more frames, on every frame until release.
        /// </summary>
        public static bool EI_Triggers_RightTriggerPressedAllowContinuousRepeat()
        {
            return joypads[activePortIndex].uiInfo.Triggers_RightTriggerPressed;
        }

        /// <summary>
        /// Left trigger counterpart, with the same press-then-every-frame-after-10 schedule.
        /// </summary>
        public static bool EI_Triggers_LeftTriggerPressedAllowContinuousRepea()
        {
            return joypads[activePortIndex].uiInfo.Triggers_LeftTriggerPressed;
        }

        #endregion

    }




    /// <summary>
    /// Per-frame menu flags for one pad, each true only on frames its control fires.
    /// Joypad.UpdateUIInfo overwrites all of them on every Update, so nothing carries over between
    /// frames.
    /// </summary>
    public struct JoypadUIInfo
    {
        // Stores Joypad menu specific data, like button presses
        // reduces the dependencies across the game
        // so a 3pc port can feed in UI info to a menu system which
        // is used across the game, instead of having a new version for each port

        internal bool RightPressed, LeftPressed,
                RightPressed_Dpad, LeftPressed_Dpad, UpPressed_Dpad, DownPressed_Dpad,
                UpPressed, DownPressed, AcceptPressed, CancelPressed, StartButtonPressed, 
                ButtonXPressed, ButtonYPressed, ButtonAPressed, ButtonBPressed,
                BackButtonPressed,
                Triggers_RightTriggerPressed, Triggers_LeftTriggerPressed;

        /// <summary>
        /// ORs every flag except the two trigger flags, so a trigger press alone returns false.
        /// </summary>
        internal bool IsAnyButtonOrDirectionPressed()
        { 
            return RightPressed | LeftPressed | 
                RightPressed_Dpad | LeftPressed_Dpad | UpPressed_Dpad | DownPressed_Dpad | 
                UpPressed | DownPressed | AcceptPressed | CancelPressed | StartButtonPressed | 
                BackButtonPressed | ButtonXPressed | ButtonYPressed | ButtonAPressed | ButtonBPressed;
        }
    }




    /// <summary>
    /// Wraps a PlayerIndex; each property builds a new value on every get.
    /// </summary>
    internal struct JoypadPlayerInfo
    {
        public PlayerIndex playerIndex;

        /// <summary>
        /// Resolves to PlayerIndex.One, the same as PortOne, so the two cannot be told apart once
        /// created.
        /// </summary>
        public static JoypadPlayerInfo AnyPort
        {
            get
            {
                JoypadPlayerInfo jpi = new JoypadPlayerInfo();
                jpi.playerIndex = PlayerIndex.One;
                return jpi;
            }
        }

        public static JoypadPlayerInfo PortOne
        {
            get
            {
                JoypadPlayerInfo jpi = new JoypadPlayerInfo();
                jpi.playerIndex = PlayerIndex.One;
                return jpi;
            }
        }

        public static JoypadPlayerInfo PortTwo
        {
            get
            {
                JoypadPlayerInfo jpi = new JoypadPlayerInfo();
                jpi.playerIndex = PlayerIndex.Two;
                return jpi;
            }
        }

        public static JoypadPlayerInfo PortThree
        {
            get
            {
                JoypadPlayerInfo jpi = new JoypadPlayerInfo();
                jpi.playerIndex = PlayerIndex.Three;
                return jpi;
            }
        }

        public static JoypadPlayerInfo PortFour
        {
            get
            {
                JoypadPlayerInfo jpi = new JoypadPlayerInfo();
                jpi.playerIndex = PlayerIndex.Four;
                return jpi;
            }
        }
    }






    /// <summary>
    /// Tracks one XNA gamepad across frames by keeping the current and previous GamePadState. It
    /// derives edge presses by comparing the two states, and counts held frames to produce
    /// auto-repeat for directions and triggers. Results are written into uiInfo, which UserInput
    /// reads, while the editor queries read the stored states directly.
    /// </summary>
    internal class Joypad
    {
        #region ... Members ...
        
        /// <summary>
        /// Static, so shared by all four pads; UpdateUIInfo sets it to 0.45 before any direction
        /// check reads it.
        /// </summary>
        static float UIThumbStickAcceptAmount = 0.4f;
        /// <summary>
        /// Also static and shared; UpdateUIInfo sets it to 0.7, so left and right need a fuller
        /// stick push than up and down.
        /// </summary>
        static float UIThumbStickAccept_LeftRightAmount = 0.4f;

        #region Input Specific Constants

        /// <summary>
        /// Counted in Update calls, not time. Trace: a press on frame 0 fires; the timer is 1 on
        /// frame 1, reaches 12 on frame 12 and fires; then (15 - 12) % 3 == 0 fires on frame 15,
        /// then 18, and so on.
        /// </summary>
        const int UIRepeatStartAmount = 12;      // Once hold key down for half second will start repeating
        const int UIRepeatIntervalAmount = 3;    // Interval between control repeating in functions below

        /// <summary>
        /// With an interval of 1 the modulo is always 0, so once the timer reaches 10 a held
        /// trigger fires on every frame.
        /// </summary>
        const int EITrigger_RepeatStartAmount = 10;        // Continuous fire amount for triggers
        const int EITrigger_RepeatIntervalAmount = 1;      

        #endregion




                       /// <summary>
                       /// Public so UserInput can read triggers straight off it; replaced by a
                       /// fresh poll on each Update.
                       /// </summary>
                       public GamePadState currentState;     // information for current frame
                        /// <summary>
                        /// Holds the default GamePadState until the first Update moves a real poll
                        /// into it, so a control already held at the first poll reads as a new
                        /// press.
                        /// </summary>
                        GamePadState previousState;    // information for last frame
                        GamePadState[] historyState;

                        PlayerIndex playerIndex;
        public PlayerIndex PortIndex { get { return playerIndex; } }

        // Repeat timers, count frames a control has been held
        int uiMoveDownRepeatTimer;
        int uiMoveUpRepeatTimer;
        int uiMoveRightRepeatTimer;
        int uiMoveLeftRepeatTimer;

        /// <summary>
        /// The D-pad-only timers are separate from the combined ones above, so each family of flags
        /// counts its own held frames.
        /// </summary>
        int uiMoveRightDpadRepeatTimer;
        int uiMoveLeftDpadRepeatTimer;
        int uiMoveUpDpadRepeatTimer;
        int uiMoveDownDpadRepeatTimer;

        int eiRightTriggerRepeatTimer;
        int eiLeftTriggerRepeatTimer;

        /* ----
        Note:
        Buttons
        A
        B
        Back
        BigButton
        DPadDown
        DPadLeft
        DPadRight
        DPadUp
        LeftShoulder
        LeftStick
        RightShoulder
        RightStick
        Start
        X
        Y
        ThumbSticks.Left.X  Value & Axis name
        ThumbSticks.Left.Y
        ThumbSticks.Right.X
        ThumbSticks.Right.Y
        Triggers.Left
        Triggers.Right
        ---- */
        #endregion





        #region Setup

        // Client must know what joypad to listen to
        // again this comes into managers I think, but for now... this is just a copy past of the 
        // pc code causing as few dependencies with the latest version as humanly possible!
        internal Joypad(PlayerIndex playerControllerIndex)
        {
            playerIndex = playerControllerIndex;

            // Setup repeat logic

            uiMoveDownRepeatTimer = 0;
            uiMoveUpRepeatTimer = 0;
            uiMoveRightRepeatTimer = 0;
            uiMoveLeftRepeatTimer = 0;

            uiMoveRightDpadRepeatTimer = 0;
            uiMoveLeftDpadRepeatTimer = 0;
            uiMoveUpDpadRepeatTimer = 0;
            uiMoveDownDpadRepeatTimer = 0;

            eiRightTriggerRepeatTimer = 0;
            eiLeftTriggerRepeatTimer = 0;
        }

        #endregion





        /// <summary>
        /// A struct field, so the UI methods update its flags in place and UserInput reads them
        /// through this field directly.
        /// </summary>
        internal JoypadUIInfo uiInfo = new JoypadUIInfo();

        #region Update








        #region Version Specific :  Update, Create History, Map To Actions

        /// <summary>
        /// Order matters: the old state is saved before polling, and UpdateUIInfo runs after both,
        /// so every edge check compares this poll with the one before. IndependentAxes applies the
        /// dead zone to each stick axis separately rather than to the stick's radius.
        /// </summary>
        internal void Update()
        {
            // Check joystick & XINPUT devices for movement every frame
            previousState = currentState;
            currentState = GamePad.GetState(playerIndex, GamePadDeadZone.IndependentAxes); // returns state for selected control

            UpdateUIInfo();
        }


        private void MapJoystateToActionsAndControls()
        {
        }

        private float GetActionState(string actionName)
        {
            return 0f;
        }

        #endregion







        /// <summary>
        /// Must run once per poll, because the direction and trigger methods it calls both read the
        /// states and advance the repeat timers. A second call on the same states would count held
        /// frames twice.
        /// </summary>
        internal void UpdateUIInfo()
        {
            // Bool for edges, float for thumbsticks

            UIThumbStickAcceptAmount = 0.45f;
            // Both thresholds are set before any direction check below reads them, and as statics
            // they apply to every pad.
            UIThumbStickAccept_LeftRightAmount = 0.7f;

            uiInfo.AcceptPressed = UIAccept();
            uiInfo.CancelPressed = UICancel();

            uiInfo.LeftPressed = UIMoveLeft();
            // Right uses the same D-pad-or-stick sources as LeftPressed above; the two are
            // resolved against each other at the end.
            uiInfo.RightPressed = UIMoveRight_DPadOrAnalogue();
            uiInfo.RightPressed_Dpad = UIMoveRight_Dpad();
            uiInfo.LeftPressed_Dpad = UIMoveLeft_Dpad();
            uiInfo.UpPressed_Dpad = UIMoveUp_Dpad();
            uiInfo.DownPressed_Dpad = UIMoveDown_Dpad();

            // Up and down each zero the opposite repeat timer when pressed or held, so switching
            // direction restarts the 12-frame delay.
            uiInfo.UpPressed = UIMoveUp();
            uiInfo.DownPressed = UIMoveDown();

            uiInfo.StartButtonPressed = UIStartButtonOnly();

            uiInfo.BackButtonPressed = UIBack();

            // Face buttons
            uiInfo.ButtonXPressed = UI_ButtonXPressed();
            uiInfo.ButtonYPressed = UI_ButtonYPressed();
            uiInfo.ButtonAPressed = UI_ButtonAPressed();
            uiInfo.ButtonBPressed = UI_ButtonBPressed();

            // Triggers
            uiInfo.Triggers_RightTriggerPressed = EI_RightTriggerPressed();
            uiInfo.Triggers_LeftTriggerPressed = EI_LeftTriggerPressed();


            // Cleanup - cancels aren't selected as accepts, ie if I accept with left & cancel
            // then that shouldn't be true if they both fire.

            if (uiInfo.CancelPressed == true)
            {
                uiInfo.AcceptPressed = false;
                uiInfo.StartButtonPressed = false;
            }

            // Left beats right and up beats down when both fire on one frame, for example a D-pad
            // press one way while the stick crosses the other way. The D-pad-only flags are not
            // resolved this way.
            if (uiInfo.LeftPressed == true)
                uiInfo.RightPressed = false;

            if (uiInfo.UpPressed == true)
                uiInfo.DownPressed = false;
        }

        /// <summary>
        /// Clears the flags until the next UpdateUIInfo overwrites them. BackButtonPressed and the
        /// trigger flags are left as they were, and the repeat timers keep counting, so a held
        /// direction resumes its repeat schedule.
        /// </summary>
        internal void Hack_BlankAllUIInput_ShouldSortOutControlFocusInstead()
        {
            uiInfo.AcceptPressed = false;
            uiInfo.CancelPressed = false;

            uiInfo.LeftPressed = false;
            uiInfo.RightPressed = false;
            uiInfo.RightPressed_Dpad = false;
            uiInfo.LeftPressed_Dpad = false;
            uiInfo.UpPressed_Dpad = false;
            uiInfo.DownPressed_Dpad = false;

            uiInfo.UpPressed = false;
            uiInfo.DownPressed = false;

            uiInfo.StartButtonPressed = false;

            uiInfo.ButtonXPressed = false;
            uiInfo.ButtonYPressed = false;
            uiInfo.ButtonAPressed = false;
            uiInfo.ButtonBPressed = false;
        }
        #endregion







        #region User Interface Specific Control Methods
        // These functions determine the control mapping for UI stuff, like menus.
        // I create a generic joypadUIInfo structure to store this information
        // so rest of the game can stay agnostic to hardware control details.


        bool UIMoveDown()
        {
            // Adding on control stick here allows for diagnol movement
            bool tempA = false;
            // Edge: D-pad down newly pressed, or the stick Y crossing down past the threshold this
            // frame. With 0.45, Y of -0.3 last frame and -0.5 now is an edge, while -0.5 on both
            // frames is a hold counted below.
            tempA |= currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Released;
            tempA |= currentState.ThumbSticks.Left.Y <= -UIThumbStickAcceptAmount && previousState.ThumbSticks.Left.Y > -UIThumbStickAcceptAmount;
            if (tempA == true)
                uiMoveUpRepeatTimer = 0; // Cancel opposite direction repeat

            bool tempB;
            // Hold: the same control down on both frames. The D-pad and the stick feed one timer,
            // so holding either keeps it counting.
            if (currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Pressed ||
                currentState.ThumbSticks.Left.Y <= -UIThumbStickAcceptAmount && previousState.ThumbSticks.Left.Y <= -UIThumbStickAcceptAmount)
            {
                // Working out which direction has focus, ie which direction was held down first
                uiMoveDownRepeatTimer ++;
                uiMoveUpRepeatTimer = 0; // Cancel opposite direction repeat

            }
            else
            {
                // Any frame without a hold resets the count, so a one-frame release restarts the
                // 12-frame delay.
                uiMoveDownRepeatTimer = 0;
            }

            
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveDownRepeatTimer >= UIRepeatStartAmount && 
                (uiMoveDownRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        /// <summary>
        /// Mirror of UIMoveDown for up, with positive stick Y meaning up.
        /// </summary>
        bool UIMoveUp()
        {
            bool tempA = false;
            tempA |= currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Released;
            tempA |= currentState.ThumbSticks.Left.Y >= UIThumbStickAcceptAmount && previousState.ThumbSticks.Left.Y < UIThumbStickAcceptAmount;
            if (tempA == true)
                uiMoveDownRepeatTimer = 0; // Cancel opposite direction repeat

            bool tempB;
            if (currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Pressed ||
                currentState.ThumbSticks.Left.Y >= UIThumbStickAcceptAmount && previousState.ThumbSticks.Left.Y >= UIThumbStickAcceptAmount)
            {
                uiMoveUpRepeatTimer ++;
                uiMoveDownRepeatTimer = 0; // Cancel opposite direction repeat

            }
            else
            {
                uiMoveUpRepeatTimer = 0;
            }

            
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveUpRepeatTimer >= UIRepeatStartAmount && (uiMoveUpRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        
        /// <summary>
        /// Right from the D-pad or the stick at the left/right threshold. Unlike up and down, right
        /// and left do not zero each other's timers; their clash is resolved afterwards in
        /// UpdateUIInfo.
        /// </summary>
        bool UIMoveRight_DPadOrAnalogue()
        {
            // Adding on control stick here allows for diagnol movement
            bool tempA = false;
            tempA |= currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Released;
            tempA |= currentState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount && 
                previousState.ThumbSticks.Left.X < UIThumbStickAccept_LeftRightAmount;

            bool tempB;
            if (currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Pressed || 
                currentState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount && 
                previousState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount)
            {
                uiMoveRightRepeatTimer++;
            }
            else
            {
                uiMoveRightRepeatTimer = 0;
            }
            
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveRightRepeatTimer >= UIRepeatStartAmount && (uiMoveRightRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        /// <summary>
        /// D-pad only, with its own timer, so the stick never raises this flag.
        /// </summary>
        bool UIMoveRight_Dpad()
        {
            bool tempA = false;
            tempA |= currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Released;

            bool tempB;
            if (currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Pressed)
            {
                uiMoveRightDpadRepeatTimer++;
            }
            else
            {
                uiMoveRightDpadRepeatTimer = 0;
            }
            
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveRightDpadRepeatTimer >= UIRepeatStartAmount && (uiMoveRightDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        /// <summary>
        /// Shares uiMoveRightRepeatTimer with UIMoveRight_DPadOrAnalogue, so calling both for the
        /// same poll would advance that timer twice.
        /// </summary>
        bool UIMoveRight_LeftAnalogue()
        {
            bool tempA = false;
            tempA |= currentState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount && 
                previousState.ThumbSticks.Left.X < UIThumbStickAccept_LeftRightAmount;

            bool tempB;
            if (currentState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount &&
                previousState.ThumbSticks.Left.X >= UIThumbStickAccept_LeftRightAmount)
            {
                uiMoveRightRepeatTimer++;
            }
            else
            {
                uiMoveRightRepeatTimer = 0;
            }
            
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveRightRepeatTimer >= UIRepeatStartAmount && (uiMoveRightRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        

        /// <summary>
        /// Left from the D-pad or stick X at or below the negative threshold. With 0.7, an X of
        /// -0.5 never counts, while -0.75 does.
        /// </summary>
        bool UIMoveLeft()
        {
            // Adding on control stick here allows for diagnol movement
            bool tempA = false;
            tempA |= currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Released;
            tempA |= currentState.ThumbSticks.Left.X <= -UIThumbStickAccept_LeftRightAmount && previousState.ThumbSticks.Left.X > -UIThumbStickAccept_LeftRightAmount;

            bool tempB;
            if (currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Pressed ||
                currentState.ThumbSticks.Left.X <= -UIThumbStickAccept_LeftRightAmount && 
                previousState.ThumbSticks.Left.X <= -UIThumbStickAccept_LeftRightAmount)
            {
                uiMoveLeftRepeatTimer++;
            }
            else
            {
                uiMoveLeftRepeatTimer = 0;
            }

            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveLeftRepeatTimer >= UIRepeatStartAmount && (uiMoveLeftRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        bool UIMoveLeft_Dpad()
        {
            bool tempA = false;
            tempA |= currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Released;

            bool tempB;
            if (currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Pressed)
            {
                uiMoveLeftDpadRepeatTimer ++;
            }
            else
            {
                uiMoveLeftDpadRepeatTimer = 0;
            }

            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveLeftDpadRepeatTimer >= UIRepeatStartAmount && (uiMoveLeftDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        /// <summary>
        /// D-pad up only, on the same edge-then-repeat schedule as the other directions.
        /// </summary>
        bool UIMoveUp_Dpad()
        {
            bool tempA = false;
            tempA |= currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Released;


            bool tempB;
            if (currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Pressed)
            {
                uiMoveUpDpadRepeatTimer ++;
            }
            else
            {
                uiMoveUpDpadRepeatTimer = 0;
            }


            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveUpDpadRepeatTimer >= UIRepeatStartAmount && (uiMoveUpDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        bool UIMoveDown_Dpad()
        {
            bool tempA = false;
            tempA |= currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Released;


            bool tempB;
            if (currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Pressed)
            {
                uiMoveDownDpadRepeatTimer ++;

            }
            else
            {
                uiMoveDownDpadRepeatTimer = 0;
            }

                
            // Controls repeat at intervals once buttons pressed
            tempB = uiMoveDownDpadRepeatTimer >= UIRepeatStartAmount && (uiMoveDownDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (tempA == true || tempB == true)
                return true;

            return false;
        }

        /// <summary>
        /// Edge on A or Start with no repeat, so a Start press raises both Accept and
        /// StartButtonPressed.
        /// </summary>
        bool UIAccept()
        {
            bool temp = false;
            temp |= currentState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released;
            temp |= currentState.Buttons.Start == ButtonState.Pressed && previousState.Buttons.Start == ButtonState.Released;

            return temp;
        }

        bool UIStartButtonOnly()
        {
            bool temp = false;
            temp |= currentState.Buttons.Start == ButtonState.Pressed && previousState.Buttons.Start == ButtonState.Released;

            return temp;
        }

        /// <summary>
        /// Edge on B or Back; UpdateUIInfo lets it clear Accept and Start on the same frame.
        /// </summary>
        bool UICancel()
        {
            bool temp = false;
            temp |= currentState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released;
            temp |= currentState.Buttons.Back == ButtonState.Pressed && previousState.Buttons.Back == ButtonState.Released;

            return temp;
        }

        bool UIBack()
        {
            bool temp = false;
            temp |= currentState.Buttons.Back == ButtonState.Pressed && previousState.Buttons.Back == ButtonState.Released;

            return temp;
        }



        /// <summary>
        /// Face button edges have no repeat and are never cleared by the Cancel rule.
        /// </summary>
        bool UI_ButtonXPressed()
        {
            bool temp = false;
            temp |= currentState.Buttons.X == ButtonState.Pressed && previousState.Buttons.X == ButtonState.Released;

            return temp;
        }

        bool UI_ButtonYPressed()
        {
            bool temp = false;
            temp |= currentState.Buttons.Y == ButtonState.Pressed && previousState.Buttons.Y == ButtonState.Released;

            return temp;
        }

        bool UI_ButtonAPressed()
        {
            bool temp = false;
            temp |= currentState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released;

            return temp;
        }

        bool UI_ButtonBPressed()
        {
            bool temp = false;
            temp |= currentState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released;

            return temp;
        }
        #endregion








        #region Editor Specific Control Methods

        /// <summary>
        /// Uses XNA's digital reading of the analogue trigger through IsButtonDown, so a light pull
        /// under the library's threshold counts as released.
        /// </summary>
        private bool EI_RightTriggerPressed()
        {
            bool temp = false;
            // Edge on the press frame, when the timer below is still 0 because the previous poll
            // was not a hold.
            temp |= currentState.IsButtonDown(Buttons.RightTrigger) && !previousState.IsButtonDown(Buttons.RightTrigger);

            if (currentState.IsButtonDown(Buttons.RightTrigger) && previousState.IsButtonDown(Buttons.RightTrigger))
            {
                eiRightTriggerRepeatTimer++;
            }
            else
            {
                eiRightTriggerRepeatTimer = 0;
            }

            // Controls repeat at intervals once buttons pressed
            bool tempB = eiRightTriggerRepeatTimer >= EITrigger_RepeatStartAmount &&
                (eiRightTriggerRepeatTimer - EITrigger_RepeatStartAmount) % EITrigger_RepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (temp == true || tempB == true)
                return true;

            return false;
        }

        private bool EI_LeftTriggerPressed()
        {
            bool temp = false;
            temp |= currentState.IsButtonDown(Buttons.LeftTrigger) && !previousState.IsButtonDown(Buttons.LeftTrigger);

            if (currentState.IsButtonDown(Buttons.LeftTrigger) && previousState.IsButtonDown(Buttons.LeftTrigger))
            {
                eiLeftTriggerRepeatTimer++;
            }
            else
            {
                eiLeftTriggerRepeatTimer = 0;
            }

            // Controls repeat at intervals once buttons pressed
            bool tempB = eiLeftTriggerRepeatTimer >= EITrigger_RepeatStartAmount &&
                (eiLeftTriggerRepeatTimer - EITrigger_RepeatStartAmount) % EITrigger_RepeatIntervalAmount == 0;

            // Or together the edge pulse and the repeat
            if (temp == true || tempB == true)
                return true;

            return false;
        }
        #endregion











        #region In Game Control Methods

        /// <summary>
        /// Stick values from the last poll with the dead zone applied; they change only when Update
        /// runs.
        /// </summary>
        public Vector2 GetLeftAnalogueRaw()
        {
            return currentState.ThumbSticks.Left;
        }

        public Vector2 GetRightAnalogueRaw()
        {
            return currentState.ThumbSticks.Right;
        }

        public bool EI_IsButtonDown(Buttons button)
        {
            return currentState.IsButtonDown(button);
        }

        /// <summary>
        /// Unlike the UI flags, this edge is computed on demand from the two stored states. It
        /// works for any button, triggers and shoulders included, and blanking does not affect it.
        /// </summary>
        public bool EI_IsButtonPressed(Buttons button)
        {
            return currentState.IsButtonDown(button) && !previousState.IsButtonDown(button);
        }

        #endregion


    }

}
