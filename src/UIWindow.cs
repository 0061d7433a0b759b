/*
 * Base class for the editor's UI windows. It holds the window's rectangle, title and an optional
 * fixed list of controls, and tracks focus with a frame counter. Each Update advances the counter
 * while focused or clears control hover otherwise, then calls UpdateDerived with the focus state;
 * Draw calls DrawDerived only while visible. Frame 1 after gaining focus is the setup frame and
 * later frames take input, which IsFirstFramesSinceAcquiringFocus and IsPastTransitionIn tell
 * apart.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIWindow
    {
        public const int TitleAreaHeight = 34;
        public const int TextMargin = 12;

        public bool hasFocus;
        public bool isVisible;

        /// <summary>
        /// SetFocusState resets it to 0, and each focused Update raises it by 1, so it reads 1
        /// during the first focused update.
        /// </summary>
        public int numFramesSinceAcquiringFocus;    // This is an incrementing number. Can do things like getting set to 0 if acquiring focus, etc.

        public UIWindowsNames nameId;

        /// <summary>
        /// The client area starts inside the margin and below the title bar; for example, a window
        /// at (100, 50) has its client top-left at (112, 84).
        /// </summary>
        public Point ClientAreaTopLeft { get { return new Point(winPosition.X + TextMargin, winPosition.Y + TitleAreaHeight); } }
        /// <summary>
        /// Width minus a margin on each side; for example, 300 wide gives 276.
        /// </summary>
        public int ClientAreaWidth { get { return winPosition.Width - 2 * TextMargin; } }


        // Set in the constructor
        public Rectangle winPosition;


        public string winTitleText;
        public UIWidgetsNames winTitleBarWidget;

        /// <summary>
        /// Null until AddControls is given at least one control. Meanwhile numWinControls stays 0,
        /// so the loops over the array do nothing.
        /// </summary>
        public UIControl[] winControls;
        public int numWinControls;
        /// <summary>
        /// Clamped between 0 and the last control each time UpdateControls runs.
        /// </summary>
        public int iSelectedWinControl;

        public UIWindow(UIWindowsNames windowNameId)
        {
            nameId = windowNameId;
            hasFocus = false;
            isVisible = false;
            numFramesSinceAcquiringFocus = 0;
            // Position, title and title-bar widget are all looked up from the window's name.
            winPosition = UIHelpers.GetWindowSize(windowNameId);
            winTitleText = UIHelpers.GetWindowTitleBarText(windowNameId);
            winTitleBarWidget = UIHelpers.GetWindowTitleBarWidget(windowNameId);


            winControls = null;
            numWinControls = 0;
            iSelectedWinControl = 0;
        }

        public void Initialise()
        {
            hasFocus = false;
            isVisible = false;
            numFramesSinceAcquiringFocus = 0;
            // Focus, visibility and the counter are reset before the derived setup runs, so
            // subclasses start from a hidden, unfocused window.
            InitialiseDerived();
        }

        public bool IsFirstFramesSinceAcquiringFocus()
        {
            return (numFramesSinceAcquiringFocus == 1);
        }
        public bool IsPastTransitionIn()
        {
            return (numFramesSinceAcquiringFocus > 1);
        }
        public void AddControls(params UIControl[] controls)
        {
            // An empty call keeps any existing controls. Otherwise the list is replaced by a new
            // array holding the given controls.
            if (controls.Length <= 0)
            {
                return;
            }

            numWinControls = controls.Length;
            winControls = new UIControl[numWinControls];
            for (int i = 0; i < numWinControls; ++i)
            {
                winControls[i] = controls[i];
            }
        }

        public void SetFocusState(bool has_focus)
        {
            // Every case except staying focused resets the counter. Repeating SetFocusState(true)
            // on a focused window keeps its count, while gaining or losing focus starts it again
            // from 0.
            if (hasFocus)
            {
                if (has_focus)
                {
                    hasFocus = true;
                }
                else
                {
                    numFramesSinceAcquiringFocus = 0;
                    hasFocus = false;
                }
            }
            else
            {
                if (has_focus)
                {
                    numFramesSinceAcquiringFocus = 0;
                    hasFocus = true;
                }
                else
                {
                    numFramesSinceAcquiringFocus = 0;
                    hasFocus = false;
                }
            }           
            
        }

        // Derived Classes to implement this
        public virtual void InitialiseDerived()
        {
        }

        public void Update()
        {
            if (hasFocus)
            {
                // Incremented before UpdateDerived, so derived code sees 1 on the first focused
                // frame.
                numFramesSinceAcquiringFocus++;
            }
            else
            {
                // Unfocused windows drop any hover highlight, so only the focused window shows a
                // cursor on its controls.
                ClearCursorFromInactiveWindowControls();
                
            }

            // Derived updates run every frame, with false when unfocused, so each subclass decides
            // what to do without focus.
            UpdateDerived(hasFocus);
        }

        internal void ClearCursorFromInactiveWindowControls()
        {
            for (int i = 0; i < numWinControls; ++i)
            {
                winControls[i].isCursorHoveringOver = false;
            }
        }

        // Derived Classes to implement this
        public virtual void UpdateDerived(bool shouldProcessUserInput)
        {
        }

        public void UpdateControls(UIWindowsNames win)
        {
            if (UserInput.UI_ButtonPressed_MoveDown())
            {
                // Moves are not wrapped; the clamp below keeps the index in range, so down on the
                // last entry stays there.
                iSelectedWinControl++;
            }
            else if (UserInput.UI_ButtonPressed_MoveUp())
            {
                iSelectedWinControl--;
            }


            iSelectedWinControl = GeneralMathsHelpers.Range(iSelectedWinControl, 0, numWinControls - 1);
            for (int i = 0; i < numWinControls; ++i)
            {
                bool is_selected_control = (i == iSelectedWinControl);

                // The window name chooses which per-window handler each control uses. A name
                // outside these four moves the index but updates no control.
                if (win == UIWindowsNames.Tools)
                {
                    winControls[i].UpdateToolsControls(is_selected_control);
                }
                else if (win == UIWindowsNames.Save)
                {
                    winControls[i].UpdateSaveControls(is_selected_control);
                }
                else if (win == UIWindowsNames.Load)
                {
                    winControls[i].UpdateLoadControls(is_selected_control);
                }
                else if (win == UIWindowsNames.File)
                {
                    winControls[i].UpdateFileControls(is_selected_control);
                }
            }
        }




        public void Draw()
        {        
            // Hidden windows draw nothing; visibility is tracked separately from focus.
            if (isVisible)
            {
                DrawDerived();
            }
             
        }

        // Derived Classes to implement this
        public virtual void DrawDerived()
        {
        }


        public void Debug_SetWindowSizeFromConsole(string win_name, bool isLeftSideWindow, int pos_y, int height)
        {
        }

        public void Debug_SetWindowSizeFromConsole(string win_name, int pos_x, int pos_y, int height)
        {
        }


        // Only required due to Game code hacks .. 
        // should instead call Initialise()
        internal void SetVisibility(bool is_visible)
        {
            isVisible = is_visible;
        }

        /// <summary>
        /// Each D-pad direction or button moves focus to one fixed window, and only the first press
        /// found in this order takes effect.
        /// </summary>
        internal void Helper_SetFocusDependingOnUserInput(UIWindowsNames excludeFromChoices)
        {
            // Controller input

            if (UserInput.UI_DPad_UpPressed())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.ColourPicker);
            }
            else if (UserInput.UI_DPad_LeftPressed())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.ColourSwatches);

            }
            else if (UserInput.UI_DPad_DownPressed())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.Brushes);
            }

            else if (UserInput.UI_DPad_RightPressed())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.Tools);
            }

            else if (UserInput.UI_ButtonPressed_Start())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.File);
            }
            else if (UserInput.UI_ButtonPressed_ButtonY())
            {
                UIWindows.SetWindowWithFocus(UIWindowsNames.ControllerConfig);
                // The controller config window is given focus first and then told to open.
                UIWindows.Win_ControllerConfig.OpenControllerConfigWindow();
            }
        }


    }
}
