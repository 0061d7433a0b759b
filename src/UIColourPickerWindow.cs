/*
 * Runs the editor's colour picker, where a hue in degrees and a point in the unit square are
 * steered with the analogue sticks. Each frame they are turned into an HSV triple and then an RGB
 * colour. On every input frame that colour goes to the swap brush preview. A commits it to the
 * swap brush and Y writes it into the active colour swatch, and A and B both hand focus back to
 * the editor window. SetControlHSV loads an existing colour into the controls, the reverse of
 * GetHSVFromControl.
 */
using System;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using EddsXNAPatternsV2;

namespace VelsaTix
{
    public class UIColourPickerWindow : UIWindow
    {
        /// A simple split colour picker . left is the hue rings, this is constant, and has the hue slider, right is the value/sat box, with axes inwrapped.
        private float hueSlider;
        /// <summary>
        /// X is HSV value and Y is inverted saturation, both clamped to [0, 1] each input frame;
        /// (0.5, 0.5) means half saturation and half value.
        /// </summary>
        Vector2 ValueSaturationCirclePosition;

        public UIColourPickerWindow() : base(UIWindowsNames.ColourPicker)
        {
            hueSlider = 0;
            ValueSaturationCirclePosition = new Vector2();
        }

        public override void InitialiseDerived()
        {
            hueSlider = 0;
            ValueSaturationCirclePosition = new Vector2();

            ResetForNewScene();
        }

        internal void ResetForNewScene()
        {
            // With the centred point, this starts the picker at HSV (235/360 ≈ 0.653, 0.5, 0.5).
            hueSlider = 235;
            ValueSaturationCirclePosition = new Vector2(0.5f, 0.5f);
        }

        public override void DrawDerived()
        {
            UIRenderer.Draw_TestWindow(this);

            int gridBoard_X_Or_Y = 125;           // How big the board is
            int gridPix_X_Or_Y = 10;              // How big each line pixel is.
            int betweenGap = 6;
            int offset = 4;  // spacer
            // hueSlider is held in degrees in [0, 360); the cast drops its fraction for drawing
            // only.
            int hue = (int)hueSlider;

            // The client top plus the 4-pixel spacer and 3 more pixels, shared by both drawn parts
            // so their tops line up.
            int _offsetY = ClientAreaTopLeft.Y + offset;
            _offsetY += 3;

            UIRenderer.ColourPalette_DrawColourWheel(ClientAreaTopLeft.X,
                                   _offsetY,
                                   gridBoard_X_Or_Y, gridBoard_X_Or_Y,  // Size on screen
                                   hue, false, ValueSaturationCirclePosition);

            // The second call draws a strip 10 wide and 125 tall, placed 131 pixels right of the
            // board (125 plus the 6-pixel gap); the true flag selects this form, which gets the
            // same hue and point.
            UIRenderer.ColourPalette_DrawColourWheel(ClientAreaTopLeft.X + gridBoard_X_Or_Y + betweenGap, _offsetY,
                                   gridPix_X_Or_Y, gridBoard_X_Or_Y,  // Size on screen
                                   hue, true, ValueSaturationCirclePosition);
        }

        public override void UpdateDerived(bool shouldProcessUserInput)
        {
            if (shouldProcessUserInput)
            {
                Vector2 adjustColourSat = new Vector2(0, 0);

                bool isPastTransitionIn = IsPastTransitionIn();

                float choiceMoveSpeed = 0.04f;

                if (isPastTransitionIn)
                {                    
                    adjustColourSat = UserInput.GetLeftAnalogue_ProcessedForEditor();
                    // Hue moves by ten times the right stick's Y per frame; the wrap below adds or
                    // subtracts 360 once, which holds only while one frame's change stays under
                    // 360.
                    hueSlider = hueSlider + (UserInput.GetRightAnalogue_ProcessedForEditor().Y * 10);
                    
                    if (EditorState.IsActiveSwatchAPatternBlock())
                    {
                        EditorHelpText.SetHelpText_ColourPicker_General_CannotSetToSwatch();
                    }
                    else
                    {
                        EditorHelpText.SetHelpText_ColourPicker_General_CanSetToSwatch();
                    }
                }

                // Handle wrap around:
                if (hueSlider >= 360) hueSlider -= 360;
                else if (hueSlider < 0) hueSlider += 360;

                // Prep for event:
                adjustColourSat.Y *= -1; // weird, but I wasn't bothered with the previous versions. 

                // Before the transition ends adjustColourSat stays zero, so the point does not
                // move but is still clamped; a stick value of 1 moves it 0.04 per frame.
                ValueSaturationCirclePosition += (adjustColourSat * choiceMoveSpeed);

                ValueSaturationCirclePosition.X = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ValueSaturationCirclePosition.X, 0, 1);
                ValueSaturationCirclePosition.Y = EddsXNAPatternsV2.GeneralMathsHelpers.Range(ValueSaturationCirclePosition.Y, 0, 1);

                //---------------------

                // Handle Buttons too:
                Vector3 hsv = GetHSVFromControl();

                Color col = new Color(ColourHelpers.HSVToRGB(hsv));

                if (isPastTransitionIn)
                {                    
                    if (UserInput.UI_ButtonPressed_ButtonA())
                    {
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                        EditorState.SetActiveSwapBrushColourAndPattern(col, 0);
                    }
                    else if (UserInput.UI_ButtonPressed_ButtonB())
                    {
                        UIWindows.SetWindowWithFocus(UIWindowsNames.Editor);
                    }
                    else if (UserInput.UI_ButtonPressed_ButtonY())
                    {
                        // The swatch call runs before the pattern check, so the check only chooses
                        // which help message is shown.
                        EditorState.Action_SetActiveColourSwatchColour(col);

                        if (EditorState.IsActiveSwatchAPatternBlock())
                        {
                            EditorHelpText.SetHelpText_ColourPicker_CannotSetAColourToAPatternBlock();
                        }
                    }
                }
                
                EditorState.SetSwapBrushPreviewColourAndPattern(col, 0);
            }
        }

        private Vector3 GetHSVFromControl()
        {
            // Example: hue 90 with point (0.8, 0.25) gives (0.25, 0.75, 0.8), since saturation is
            // 1 minus Y and value is X.
            Vector3 hsv = new Vector3(hueSlider / 360, 1 - ValueSaturationCirclePosition.Y, ValueSaturationCirclePosition.X);

            return hsv;
        }

        public void SetControlHSV(float hue, float sat, float val)
        {
            // Expects hue in [0, 1]; results outside [0, 360) are reset to 0, not wrapped, so a
            // hue of exactly 1.0 becomes 0, the same red.
            hueSlider = hue * 360;
            
            if (hueSlider >= 360) hueSlider = 0;
            else if (hueSlider < 0) hueSlider = 0;

            ValueSaturationCirclePosition.Y = 1 - sat;
            ValueSaturationCirclePosition.X = val;
        }

    } 

} 
