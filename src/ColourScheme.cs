/*
 * Maps each named UI colour to an RGB value and hands it out as a Vector3, a Vector4 with or
 * without alpha, or an XNA Color. Every form goes through GetColour_Vec3, so a name added to its
 * switch is available in all of them. A few raw colours are held in static fields and reused by
 * several names, so selected and pressed highlights match across toolbars and buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; // for textures
using Microsoft.Xna.Framework.Content; // for loading textures


namespace VelsaTix
{
    public static class ColourScheme
    {
        // ------------------------------------------------------------
        // Raw colours (try to stick to these somewhat)
        // ------------------------------------------------------------
        static Vector3 TestColour_LogoOrange = ColourToVec3(255, 104, 0);               //FF6800 
        /// <summary>
        /// These fields are set through ColourToVec3 when the type loads, so the 0-255 values are
        /// stored as 0-1 floats; for example, 149 becomes about 0.584.
        /// </summary>
        static Vector3 TestColour_LightPurple = ColourToVec3(210, 149, 249);            //d295f9
        static Vector3 TestColour_LightBlue = ColourToVec3(149,189,249);                //95bdf9




        //*************************************************
        public static Vector3 GetColour_Vec3(ColorSchemeNames colourName)
        //*************************************************
        {
            // Any name without a case below falls through to this white (1, 1, 1) rather than
            // failing.
            Vector3 retVal = new Vector3(1, 1, 1);

            switch (colourName)
            {
                

                // The editor greys are given directly as 0-1 floats. The minor grid line is
                // slightly darker than the background, and the major one darker still.
                case ColorSchemeNames.EditorBackground:
                    retVal = new Vector3(0.35f, 0.35f, 0.35f);
                    break;

                case ColorSchemeNames.EditorGridMinor:
                    retVal = new Vector3(0.29f, 0.29f, 0.29f);
                    break;

                case ColorSchemeNames.EditorGridMajor:
                    retVal = new Vector3(0.22f, 0.22f, 0.22f);
                    break;

                case ColorSchemeNames.UITextLight:
                    retVal = new Vector3(0.9f, 0.9f, 0.9f);
                    break;

                case ColorSchemeNames.UITextDark:
                    retVal = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case ColorSchemeNames.UIToolbar:
                    // Toolbar and button bodies use the same 55 grey, which is about 0.216 per
                    // channel after ColourToVec3.
                    retVal = ColourToVec3(55,55,55);
                    break;

                case ColorSchemeNames.UIToolbarEdge:
                    retVal = ColourToVec3(20, 20, 20);
                    break;

                case ColorSchemeNames.UIToolbarSelected:
                    // The selected and pressed states of both toolbar and buttons reuse the light
                    // blue and logo orange fields, so changing a field changes every state that
                    // uses it.
                    retVal = TestColour_LightBlue;
                    break;

                case ColorSchemeNames.UIToolbarPressed:
                    retVal = TestColour_LogoOrange;
                    break;

                case ColorSchemeNames.UIButton:
                    retVal = ColourToVec3(55, 55, 55);
                    break;
    
                case ColorSchemeNames.UIButtonSelected:
                    retVal = TestColour_LightBlue;
                    break;

                case ColorSchemeNames.UIButtonPressed:
                    retVal = TestColour_LogoOrange;
                    break;



                case ColorSchemeNames.LogoOrange:
                    retVal = TestColour_LogoOrange;
                    break;

                case ColorSchemeNames.LightPurple:
                    retVal = TestColour_LightPurple;
                    break;

                case ColorSchemeNames.LightBlue:
                    retVal = TestColour_LightBlue;
                    break;




                case ColorSchemeNames.LightGrey:
                    retVal = ColourToVec3(111, 111, 111);
                    break;

                case ColorSchemeNames.LightOrange:
                    retVal = ColourToVec3(255,154,50);
                    break;
            }

            return retVal;
        }

        //*************************************************
        public static Vector4 GetColour_Vec4(ColorSchemeNames colourName, float alpha)
        //*************************************************
        {
            // The alpha is passed through as given; only the RGB part comes from the scheme.
            return new Vector4(GetColour_Vec3(colourName), alpha);
        }

        //*************************************************
        public static Vector4 GetColour_Vec4(ColorSchemeNames colourName)
        //*************************************************
        {
            return new Vector4(GetColour_Vec3(colourName), 1.0f);
        }


        //*************************************************
        public static Color GetColour_Color(ColorSchemeNames colourName)
        //*************************************************
        {
            // The Vector3 constructor of Color yields a fully opaque colour.
            return new Color(GetColour_Vec3(colourName));
        }


        //*************************************************
        public static Color GetColour_Color(ColorSchemeNames colourName, float alpha)
        //*************************************************
        {
            // Alpha goes through the Vector4 overload, so the float alpha becomes the Color's
            // alpha; for example, 0.5 gives roughly half opacity.
            return new Color(GetColour_Vec4(colourName, alpha));
        }



        //*************************************************
        static Vector3 ColourToVec3(int r, int g, int b)
        //*************************************************
        {
            // Dividing by 255.0f maps 0 to 0 and 255 to exactly 1. Inputs outside 0-255 are not
            // clamped here.
            return new Vector3(r / 255.0f, g / 255.0f, b / 255.0f);
        }

        //*************************************************
        static Vector3 GreyToVec3(int g)
        //*************************************************
        {
            // Copies one grey level to all three channels; for example, 128 gives about 0.502 in
            // each.
            return new Vector3(g / 255.0f, g / 255.0f, g / 255.0f);
        }
    }
}
