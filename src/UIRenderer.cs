/*
 * Draws the editor's and game's 2D interface with one shared SpriteBatch: the start logo, framed
 * windows (help, undo, controller pages, prompts), the colour picker and swatches, the brush grid,
 * the gameplay HUD and some debug frames. LoadAndInitialiseContent must run first, because it
 * stores the device, batch and content manager and loads the fonts, textures and palette effect
 * that every other method reads from static fields. Windows are built in layers: fill pieces from
 * the widget atlas, then title bar, control rows and the Snap row, then a thin border on top. The
 * top-level window, HUD, picker and debug methods each wrap their work in their own Begin/End
 * pair. The highlight, separator, control-row, widget, swatch and single-panel helpers only issue
 * Draw calls, so they must run inside a batch their caller has already opened.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EddsXNAPatternsV2.GarbageFree;
#endregion
namespace VelsaTix
{
    /// <summary>
    /// All members are static, so one set of device, batch, fonts and textures serves every caller.
    /// None of the drawing methods work until LoadAndInitialiseContent has filled those fields.
    /// </summary>
    public static class UIRenderer
    {
        // Access
        public static GraphicsDevice graphicsDevice = null;
        /// <summary>
        /// Every method here draws through this one batch. A SpriteBatch cannot be begun twice
        /// without an End in between, so a method that calls Begin must never be called from inside
        /// another method's open batch.
        /// </summary>
        public static SpriteBatch spriteBatch = null;
        public static ContentManager contentManager = null;
        //
        
        public static SpriteFont uiFont1 = null;
        /// <summary>
        /// Returns the same object as uiFont1, so anything drawn through uiFontSmall uses whatever
        /// font uiFont1 holds at that moment.
        /// </summary>
        public static SpriteFont uiFontSmall
        {
            get { return uiFont1; }
        }
        public static SpriteFont gameFont = null;
        /// <summary>
        /// Read only by the HUD, where its LineSpacing also sets the vertical gap between the score
        /// and health lines.
        /// </summary>
        public static SpriteFont GameFont
        {
            get { return gameFont; }
        }
        static Texture2D logoTex = null;
        /// <summary>
        /// Atlas behind most draws in this class; each draw picks its piece with a source rectangle
        /// obtained from UIWidgets.
        /// </summary>
        static Texture2D uiWidgetsTex = null;
        /// <summary>
        /// Drawn whole and unscaled as the picture on the controller configuration pages.
        /// </summary>
        static Texture2D uiControllerConfigTex = null;
        /// <summary>
        /// Used only by ColourPalette_DrawColourWheel, which sets its SquaresHue parameter and
        /// chooses a technique before each use.
        /// </summary>
        static Effect colourPaletteEffect = null;
        //
        static int ScreenWidth = 1280;
        /// <summary>
        /// A fixed 1280 by 720 size, used to centre the logo and the cursor glyph and to place the
        /// debug frames. It is not read from the graphics device.
        /// </summary>
        static int ScreenHeight = 720;

        // Reusable Garbage Free Containers
        static GFTextAndNumber gfScoreStr = new GFTextAndNumber("| ", 5);
        /// <summary>
        /// Each container is built once here and rewritten in place before it is drawn. Its
        /// strbuild is passed straight to DrawString, which accepts a StringBuilder, so the text
        /// never goes through a new string in this class.
        /// </summary>
        static GFTextAndNumber gfHealthStr = new GFTextAndNumber("} ", 2);
        /// <summary>
        /// Filled through SetTimer in Draw_GameHUD_Text, unlike the other containers, which take
        /// plain numbers.
        /// </summary>
        static GFTextAndNumber gfTimerStr = new GFTextAndNumber(7);
		/// <summary>
		/// Rewritten only while the camera is in fly or drive mode.
		/// </summary>
		static GFTextAndNumber gfSpeedStr = new GFTextAndNumber(3);
		/// <summary>
		/// Updated and drawn only by DrawWindow_HelpText, in the help window's title bar.
		/// </summary>
		static GFTextAndNumber gfBlockRemainingStr = new GFTextAndNumber("Blocks Remaining ", 6);
        

        //--------------------------------------------------------------------------
        // Loading Resources / Content.
        public static void LoadAndInitialiseContent(GraphicsDevice graphicsDev,
            ContentManager content, SpriteBatch sprite)
        {
            // The three references are kept for every later call. The caller keeps ownership, and
            // nothing in this class disposes them.
            graphicsDevice = graphicsDev;
            contentManager = content;
            spriteBatch = sprite;

            // Load fonts.
            uiFont1 = contentManager.Load<SpriteFont>("UIFont1");
            // The strings are content pipeline asset names. If an asset is missing, Load throws a
            // ContentLoadException: fields loaded before that point stay set and the rest stay
            // null.
            gameFont = contentManager.Load<SpriteFont>("GameFont");
            
            // Load logo. - start screen
            logoTex = contentManager.Load<Texture2D>("VelsaTixLogo");

            // Ui widgets. - Windows
            uiWidgetsTex = contentManager.Load<Texture2D>("WindowParts");

            // Controller image. - Controller Config Window
            uiControllerConfigTex = contentManager.Load<Texture2D>("ControllerConfig");

            // For the Colours Palette window.
            colourPaletteEffect = contentManager.Load<Effect>("ColourPalette");
        }
        
        //------------------------------------------------------------------------
        // Main Draw Call.
        public static void Draw()
        {
        }
        //------------------------------------------------------------------------

        //------------------------------------------------------------------------
        // Start Logo
        public static void Draw_StartLogo()
        {
            string info_text = "PRESS START TO BEGIN";
            // The text is measured each call because its width is needed to centre it
            // horizontally.
            Vector2 info_text_size = UIRenderer.uiFontSmall.MeasureString(info_text); 
            
            // The negative value lifts the logo 43 pixels above true vertical centre.
            // pos_down_text is measured from the logo's top edge, not its bottom.
            int extra_up_logo = -43;
            int pos_down_text = 395;
            
            // Draw Logo.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The arithmetic is integer before the float conversion. With a 600 by 300 logo the
            // position is (1280 - 600) / 2 = 340 across and (720 - 300) / 2 - 43 = 167 down; an
            // odd difference drops its half pixel.
            float logo_drawX = (ScreenWidth - UIRenderer.logoTex.Width) / 2;
            float logo_drawY = (ScreenHeight - logoTex.Height) / 2 + extra_up_logo;

            spriteBatch.Draw(UIRenderer.logoTex, new Vector2(logo_drawX, logo_drawY),
                Color.White);
            // Ending here and starting a second batch lets the logo use NonPremultiplied blending
            // while the text uses AlphaBlend.
            spriteBatch.End();

            // Draw Text.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // The measured width is truncated before halving, so the text starts on a whole pixel.
            float text_drawX = (ScreenWidth - (int)info_text_size.X) / 2;
            // The text's y follows the logo, so changing extra_up_logo moves both. With the 167
            // logo top from the example above, the text sits at 167 + 395 = 562.
            float text_drawY = logo_drawY + pos_down_text;
            spriteBatch.DrawString(UIRenderer.uiFontSmall, info_text, new Vector2(
                text_drawX, text_drawY), ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight));
            spriteBatch.End();
        }

        //------------------------------------------------------------------------
        public static void Draw_TestWindow(UIWindow win)
        {
            // Main Window
            int posX = win.winPosition.X;
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // The window gets the standard frame, title bar, control rows and border, with no
            // content of its own.
            DrawWindow_MainBody(posX, posY, width, height, win);
        }

        /// <summary>
        /// Draws the standard window body, then, in a second batch, the help text and the number of
        /// free blocks reported by Canvas.
        /// </summary>
        public static void Draw_HelpWindow(UIHelpWindow win)
        {
            // Main Window
            int posX = win.winPosition.X;
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // Init textual info.
            string line1;
            // Both values are fetched on every call, so the text and the count match the current
            // state each time the window is drawn.
            line1 = EditorHelpText.GetHelpText();
            int block_remaining_count = Canvas.GetNumberOfFreeBlocks();

            // Build Window.
            DrawWindow_MainBody(posX, posY, width, height, win);
            // Must come after DrawWindow_MainBody: each method opens and ends its own batch, and
            // the later one draws over the body.
            DrawWindow_HelpText(posX, posY, width, height, win, line1, block_remaining_count);
        }

        /// <summary>
        /// page_num selects one of seven pages, 0 to 6. Any other value keeps the title the window
        /// already had, draws no button labels and shows the 'Page 1/7' caption.
        /// </summary>
        public static void Draw_ControllerConfigWindow(UIWindow win, int page_num)
        {
            // Main Window
            int posX = win.winPosition.X;
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // Title Text.
            if (page_num == 0) { win.winTitleText = "Editor Controls"; }
            else if (page_num == 1) { win.winTitleText = "Free Cam Controls"; }
            else if (page_num == 2) { win.winTitleText = "Auto Cam Controls"; }
            else if (page_num == 3) { win.winTitleText = "Fly Cam Controls"; }
            else if (page_num == 4) { win.winTitleText = "Walk Cam Controls"; }
            else if (page_num == 5) { win.winTitleText = "Drive Cam Controls"; }
            else if (page_num == 6) { win.winTitleText = "Spider Cam Controls"; }

            // Build Window.
            DrawWindow_MainBody(posX, posY, width, height, win);
            // The body is drawn first, then the controller picture with its labels, then the
            // footer caption; each step runs in its own batch, so later steps draw on top.
            DrawWindow_ControllerConfigImage(posX, posY, width, height, win, page_num);
            DrawWindow_ControllerConfigPageText(posX, posY, width, height, win, page_num);
        }

        public static void Draw_UndoWindow(UIWindow win)
        {
            // Main Window
            int posX = win.winPosition.X;
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // There is no separate title bar step here, because DrawWindow_Undo draws its own
            // title widget and title text.
            DrawWindow_Undo(posX, posY, width, height, win);
        }

        /// <summary>
        /// Builds a window from nine pieces (four corners, four edges and a middle) in three layers
        /// inside one batch. First come the fill pieces tinted UIToolbar, then the title bar,
        /// control rows and Snap row from helpers that rely on this open batch, then a border
        /// tinted UIToolbarEdge on top. Deferred sorting draws in call order, so this order decides
        /// what covers what; the 0.5f layer depth has no effect in this mode.
        /// </summary>
        public static void DrawWindow_MainBody(int x, int y, int width, 
            int height, UIWindow win)
        {
            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);
            Color fill_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbar);

            // Begin Drawing.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col);
            // The right and bottom corners reuse the one corner image, flipped, so a single atlas
            // piece serves all four corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true, false),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, false, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // The edge and middle rectangles below assume 14 pixel corners. For a 300 by 200
            // window, the top and bottom strips run from x + 14 for 272 pixels, the side strips
            // from y + 14 for 172 pixels, and the middle fills the 272 by 172 interior.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

            // Edges.
            int conerWidgetWidth = 14;
            // - top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fill_col);
            // - bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - conerWidgetWidth, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // - left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + conerWidgetWidth, conerWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - conerWidgetWidth, y + conerWidgetWidth, conerWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            
            // Middle Bit.
            spriteBatch.Draw(uiWidgetsTex, 
                new Rectangle(x + conerWidgetWidth, y + conerWidgetWidth, width - conerWidgetWidth * 2, height - conerWidgetWidth * 2), 
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);

            // Highlights.
            DrawWindow_HighLights(x, y, width, height);
            // These helpers issue no Begin, so their draws fall in this batch between the fill
            // layer and the border layer. The title bar covers the top 34 rows, and control rows
            // start at y + 34.
            DrawWindow_HighLights_TitleBar(x, y, width, height, win);
            // Control rows come after the title bar and before the Snap row; the border layer
            // drawn later covers their outermost pixels.
            DrawWindow_Controls(x, y, width, height, win);
            // Draws only for the Brushes window and returns at once for any other.
            DrawWindow_BrushesSnapText(x, y, width, height, win);

            // Uppermost Layer
            
            // Corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, y),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col);
            // The border corners repeat the fill corner layout with the CornerEdge piece. The edge
            // strips that follow are only 3 pixels thick and hug the outer edge over the fill.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, y, true, false),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, height + y, false, true),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

            // Edges.
            int halfEdgeWidgetWidth = 3;
            // - top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, halfEdgeWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - halfEdgeWidgetWidth, width - conerWidgetWidth * 2, halfEdgeWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // - left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + conerWidgetWidth, halfEdgeWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.VerticalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - halfEdgeWidgetWidth, y + conerWidgetWidth, halfEdgeWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.VerticalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
         

            // End Drawing.
            spriteBatch.End();
        }

        /// <summary>
        /// Uses the same fill and border pieces as DrawWindow_MainBody, but the fill is LightGrey
        /// and there are no highlight or control rows. The title widget and dark title text are
        /// drawn last, over the border, in the same batch.
        /// </summary>
        public static void DrawWindow_Undo(int x, int y, int width,
            int height, UIWindow win)
        {
            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);
            Color fill_col = ColourScheme.GetColour_Color(ColorSchemeNames.LightGrey);
            // Dark text is needed here because the fill is LightGrey rather than the toolbar
            // colour.
            Color text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);

            // Begin Drawing.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true, false),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, false, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

            // Edges.
            int conerWidgetWidth = 14;
            // - top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fill_col);
            // - bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - conerWidgetWidth, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // - left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + conerWidgetWidth, conerWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - conerWidgetWidth, y + conerWidgetWidth, conerWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);

            // Middle Bit.
            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x + conerWidgetWidth, y + conerWidgetWidth, width - conerWidgetWidth * 2, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fill_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            
            // Uppermost Layer 
            
            // Corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, y),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, y, true, false),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, height + y, false, true),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);


            // Edges.
            // conerWidgetWidth, right now 14
            int halfEdgeWidgetWidth = 3;
            // - top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, halfEdgeWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - halfEdgeWidgetWidth, width - conerWidgetWidth * 2, halfEdgeWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // - left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + conerWidgetWidth, halfEdgeWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.VerticalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - halfEdgeWidgetWidth, y + conerWidgetWidth, halfEdgeWidgetWidth, height - conerWidgetWidth * 2),
                UIWidgets.Get(UIWidgetsNames.VerticalEdge), border_col, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);

            // Title.
            Rectangle cornerWidgetRect = UIWidgets.Get(win.winTitleBarWidget);
            // Placed like DrawWindow_Widget's output: the right edge sits 9 pixels inside the
            // window (width - widget width - 14 + 5) and 6 pixels below the top. This copy is
            // drawn unrotated and unmirrored.
            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x + width - cornerWidgetRect.Width - conerWidgetWidth + 5, y + 6, cornerWidgetRect.Width, cornerWidgetRect.Height),
                cornerWidgetRect,
                Color.White, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // The position x + 12, y + 7 matches the title text in the regular title bar.
            spriteBatch.DrawString(uiFontSmall, win.winTitleText, new Vector2(x + 12, y + 7), text_col);
            
            // End Drawing.
            spriteBatch.End();
        }

        public static void DrawWindow_HighLights(int x, int y, int width, 
            int height)
        {
            Color orangeHighlightColor = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonPressed);
            Color blueHighlightColor = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected);
        }

        /// <summary>
        /// Draws the fill pieces for just the top or just the bottom edge of a rectangle in
        /// fillCol, using the same 14 pixel corner layout as the window body. The caller must have
        /// a batch open.
        /// </summary>
        public static void DrawWindow_HighLights_TopOrBottomPart(int x, int y, int width,
            int height, bool topElseBottom, Color fillCol)
        {
            int conerWidgetWidth = 14;
            if (topElseBottom)
            {
                // Corners.
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol);
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true, false),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                    new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
                // - top
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, conerWidgetWidth),
                    UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol);
                // Returning here means the top branch draws only corners and the top strip; the 16
                // pixel band at the end belongs to the bottom branch alone.
                return;
            }
            else
            {
                // Corners.
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, false, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                    new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                    new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

                // - bottom
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - conerWidgetWidth, width - conerWidgetWidth * 2, conerWidgetWidth),
                    UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol, 0.0f,
                    new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            }
            
            // Highlight Middle Bit.
            int hightlight_height = 16;
            // The band sits directly above the bottom edge: with height 150 it starts at 150 - 14
            // - 16 = 120 and covers rows y + 120 to y + 135, and the bottom edge begins at y +
            // 136.
            DrawWindow_HighLights_MiddleBit(x, y, width, height, height - conerWidgetWidth - hightlight_height, hightlight_height, fillCol);
        }
        /// <summary>
        /// Chooses the title bar colours from focus, then hands the window's widget and title text
        /// to the private overload.
        /// </summary>
        public static void DrawWindow_HighLights_TitleBar(int x, int y, int width,
            int height, UIWindow win)
        {
            Color titleText_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);
            Color fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LightGrey);
            // Only the fill depends on focus: LogoOrange when focused, LightGrey otherwise. The
            // text stays UITextDark in both cases.
            if (win.hasFocus)
            {
                fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LogoOrange);
                titleText_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);
            }

            DrawWindow_HighLights_TitleBar(x, y, width, height,
                fillCol, titleText_col, win.winTitleBarWidget, win.winTitleText);
        }
        /// <summary>
        /// Fills the top 34 rows of the window. Fourteen rows of corners and strip come first, then
        /// a 20 row band from y + 14, then the widget and title text over it, then lines at y + 32
        /// and y + 33. Must run inside an open batch.
        /// </summary>
        private static void DrawWindow_HighLights_TitleBar(int x, int y, int width, 
            int height, Color fillCol, Color texCol, UIWidgetsNames widget, string titleText)
        {
            int conerWidgetWidth = 14;
            
            // Corner 
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol);
            // Corner
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true, false),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            // left to right rectangle seciton at top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol);
            // Highlight Middle Bit and Separator.
            DrawWindow_HighLights_MiddleBit(x, y, width, height, conerWidgetWidth, 20, fillCol);
            // The widget and the title text are drawn after the band so the band does not cover
            // them.
            DrawWindow_Widget(x, y, width, widget, conerWidgetWidth);

            // Text
            spriteBatch.DrawString(uiFontSmall, titleText, new Vector2(x + 12, y + 7), texCol);

            // Together with the call at 32 below, this gives a 2 pixel line under the title bar at
            // rows y + 32 and y + 33.
            int topHighlight1Y = 33;
            DrawWindow_HighLights_HorizontalSeparators(x, y, width, height, topHighlight1Y, ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            DrawWindow_HighLights_HorizontalSeparators(x, y, width, height, topHighlight1Y - 1, ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
        }

        /// <summary>
        /// Draws the title bar's icon near the window's top right corner. Some pieces are mirrored
        /// or rotated so one atlas image can serve several directions.
        /// </summary>
        private static void DrawWindow_Widget(int x, int y, int width, UIWidgetsNames widget, int conerWidgetWidth)
        {
            // NoWidget returns before any atlas lookup or draw.
            if (widget == UIWidgetsNames.NoWidget) { return; }

            // Set up position, rotation and effect, if any.
            Rectangle cornerWidgetRect = UIWidgets.Get(widget);
            // These defaults give an unrotated, unmirrored draw with no offset for every widget
            // not handled below.
            SpriteEffects mirror = SpriteEffects.None;
            float rot = 0.0f;
            Point offset = new Point();
            // - Touchpad right widget, horizontal mirror widget.
            if ((widget == UIWidgetsNames.DPad_Right)
                || (widget == UIWidgetsNames.Button_Start))
            {
                // Mirrored so the piece faces the other way. mirror starts at None, so this leaves
                // only FlipHorizontally set.
                mirror |= SpriteEffects.FlipHorizontally;
            }
            // - Touchpad up widget, rotated clockwise 90 degrees.
            else if (widget == UIWidgetsNames.DPad_Up)
            {
                // Rotation turns the image clockwise about the destination's top-left corner,
                // because the origin passed below is (0, 0). That swings the image to the left of
                // the anchor, and the 25 pixel X offset moves it back.
                rot = MathHelper.PiOver2;
                offset = new Point(25, 0);
            }
            // - Touchpad down widget, rotated anti-clockwise 90 degrees.
            else if (widget == UIWidgetsNames.DPad_Down)
            {
                // An anticlockwise turn about the top-left corner puts the image above the anchor,
                // so the 24 pixel Y offset moves it back down.
                rot = -MathHelper.PiOver2;
                offset = new Point(0, 24);
            }

            // Example: with x 100, width 300 and a 20 pixel wide widget, the left edge is 100 +
            // 300 - 20 - 14 + 5 = 371, so the widget ends 9 pixels inside the right edge, at y +
            // 6.
            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x + width - cornerWidgetRect.Width - conerWidgetWidth + 5 + offset.X, y + 6 + offset.Y, cornerWidgetRect.Width, cornerWidgetRect.Height),
                cornerWidgetRect, Color.White, rot,
                new Vector2(0, 0), mirror, 0.5f);
        }
        /// <summary>
        /// Draws a horizontal band of fillCol across the full window width, hl_height rows tall.
        /// Edge pieces fill the 14 pixel side columns and a stretched white square fills the span
        /// between them. Must run inside an open batch.
        /// </summary>
        public static void DrawWindow_HighLights_MiddleBit(int x, int y, int width, 
            int height, int hl_startY, int hl_height, Color fillCol)
        {
            // Callers pass the start relative to the window top; this converts it to screen space,
            // so y 50 and hl_startY 34 start the band at row 84.
            hl_startY += y;
            int conerWidgetWidth = 14;
            // - left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, hl_startY, conerWidgetWidth, hl_height),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
            // - right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - conerWidgetWidth, hl_startY, conerWidgetWidth, hl_height),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
            // Middle Bit
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, hl_startY, width - conerWidgetWidth * 2, hl_height),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0.5f);
        }
        /// <summary>
        /// Extends a band from topMiddleBit down to the window's bottom edge, then closes it with
        /// the flipped bottom corners and bottom strip. This is how the last control row reaches
        /// the window's rounded bottom.
        /// </summary>
        public static void DrawWindow_HighLights_BottomPart(int x, int y, int width,
            int height, int topMiddleBit, Color fillCol)
        {
            int conerWidgetWidth = 14;
            
            // Bottom.
            int bp_starty = y + height - conerWidgetWidth;
            // Example: with height 150 and topMiddleBit 80, bp_starty is y + 136 and the band is
            // 136 - 80 = 56 rows tall, starting at y + 80. A topMiddleBit beyond height - 14 makes
            // the height negative.
            int bp_hl_height = bp_starty - (topMiddleBit + y);
            // - bottom Corners.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, false, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);
            // - bottom left to right rectangle seciton at bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, y + height - conerWidgetWidth, width - conerWidgetWidth * 2, conerWidgetWidth),
                UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.FlipVertically, 0.5f);
            // Highlight Middle Bit.
            DrawWindow_HighLights_MiddleBit(x, y, width, height, topMiddleBit, bp_hl_height, fillCol);
        }

        /// <summary>
        /// Draws a 1 pixel horizontal line, inset 2 pixels from each side of the window; needs an
        /// open batch.
        /// </summary>
        public static void DrawWindow_HighLights_HorizontalSeparators(int x, int y,
            int width, int height, int hl_startY, Color fillCol)
        {
            // As in DrawWindow_HighLights_MiddleBit, hl_startY arrives relative to the window top
            // and becomes a screen row here.
            hl_startY += y;
            int conerWidgetWidth = 2;
            conerWidgetWidth = 2;
            // Middle Bit, horizontal line
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + conerWidgetWidth, hl_startY, width - conerWidgetWidth * 2, 1),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol, 0.0f,
                new Vector2(0, 0), SpriteEffects.None, 0.5f);
        }

        /// <summary>
        /// Stacks the window's controls as rows starting 34 pixels below the window top, just under
        /// the title bar, with numberWinControls holding the 23 pixel row pitch. Three controls,
        /// for example, start at y + 34, y + 57 and y + 80. With no controls, nothing is drawn.
        /// </summary>
        private static void DrawWindow_Controls(int x, int y, int width,
            int height, UIWindow win)
        {
            // numWinControls bounds the loop, so winControls must hold at least that many entries.
            int nControls = win.numWinControls;
            int numberWinControls = 23;
            for (int i = 0; i < nControls; i++)
            {
                // Only the last row is flagged, so it alone stretches down to the bottom edge and
                // draws the window's bottom corners in its own colour.
                if (i == nControls - 1) // i.e. bottom most one.
                { DrawWindow_Control(x, y, width, height, win, win.winControls[i], 34 + i * numberWinControls, true); }
                else
                { DrawWindow_Control(x, y, width, height, win, win.winControls[i], 34 + i * numberWinControls, false); }
            }
        }
        /// <summary>
        /// Draws one control row: a band in the state colour, then the control's text, then
        /// separator lines.
        /// </summary>
        private static void DrawWindow_Control(int x, int y, int width, int height, UIWindow win,
            UIControl control, int offsetY, bool isBottomControl)
        {
            // Set Fill Colour and Text Colour.
            Color textColor = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            // These defaults, toolbar fill with light text, apply to rows that are neither toggled
            // nor hovered.
            Color fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbar);
            if (control.toggleSwitchState)
            {
                fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LightBlue);
                textColor = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);
            }
            // Hover is checked after the toggle state, so a toggled control under the cursor shows
            // the hover orange, not the toggle blue.
            if (control.isCursorHoveringOver)
            {
                fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LightOrange);
                textColor = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);
            }
            // This matches the 23 pixel pitch in DrawWindow_Controls, so the bands of adjacent
            // rows meet without a gap.
            int highlight_height = 23;

            // Highlights.
            if (!isBottomControl)
            { DrawWindow_HighLights_MiddleBit(x, y, width, height, offsetY, highlight_height, fillCol); }
            else
            { DrawWindow_HighLights_BottomPart(x, y, width, height, offsetY, fillCol); }

            // Text.
            int controlText_driftY = -1;
            // The text's x comes from the window's client area, and its y is the row top raised by
            // 1 pixel.
            spriteBatch.DrawString(uiFontSmall, control.text, new Vector2(win.ClientAreaTopLeft.X, y + offsetY + controlText_driftY), textColor);

            // The line at offsetY - 1 sits on the row's top edge. A row that is not the bottom one
            // also gets a line at offsetY + 22, the same row the next control's top line uses: 56
            // for the rows at 34 and 57.
            DrawWindow_HighLights_HorizontalSeparators(x, y,
                width, height, offsetY - 1, ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            if (!isBottomControl)
            {
                // Separators of rows
                DrawWindow_HighLights_HorizontalSeparators(x, y,
                     width, height, offsetY - 1 + highlight_height, ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            }
        }

        /// <summary>
        /// Draws the help text and the free block count in its own batch, created with the default
        /// Deferred and AlphaBlend settings; it must be called outside any open batch.
        /// </summary>
        private static void DrawWindow_HelpText(int x, int y, int width,
            int height, UIWindow win, string line1, int block_remaining)
        {
            // Update strings.
            gfBlockRemainingStr.SetNumberRightAligned(block_remaining);
            
            Color text_color = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            
            int textOffsetX = 1;
            // textOffsetX is added to the y coordinate here: 34 + 1 puts the first line at y + 35,
            // just under the 34 row title bar.
            int firstLineOffsetY = 34;

            // Begin Drawing.
            spriteBatch.Begin();

            // Draw text.
            spriteBatch.DrawString(uiFontSmall, line1, new Vector2(win.ClientAreaTopLeft.X, y + firstLineOffsetY + textOffsetX), text_color);
            // Drawn at y + 7, the title text's height, 427 pixels right of the client area's left
            // edge, in dark text so it reads on the title bar fill.
            spriteBatch.DrawString(uiFontSmall, gfBlockRemainingStr.strbuild, new Vector2(win.ClientAreaTopLeft.X + 427, y + 7), ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark));

            // End Drawing.
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the controller picture at a fixed offset in the window, the editor's stick
        /// settings on page 0, and the button labels for the chosen page, all in one batch.
        /// </summary>
        private static void DrawWindow_ControllerConfigImage(int x, int y, int width,
            int height, UIWindow win, int page_num)
        {
            // Color for axis gui description text.
            Color axis_text_color = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            bool isEditorMode = (page_num == 0);

            // Layout / Position Information.
            int axisTextOffsetY = 24;
            // The picture's top-left sits 146 pixels right of and 67 below the window's corner.
            // The same point is passed as the origin to every label method below.
            int ctrlConfigPicOffsetX = 146;
            int ctrlConfigPicOffsetY = 67;
            // axisTextOffsetX is used as a y offset below, putting the two settings lines at y +
            // 394 and y + 418, 24 pixels apart.
            int axisTextOffsetX = 394;

            // Init Axes strings.
            string ls_text, ri_text;
            // The invert and sensitivity strings are chosen from EditorState on every call, so
            // they track setting changes with no extra refresh.
            if (EditorState.isYAxisInverted) { ri_text = "~ Invert : Yes"; }
            else { ri_text = "~ Invert : No"; }
            if (EditorState.joystickSensitivityLevel == EditorJoystickSensitivity.Low)
            {
                ls_text = "} Sensitivity : Low";
            }
            else if (EditorState.joystickSensitivityLevel == EditorJoystickSensitivity.Medium)
            {
                ls_text = "} Sensitivity : Medium";
            }
            else
            {
                // Any level other than Low or Medium shows High.
                ls_text = "} Sensitivity : High";
            }

            // Common control config image position.
            Vector2 controlPicPos = new Vector2(x + ctrlConfigPicOffsetX,
                y + ctrlConfigPicOffsetY);
            
            // Start to draw.
            spriteBatch.Begin();

            // Joystick image (with axes drawn on for the line axis gui descriptions), and actions of controller buttons.
            spriteBatch.Draw(uiControllerConfigTex, controlPicPos, Color.White);
            
            // Joystick axes gui text.
            if (isEditorMode)
            {
                // Only the editor page, page 0, shows these two settings lines.
                spriteBatch.DrawString(uiFontSmall, ls_text, new Vector2(win.ClientAreaTopLeft.X, y + axisTextOffsetX), axis_text_color);
                spriteBatch.DrawString(uiFontSmall, ri_text, new Vector2(win.ClientAreaTopLeft.X, y + axisTextOffsetX + axisTextOffsetY), axis_text_color);
            }

            // Gui controller action text.
            // Page 1.
            if (page_num == 0) { DrawControllerConfigText_Editor(controlPicPos); }
            // Page 2.
            else if (page_num == 1) { DrawControllerConfigText_FreeCam(controlPicPos); }
            // Page 3.
            else if (page_num == 2) { DrawControllerConfigText_AutoCam(controlPicPos); }
            // Page 4.
            else if (page_num == 3) { DrawControllerConfigText_FlyCam(controlPicPos); }
            // Page 5.
            else if (page_num == 4) { DrawControllerConfigText_WalkCam(controlPicPos); }
            // Page 6.
            else if (page_num == 5) { DrawControllerConfigText_DriveCam(controlPicPos); }
            // Page 7.
            else if (page_num == 6) { DrawControllerConfigText_SpiderCam(controlPicPos); }


            // End drawing.
            spriteBatch.End();
        }

        /// <summary>
        /// Labels for the editor page. The int is the label's y on the controller picture, drawn 13
        /// pixels higher; the bool picks the right-aligned left column or the fixed right column.
        /// </summary>
        private static void DrawControllerConfigText_Editor(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, true, "Remove Block");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 71, true, "Cursor Closer");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 110, true, "Undo");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true, "Move");
            // The '\n' makes DrawString start a second line, so this label spans two lines from
            // the same starting point.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 190, true, "(Press + Hold)\nMove Vertical");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 253, true, "User Interface");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, false, "Add Block");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 58, false, "Cursor Further");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false, "File Menu");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 136, false, "Pickup Color");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 188, false, "Swap Brush");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false, "Move View");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 292, false, "(Press + Hold)\nAnchor View");
        }

        /// <summary>
        /// Every camera page reuses the editor page's y value for each shared button, e.g. 84 for
        /// the button labelled File Menu there and Back To Editor here, so a label stays beside the
        /// same part of the picture across pages.
        /// </summary>
        private static void DrawControllerConfigText_FreeCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "Move");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 190, true,   "(Press + Hold)\nMove Vertical");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false,   "Move View");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 292, false,   "(Press + Hold)\nAnchor View");
        }

        private static void DrawControllerConfigText_AutoCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, true,    "Zoom Out");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "View Angle +\nRotation Speed");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, false,   "Zoom In");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false,   "Move Up or\nDown");
        }

        /// <summary>
        /// A two-line label keeps the one-line y value; its second line simply extends downward.
        /// </summary>
        private static void DrawControllerConfigText_FlyCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "Rudder +\nThrottle");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false,   "Aileron +\nElevator");
        }

        private static void DrawControllerConfigText_WalkCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "Move Forwards\n+ Sideways");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 188, false,   "Jump");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false,   "Move View");
        }

        private static void DrawControllerConfigText_DriveCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, true,    "Brake/Reverse");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "Steering");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, false,   "Accelerate");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 188, false,   "Jump");
        }

        private static void DrawControllerConfigText_SpiderCam(Vector2 controlPicPos)
        {
            // Left hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true,   "Move Forwards\n+ Sideways");
            // Right hand side texts.
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, false,   "Spider Shot");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 84, false,   "Back To Editor");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 188, false,   "Jump");
            DrawWindow_ControllerConfigTextItem(controlPicPos, 240, false,   "Move View");
        }

        /// <summary>
        /// Draws the footer in its own batch. A page caption is right-aligned 12 pixels inside the
        /// window's right edge and 'Close Window' starts at x + 390, each with an icon 5 pixels to
        /// its left, all 458 pixels below the window top.
        /// </summary>
        private static void DrawWindow_ControllerConfigPageText(int x, int y, int width,
            int height, UIWindow win, int pageNum)
        {
            Color axis_text_color = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            // pageNum 0 and any value outside 1 to 6 keep this default caption.
            string pageStr = "Page 1/7";
            if (pageNum == 1) { pageStr = "Page 2/7"; }
            else if (pageNum == 2) { pageStr = "Page 3/7"; }
            else if (pageNum == 3) { pageStr = "Page 4/7"; }
            else if (pageNum == 4) { pageStr = "Page 5/7"; }
            else if (pageNum == 5) { pageStr = "Page 6/7"; }
            else if (pageNum == 6) { pageStr = "Page 7/7"; }

            Color text_color = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            // Measured on each call so the caption's right edge stays fixed whichever page string
            // is shown.
            Vector2 pageSize = UIRenderer.uiFontSmall.MeasureString(pageStr);
            float halfTextY = pageSize.Y / 2;
            // Right alignment: with x 100, width 600 and a 70 pixel caption, the text starts at
            // 100 + 600 - 12 - 70 = 618, then is truncated to a whole pixel.
            float leftText_x = x + width - 12 - pageSize.X;
            int leftText_x_int = (int)leftText_x;

            // 30 + 382 + 46 puts the footer row 458 pixels below the window top.
            int windowBottom = y + 30 + 382 + 46; // start at y + drift 30 to reach under control images.

            // The Close Window text starts at a fixed x + 390 whatever the window's width.
            int rightText_x = x + 390;

            // Begin Drawing.
            spriteBatch.Begin();

            // Draw Button Icons.
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.DPad_LeftAndRight, leftText_x_int - 5, windowBottom, true, false),
                UIWidgets.Get(UIWidgetsNames.DPad_LeftAndRight), text_color);
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.DPad_LeftAndRight, rightText_x - 5, windowBottom, true, false),
                UIWidgets.Get(UIWidgetsNames.Button_B), text_color);

            // Draw Text.
            spriteBatch.DrawString(UIRenderer.uiFontSmall, pageStr, new Vector2(
                leftText_x_int, windowBottom), axis_text_color);
            spriteBatch.DrawString(UIRenderer.uiFontSmall, "Close Window", new Vector2(
                rightText_x, windowBottom), axis_text_color); 

            // End Drawing.
            spriteBatch.End();

        }

        /// <summary>
        /// Places one button label relative to the controller picture. Right column labels start
        /// 386 pixels right of its left edge, left column labels end 14 pixels right of it, and
        /// both are raised 13 pixels from the given y. Needs the caller's open batch.
        /// </summary>
        private static void DrawWindow_ControllerConfigTextItem(Vector2 controllerImagePos,
            int y, bool isLeftSideText, string configText)
        {
            // Set up texts positions due to their length. - still quite slow for per frame.
            int extra_left_pixVal = 5;
            // Starts at the right column position, which is replaced below for left column labels.
            int x = 381 + extra_left_pixVal; // Set to right text x value. - left hand text is calculate on change below.
            if (isLeftSideText)
            {
                Vector2 item_len = UIRenderer.uiFontSmall.MeasureString(configText);
                // The left column is right-aligned by measured width: a 40 pixel label gets x = 19
                // - 5 - 40 = -26, so it starts 26 pixels left of the picture and ends at +14.
                x = 19 - extra_left_pixVal - (int)item_len.X;
            }
            // Moves the label's top 13 pixels above the y given by the caller.
            y -= 13;

            // Draw Button Action Text.
            spriteBatch.DrawString(UIRenderer.uiFontSmall, configText,
                new Vector2(controllerImagePos.X + x, controllerImagePos.Y + y), ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight));
        }

        //------------------------------------------------------------------------
        // Presentation Screen Resolution Check.
        public static void Debug_DrawSafe_20()
        {
            // Outlines the inner 80 percent of the screen in red, leaving 10 percent of each
            // dimension on every side.
            Debug_DrawSafe(20, Color.Red);
        }
        private static void Debug_DrawSafe(int per, Color line_colour)
        {
            // Integer truncation after the float multiply: 1280 * 0.1 gives 128 and 720 * 0.1
            // gives 72.
            int safe_width = (int)(UIRenderer.ScreenWidth *
                ((per / 100.0f) * 0.5f));
            int safe_right = UIRenderer.ScreenWidth - 1 - safe_width;
            int safe_height = (int)(UIRenderer.ScreenHeight *
                ((per / 100.0f) * 0.5f));
            int safe_bottom = UIRenderer.ScreenHeight - 1 - safe_height;
            // The +1 makes each line include both end pixels, so the top line covers x 128 through
            // 1151.
            int safe_line_length = safe_right - safe_width + 1;
            int safe_line_height = safe_bottom - safe_height + 1;

            // Uses its own batch, so it must be called outside any open batch; the lines show over
            // whatever was drawn before the call.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(safe_width, safe_height, 1,
                safe_line_height), UIWidgets.Get_WhiteSquare(), line_colour);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(safe_right, safe_height,
                1, safe_line_height), UIWidgets.Get_WhiteSquare(), line_colour);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(safe_width, safe_height,
                safe_line_length, 1), UIWidgets.Get_WhiteSquare(), line_colour);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(safe_width, safe_bottom,
                safe_line_length, 1), UIWidgets.Get_WhiteSquare(), line_colour);
            spriteBatch.End();
        }
        //------------------------------------------------------------------------
        // Screenshot Target Rectangle.
        public static void Debug_DrawFullPicFinder()
        {
            // Blacks out everything outside a fixed capture area. Side bars 348 pixels wide leave
            // x 348 to 931 clear, and bands TOP_MARGIN rows tall cover the top and the bottom,
            // leaving rows 10 to 709 clear.
            Color fill_col = Color.Black;

            // These constants are local to each debug method, so moving the capture area means
            // editing each method that uses it.
            int LEFT_SIDEBAR_WDITH = 348;
            int RIGHT_SIDEBAR_WDITH = 932;
            int TOP_MARGIN = 10;
            int BOTTOM_MARGIN = 710;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Left Sidebar.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, 0,
                LEFT_SIDEBAR_WDITH, ScreenHeight), UIWidgets.Get_WhiteSquare(), fill_col);

            // Right Sidebar.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(ScreenWidth - LEFT_SIDEBAR_WDITH, 0,
                LEFT_SIDEBAR_WDITH, ScreenHeight), UIWidgets.Get_WhiteSquare(), fill_col);

            // Top Margin.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, 0,
                ScreenWidth, TOP_MARGIN), UIWidgets.Get_WhiteSquare(), fill_col);

            // Bottom Margin.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, ScreenHeight - TOP_MARGIN,
                ScreenWidth, TOP_MARGIN), UIWidgets.Get_WhiteSquare(), fill_col);

            spriteBatch.End();
        }
		/// <summary>
		/// Masks a wider capture area, with no top or bottom bands. The left bar covers x 0 to 338;
		/// the right bar starts at 1280 - 339 - 1 = 940 and is 340 wide, covering x 940 to 1279,
		/// which leaves x 339 to 939 clear.
		/// </summary>
		public static void Debug_DrawFullPicFinderLarge()
		{
			Color fill_col = Color.Black;

			int LEFT_SIDEBAR_WDITH = 339;
			int RIGHT_SIDEBAR_WDITH = 932;
            int TOP_MARGIN = 10;
            int BOTTOM_MARGIN = 710;

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Left Sidebar.
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, 0,
				LEFT_SIDEBAR_WDITH, ScreenHeight), UIWidgets.Get_WhiteSquare(), fill_col);

			// Right Sidebar.
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(ScreenWidth - LEFT_SIDEBAR_WDITH - 1, 0,
                LEFT_SIDEBAR_WDITH + 1, ScreenHeight), UIWidgets.Get_WhiteSquare(), fill_col);

			spriteBatch.End();
		}
		/// <summary>
		/// Outlines the capture area with 1 pixel red lines instead of masking it: vertical lines
		/// at x 348 and 932 from y 10, and horizontal lines at y 10 and 710.
		/// </summary>
		public static void Debug_DrawPicFinder()
        {
            Color line_col = Color.Red;

            // The new locations are still fixed for the most part. So it doesn't need to be a screen_real;
            int LEFT_SIDEBAR_WDITH = 348;
            int RIGHT_SIDEBAR_WDITH = 932;
            int TOP_MARGIN = 10;
            int BOTTOM_MARGIN = 710;
            // The +1 includes both end pixels: 932 - 348 + 1 = 585 pixels long and 710 - 10 + 1 =
            // 701 pixels high.
            int safe_line_length = RIGHT_SIDEBAR_WDITH - LEFT_SIDEBAR_WDITH + 1;
            int safe_line_height = BOTTOM_MARGIN - TOP_MARGIN + 1;
            
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(LEFT_SIDEBAR_WDITH, TOP_MARGIN, 1,
                safe_line_height), UIWidgets.Get_WhiteSquare(), line_col);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(RIGHT_SIDEBAR_WDITH, TOP_MARGIN,
                1, safe_line_height), UIWidgets.Get_WhiteSquare(), line_col);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(LEFT_SIDEBAR_WDITH, TOP_MARGIN,
                safe_line_length, 1), UIWidgets.Get_WhiteSquare(), line_col);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(LEFT_SIDEBAR_WDITH, BOTTOM_MARGIN,
                safe_line_length, 1), UIWidgets.Get_WhiteSquare(), line_col);
            spriteBatch.End();
        }
        
        //------------------------------------------------------------------------
        // Colour Picker - Used by the Foreground Colour Dialogue Window.
        public static void ColourPalette_DrawColourWheel(int x, int y, int width, int height,
            int anglePicked_0_360, bool isHueEdgeStrip, Vector2 saturationValueCirclePos)
        {
            // Draws either the hue strip or the saturation/value square through the palette
            // effect, then its marker. The angle is scaled to the 0 to 1 range, so 90 becomes
            // 0.25, and that value is given to the effect as SquaresHue.
            float hue_0_1 = anglePicked_0_360 / 360.0f;
            
            // Draw Boundary Rectangle.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // A one pixel frame in the toolbar edge colour, drawn in its own batch without the
            // effect.
            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x - 1, y - 1, width + 2, height + 2), UIWidgets.Get(UIWidgetsNames.WhiteSquare),
                ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            spriteBatch.End();

            // Set Colour Palette Stuff. (bad, setting variables per frame.)
            colourPaletteEffect.Parameters["SquaresHue"].SetValue(hue_0_1);
            // Technique 2 is chosen for the hue strip and technique 1 for the saturation/value
            // square.
            if (isHueEdgeStrip)
            {
                colourPaletteEffect.CurrentTechnique = colourPaletteEffect.Techniques[2];
            }
            else
            {
                colourPaletteEffect.CurrentTechnique = colourPaletteEffect.Techniques[1];
            }
            colourPaletteEffect.CurrentTechnique.Passes[0].Apply();

            // Draw Palette.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied,
                null, null, null, colourPaletteEffect);

            // There is no source rectangle, so the whole widgets texture is stretched over the
            // area and its texture coordinates run from 0 to 1 across it for the effect.
            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x, y, width, height),
                Color.White);
            // The marker is drawn after this batch ends, so it appears over the palette and is
            // drawn without the effect.
            spriteBatch.End();

            // Colour Picker Indications.
            // - Hue.
            if (isHueEdgeStrip)
            {
                // One marker per call, matching the technique chosen above: the arrow for the hue
                // strip, the circle for the square.
                ColourPalette_DrawColourWheel_HueArrow(x, y, width, height, hue_0_1);
            }
            // - Saturation & Value.
            else
            {
                ColourPalette_DrawColourWheel_PickerCircle(x, y, width, height,
                    saturationValueCirclePos.X, saturationValueCirclePos.Y);
            }
        }

        /// <summary>
        /// Centres the circle glyph on the picked point. circlePosX and circlePosY are fractions
        /// from 0 to 1 of the area's width and height.
        /// </summary>
        public static void ColourPalette_DrawColourWheel_PickerCircle(int x, int y, int width,
            int height, float circlePosX, float circlePosY)
        {
            // Colour Picker Indications. - Saturation & Value
            Rectangle circleRect = (UIWidgets.Get(UIWidgetsNames.ColorPickerCircle));
            // Copying circleRect keeps the glyph's width and height for the destination, so it is
            // drawn unscaled; only X and Y are replaced below.
            Rectangle drawPosition = circleRect;
            
            // 'Constants'
            width -= 1; // As picking is 0 to 1 inclusively.
            // Example: width 256 becomes 255, so circlePosX 1.0 puts the centre at x + 255, the
            // last column, and 0.5 at x + 127 after truncation. Each position is then shifted left
            // by half the glyph width.
            height -= 1;
            
            // Set draw position.
            drawPosition.X = x + (int)(width * circlePosX) - circleRect.Width / 2;
            drawPosition.Y = y + (int)(height * circlePosY) - circleRect.Height / 2;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(uiWidgetsTex,
                drawPosition, circleRect, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Places the arrow glyph just left of the hue strip, overlapping it by 2 pixels, at a
        /// height set by the hue.
        /// </summary>
        public static void ColourPalette_DrawColourWheel_HueArrow(int x, int y, int width, int height,
            float hue_0_1)
        {
            // Inverted so hue 0 sits at the bottom and larger hues move up. Hue 0.25 with height
            // 256 gives (255 * 0.75) = 191 after truncation, so the arrow's centre sits at y +
            // 191.
            hue_0_1 = 1.0f - hue_0_1;

            // Colour Picker Indications. - Hue
            Rectangle arrowRect = (UIWidgets.Get(UIWidgetsNames.ColorPickerArrow));
            // The copy keeps the arrow's atlas size, so it is drawn unscaled.
            Rectangle drawPosition = arrowRect;
            
            // Set draw position.
            drawPosition.X = x - arrowRect.Width + 2;
            drawPosition.Y = y + (int)((height - 1) * hue_0_1) - arrowRect.Height / 2;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(uiWidgetsTex,
                drawPosition, arrowRect, Color.White);
            spriteBatch.End();
        }
        //------------------------------------------------------------------------
        // Colour Swatches Window.

        public static void ColourSwatches_DrawSwatches(int x, int y, int width,
            int height, int nAcross, int nDown, int borderW, 
            bool hasCurrentSelection, Point currentSelection,
            bool have_active_cursor, Point cursorOutlineSelection)
        {
            // Each cell's size is the area minus the gaps between cells, split evenly; integer
            // division drops any remainder. Width 200, 4 across and borderW 4 give (200 - 12) / 4
            // = 47. nAcross and nDown must be greater than zero.
            int swatch_width = (width - borderW * (nAcross - 1)) / nAcross;
            // Rows are split the same way: height 100, 2 down and borderW 4 give (100 - 4) / 2 =
            // 48.
            int swatch_height = (height - borderW * (nDown - 1)) / nDown;

            // One batch covers the whole grid; the outline and swatch helpers called inside it do
            // not begin batches of their own.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int xPos = 0;
            int yPos = 0;

            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);

            for (int i = 0; i < nAcross; i++)
            {
                for (int j = 0; j < nDown; j++)
                {
                    bool burn_out = false;
                    xPos = x + i * swatch_width + i * borderW;
                    // Rows start borderW below y, while columns start at x itself.
                    yPos = (y + borderW) + j * swatch_height + j * borderW;

                    // Outlines are drawn before the cell's border and fill, which cover their
                    // inner part. What remains is a 1 pixel black ring 3 pixels out, a 1 pixel
                    // coloured ring 2 pixels out, and the 1 pixel border just outside the cell.
                    if (hasCurrentSelection && (currentSelection.X == i) &&
                        (currentSelection.Y == j))  // emphasize 'selection colour' in use.
                    {
                        ColourSwatches_DrawSwatchOutline2(xPos, yPos, swatch_width, swatch_height,
                            ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected)); // blue.
                    }
                    // Checked after the selection, so when the cursor is on the selected cell the
                    // orange outline covers the blue one.
                    if (have_active_cursor && (cursorOutlineSelection.X == i) &&
                        (cursorOutlineSelection.Y == j))
                    {
                        ColourSwatches_DrawSwatchOutline2(xPos, yPos, swatch_width, swatch_height,
                            ColourScheme.GetColour_Color(ColorSchemeNames.LogoOrange)); // orange.
                    }

                    if (!burn_out)
                    {
                        // The border is 1 pixel larger than the cell on each side and is drawn
                        // before the cell, so only that rim stays visible.
                        spriteBatch.Draw(uiWidgetsTex, new Rectangle(xPos - 1, yPos - 1,
                            swatch_width + 2, swatch_height + 2), UIWidgets.Get(UIWidgetsNames.WhiteSquare), border_col);
                    }
                    
                    // The loop runs column by column (i is the outer loop), and i and j go to
                    // EditorState as the swatch's grid position.
                    ColourSwatches_DrawSwatch(swatch_width, swatch_height, xPos, yPos,
                        i, j);
                }
            }

            spriteBatch.End();
        }
        
        /// <summary>
        /// Pattern index 0 means a plain tinted square from the widgets atlas. Any other index
        /// draws that pattern's source rectangle from the block renderer's pattern texture, tinted
        /// with the swatch colour.
        /// </summary>
        private static void ColourSwatches_DrawSwatch(int ww, int hh, int wx, int wy,
            int currect_ix, int current_iy)
        {
            Color col = new Color();
            col = EditorState.GetColourSwatchColour(currect_ix, current_iy);
            int patIndex = EditorState.GetColourSwatchPatternIndex(currect_ix, current_iy);
            Rectangle drawRect = new Rectangle(wx, wy, ww, hh);
            if (patIndex == 0)
            {
                spriteBatch.Draw(uiWidgetsTex, drawRect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
            }
            else
            {
                spriteBatch.Draw(Renderer.blockWorldRenderer.patternTexture1,
                    drawRect, MiscHelpers.GetPatternRectangle(patIndex), col);
            }
        }

        /// <summary>
        /// Draws the outline widget at its own atlas size, 2 pixels up and left of the cell's
        /// corner, so it does not scale with the swatch.
        /// </summary>
        private static void ColourSwatches_DrawSwatchOutline(int wx, int wy, Color outline_colour)
        {
            Rectangle rect = UIWidgets.Get(UIWidgetsNames.ColorSwatchOutline);
            Rectangle drawRect = new Rectangle(wx - 2, wy - 2, rect.Width, rect.Height);
            spriteBatch.Draw(uiWidgetsTex, drawRect, rect, outline_colour);
        }

        /// <summary>
        /// Scales with the cell: a black rectangle 3 pixels larger on each side, then a coloured
        /// one 2 pixels larger on top of it, leaving a 1 pixel black rim.
        /// </summary>
        private static void ColourSwatches_DrawSwatchOutline2(int wx, int wy, int ww, int hh, Color outline_colour)
        {
            Rectangle rect = UIWidgets.Get(UIWidgetsNames.WhiteSquare);
            Rectangle drawRect = new Rectangle(wx - 2, wy - 2, ww+4, hh+4);
            Rectangle drawBlackRect = new Rectangle(wx - 3, wy - 3, ww + 6, hh + 6);
            spriteBatch.Draw(uiWidgetsTex, drawBlackRect, rect, Color.Black);
            spriteBatch.Draw(uiWidgetsTex, drawRect, rect, outline_colour);
        }

        //------------------------------------------------------------------------
        // Colours Swaps Colour Swatches
        public static void DrawColourSwapColours(UIWindow win)
        {
            // Colour Swap Panels.
            int activeSwapBrush = EditorState.activeSwapBrush;

            // Main Window
            int posX = win.winPosition.X;
            // Draws the three swap brush panels in one row, with the active one large. Each
            // panel's centre x depends on which brush is active, so the larger panel has room.
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // Constants.
            int cornerWidgetWidth = 12;
            int header_stripY = 21;
            // Panels are centred on this y, 21 pixels below the client area's top.
            int top_positionY = win.ClientAreaTopLeft.Y + header_stripY;
            int panelOffst = 37;

            // Begin Draw.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            
            // Centres when the active brush is 0: x + 37, x + 99 and x + width - 22. When it is 1:
            // x + 22, x + 83 and x + width - 22. Any other value takes the last branch: x + 22, x
            // + 67 and x + width - 37.
            if (activeSwapBrush == 0)
            {
                // The bool argument sets each panel's size, so only the active brush's panel is 50
                // by 31 and the others are 20 by 19.
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + 25, top_positionY, EditorState.GetSwapBrush(0),
                    activeSwapBrush == 0);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + 50 + panelOffst, top_positionY, EditorState.GetSwapBrush(1),
                    activeSwapBrush == 1);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + width - cornerWidgetWidth - 10, top_positionY, EditorState.GetSwapBrush(2),
                    activeSwapBrush == 2);
            }
            else if (activeSwapBrush == 1)
            {
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + 10, top_positionY, EditorState.GetSwapBrush(0),
                    activeSwapBrush == 0);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + panelOffst + 34, top_positionY, EditorState.GetSwapBrush(1),
                    activeSwapBrush == 1);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + width - cornerWidgetWidth - 10, top_positionY, EditorState.GetSwapBrush(2),
                    activeSwapBrush == 2);
            }
            else
            {
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + 10, top_positionY, EditorState.GetSwapBrush(0),
                    activeSwapBrush == 0);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + cornerWidgetWidth + panelOffst + 18, top_positionY, EditorState.GetSwapBrush(1),
                    activeSwapBrush == 1);
                DrawColourSwapColours_SingleSwapPanelCentredX(posX + width - cornerWidgetWidth - 25, top_positionY, EditorState.GetSwapBrush(2),
                    activeSwapBrush == 2);
            }
            
            // End Draw.
            spriteBatch.End();
        }

        /// <summary>
        /// Draws a colour rectangle with its top-left at (x, y) and a 1 pixel toolbar edge border
        /// around it; needs an open batch.
        /// </summary>
        public static void DrawColourSwapColours_SingleSwapPanel(int x, int y, int width,
            int height, Color col)
        {
            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);

            // Border
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x - 1, y - 1,
                width + 2, height + 2), UIWidgets.Get(UIWidgetsNames.WhiteSquare), border_col);
            // Colour.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y,
                width, height), UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
        }

        public static void DrawColourSwapColours_SingleSwapPanelCentredX(int x, int y, int width,
            int height, Color col)
        {
            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);
            // Converts the centre to a top-left corner: width 50 and height 31 at (100, 60) give
            // (75, 45), because 31 / 2 truncates to 15.
            x = x - width / 2;
            y = y - height / 2;

            // Border
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x - 1, y - 1,
                width + 2, height + 2), UIWidgets.Get(UIWidgetsNames.WhiteSquare), border_col);
            // Colour.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y,
                width, height), UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
        }

        /// <summary>
        /// Same as the overload above, except the size comes from isBig: 50 by 31 when true, 20 by
        /// 19 otherwise.
        /// </summary>
        public static void DrawColourSwapColours_SingleSwapPanelCentredX(int x, int y, Color col,
            bool isBig)
        {
            int width = 0; int height = 0;
            if (isBig)
            {
                width = 50; height = 31;
            }
            else
            {
                width = 20; height = 19;
            }
            x = x - width / 2;
            y = y - height / 2;

            // Border
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x - 1, y - 1,
                width + 2, height + 2), 
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), 
                ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            
            // Colour.
            
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y,
                width, height), UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
        }
        /// <summary>
        /// Draws a swap brush panel from the brush's decoded colour and pattern, centred on (x, y).
        /// </summary>
        public static void DrawColourSwapColours_SingleSwapPanelCentredX(int x, int y,
             BrushSetting swb, bool isBig)
        {
            // If preview target, draw that instead.
            int width = 0; int height = 0;
            if (isBig)
            {
                width = 50; height = 31;
                // The preview is checked only for the large panel, so small panels always show the
                // brush passed in.
                if (UIWindows.IsSwapBrushPreviewInUse())
                {
                    // Only the local parameter is reassigned, so the caller's own variable still
                    // refers to the brush it passed.
                    swb = EditorState.previewSwapBrush;
                }
            }
            else
            {
                width = 20; height = 19;
            }
            x = x - width / 2;
            y = y - height / 2;

            // Decoding happens after any preview swap, so the large panel shows the preview's
            // colour and pattern.
            Color col = swb.GetDecodeColour();
            // As with the colour swatches, index 0 means a flat colour and any other value selects
            // a pattern rectangle.
            int patIndex = swb.GetDecodePatternIndex();

            // Border
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x - 1, y - 1,
                width + 2, height + 2),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare),
                ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));

            // Colour + Pattern.
            if (patIndex == 0)
            {
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y,
                    width, height), UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
            }
            else
            {
                spriteBatch.Draw(Renderer.blockWorldRenderer.patternTexture1,
                    new Rectangle(x, y, width, height),
                    MiscHelpers.GetPatternRectangle(patIndex), col);
            }
        }
        //------------------------------------------------------------------------
        // Brushes Window. - Brushes Ui.
        public static void DrawBrushes(UIWindow win)
        {
            // Main Window
            int posX = win.winPosition.X;
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            // win must be a UIBrushesWindow; for any other type the as cast passes null.
            DrawBrushes(win as UIBrushesWindow, posX, posY, width, height);
        }
        /// <summary>
        /// Draws the 4 by 2 brush grid of 33 pixel cells with 3 pixel gaps, starting 24 pixels
        /// below the client area's top. The active brush's cell gets a LightBlue background, the
        /// cancelable candidate a LightOrange one when allowed, and each glyph is centred in its
        /// cell.
        /// </summary>
        public static void DrawBrushes(UIBrushesWindow win, int x, int y, int width,
            int height)
        {
            int xCount = 4;
            int yCount = 2;

            // swatch_height equals swatch_width_height, so the cells are square.
            int swatch_width_height = 33;
            int swatch_height = swatch_width_height;
            int border_size = 3;
            int middle_bounding_margin = 24;

            int startX = win.ClientAreaTopLeft.X;
            int startY = win.ClientAreaTopLeft.Y + middle_bounding_margin;

            // Begin Draw.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int xPos = 0;
            int yPos = 0;
            Color text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            Color border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);

            Rectangle rect = new Rectangle();
            
            int xsize = 0;
            int ysize = 0;

            int drift = 0;
            int curr_brush_index = EditorState.GetActiveBrushIndex();
            // Index of the brush currently being considered, compared with each cell's drift to
            // place the orange background.
            int selectedCancelableBrushActive = win.iSelectedCancelableBrushActive;
            // The orange candidate background shows only while this is true; the blue active
            // background shows regardless.
            bool isBrushActive_andWindowFocused = win.hasFocus && win.isOnBrushSelectionPart;
            for (int i = 0; i < xCount; i++)
            {
                for (int j = 0; j < yCount; j++)
                {
                    // For fancy current brush and hover (dlefautl) outlines.
                    drift = i + j * 4;
                    // drift is the row-major brush index: 0 to 3 on the top row and 4 to 7 below.
                    // The same index goes to GetBrushHack.
                    if (drift == curr_brush_index)
                    {
                        border_col = ColourScheme.GetColour_Color(ColorSchemeNames.LightBlue);
                    }
                    else
                    {
                        border_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);
                    }
                    // The active and candidate cells draw the glyph in the dark edge colour so it
                    // reads on their light background.
                    if ((drift == curr_brush_index) ||
                        (drift == selectedCancelableBrushActive)) // temp active placement - for selecting cancelable brush.
                    {
                        text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge);
                    }
                    else
                    {
                        text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
                    }

                    // The glyph's atlas rectangle gives both its source and its draw size, so
                    // glyphs are drawn unscaled.
                    rect = UIWidgets.GetBrushHack((j * 4) + i);
                    xsize = rect.Width; ysize = rect.Height;
                
                    // Example for i 1 and j 1: xPos = startX + 36 and yPos = startY + 33 + 3 + 3 =
                    // startY + 39. Every row also starts 3 pixels down.
                    xPos = startX + i * swatch_width_height + i * border_size;
                    yPos = startY + j * (swatch_height) + j * border_size + border_size;
                    // Centres the glyph using its width on both axes: a 21 pixel glyph gives (33 -
                    // 21) / 2 - 1 = 5. The -1 matches the backgrounds, which start 1 pixel up and
                    // left.
                    int brushOffsetCorrectionXY = (int)((swatch_width_height - xsize) / 2.0f) - 1;

                    // Always draw window selected.
                    if (drift == curr_brush_index)
                    {
                        // The background is 33 by 33, starting 1 pixel up and left of the cell;
                        // with the 36 pixel pitch, neighbouring backgrounds keep a 3 pixel gap.
                        spriteBatch.Draw(uiWidgetsTex,
                            new Rectangle(xPos - 1, yPos - 1,
                            swatch_width_height, swatch_height),
                            UIWidgets.Get(UIWidgetsNames.WhiteSquare), border_col);
                    }
                    // Drawn after the blue background, so when the candidate is also the active
                    // brush the orange covers the blue.
                    if (drift == selectedCancelableBrushActive)
                    {
                        if (isBrushActive_andWindowFocused == true)
                        {
                            Color col = ColourScheme.GetColour_Color(ColorSchemeNames.LightOrange);
                            spriteBatch.Draw(uiWidgetsTex,
                            new Rectangle(xPos - 1, yPos - 1,
                            swatch_width_height, swatch_height),
                            UIWidgets.Get(UIWidgetsNames.WhiteSquare), col);
                        }
                    }

                    // Glyph Icon in middle of map.
                    spriteBatch.Draw(uiWidgetsTex, new Rectangle(xPos + brushOffsetCorrectionXY, yPos + brushOffsetCorrectionXY, xsize, ysize),
                        rect, text_col);
                }
            }

            // End Draw.
            spriteBatch.End();
        }
        /// <summary>
        /// Draws the Brushes window's Snap row inside DrawWindow_MainBody's batch: an optional 22
        /// row band from y + 34, a separator at y + 56, and the word Snap.
        /// </summary>
        private static void DrawWindow_BrushesSnapText(int x, int y, int width,
            int height, UIWindow win)
        {
            // The id check runs first, and the type check that follows also returns for a Brushes
            // window that is not a UIBrushesWindow.
            if (win.nameId != UIWindowsNames.Brushes) { return; }

            // Process this - might be polymorphically issues rather than hack.
            UIBrushesWindow win_as_brush = win as UIBrushesWindow;
            if (win_as_brush == null) { return; }


            // Get environment.
            bool isBrushesInSnapping = EditorState.isBrushSnappingOn;
            // True when the window has focus but the cursor is off the brush grid, which makes the
            // Snap row the focused part.
            bool isCursorOverBrush = (win_as_brush.isOnBrushSelectionPart == false) &&
                (win_as_brush.hasFocus == true); // Don't want when both window focus and mouse not on toolbar part.
            Color text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);

            int driftY_text = -2;
            int topBorder_startY = 34; // Equal to conerWidgetWidth + bit for y gap to line.
            int topBorder_height = 22; // 23, but 22 for overlap reasons.

            // Check
            if ((isCursorOverBrush) || (isBrushesInSnapping))
            {
                Color fillCol;
                // Focus on the row wins: orange whenever isCursorOverBrush is true, blue only when
                // snapping is on and the row is not focused. With neither, no band is drawn and
                // the text stays light.
                if (isCursorOverBrush)
                {
                    fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LightOrange);
                }
                else // (isBrushesInSnapping)
                {
                    fillCol = ColourScheme.GetColour_Color(ColorSchemeNames.LightBlue);
                }
                // Dark text whenever a band is drawn, so it reads on the light orange or blue
                // fill.
                text_col = ColourScheme.GetColour_Color(ColorSchemeNames.UITextDark);
                DrawWindow_HighLights_MiddleBit(x, y, width, height, topBorder_startY, topBorder_height, fillCol);
            }
        
            // The separator is drawn whether or not the band is, at y + 56, closing the Snap row.
            DrawWindow_HighLights_HorizontalSeparators(x, y, width,
                height, topBorder_startY + topBorder_height, ColourScheme.GetColour_Color(ColorSchemeNames.UIToolbarEdge));
            
            // The text's top is at y + 32, two rows above the band's top.
            spriteBatch.DrawString(uiFontSmall, "Snap", new Vector2(win.ClientAreaTopLeft.X, y + topBorder_startY + driftY_text), text_col);
        }

        //-------------------------------------------------------------------------------
        // Prompt Window.
        public static void DrawWindow_ConfirmText(UIWindow win, string line1, string line2,
            bool drawYesNo, bool drawCloseConfirm)
        {
            // Main Window
            int posX = win.winPosition.X;
            // Draws a prompt's two text lines at y + 35 and y + 59 and, if asked, button hints,
            // all in its own batch. It draws no window body.
            int posY = win.winPosition.Y;
            int width = win.winPosition.Width;
            int height = win.winPosition.Height;

            Color text_color = ColourScheme.GetColour_Color(ColorSchemeNames.UITextLight);
            int textOffsetX = 1;
            int firstLineOffsetY = 34;
            // Hint text sits four line drops down less 10: posY + 34 + 1 + 96 - 10 = posY + 121.
            int oneLineDrop = 24;

            // The A and B glyph rectangles serve as source rectangles; the glyphs are drawn
            // unscaled at posY + 120.
            Rectangle yesRect = UIWidgets.Get(UIWidgetsNames.Button_A);
            Rectangle noRect = UIWidgets.Get(UIWidgetsNames.Button_B);
            // addition moves the hint text to the client area's left + 100, and the icons to posX
            // + 150 and posX + 210.
            int addition = 100;
            Vector2 yesPos = new Vector2(posX + addition + 50, posY + 120);
            Vector2 noPos = new Vector2(posX + addition + 110, posY + 120);

            // Begin Drawing.
            spriteBatch.Begin();

            // Draw text.
            spriteBatch.DrawString(uiFontSmall, line1, new Vector2(win.ClientAreaTopLeft.X, posY + firstLineOffsetY + textOffsetX), text_color);
            spriteBatch.DrawString(uiFontSmall, line2, new Vector2(win.ClientAreaTopLeft.X, posY + firstLineOffsetY + textOffsetX + oneLineDrop), text_color);

            // Draw buttons
            if (drawYesNo)
            {
                // Text
                spriteBatch.DrawString(uiFontSmall, "Yes     No", new Vector2(win.ClientAreaTopLeft.X 
                     + addition, posY + firstLineOffsetY + textOffsetX + oneLineDrop*4-10), text_color);

                // draw buttons.
                spriteBatch.Draw(uiWidgetsTex, yesPos, yesRect, Color.White);
                spriteBatch.Draw(uiWidgetsTex, noPos, noRect, Color.White);
            }
            // Independent of drawYesNo: if both flags are set, 'Close' is drawn over 'Yes     No',
            // and a second B icon is drawn at posX + 166.
            if (drawCloseConfirm)
            {
                // Text
                spriteBatch.DrawString(uiFontSmall, "Close", new Vector2(win.ClientAreaTopLeft.X 
                    +addition, posY + firstLineOffsetY + textOffsetX + oneLineDrop*4-10), text_color);
                noPos = new Vector2(posX + addition + 66, posY + 120);
                spriteBatch.Draw(uiWidgetsTex, noPos, noRect, Color.White);
            }

            // End Drawing.
            spriteBatch.End();
        }

        //------------------------------------------------------------------------
        // Start - Demo Window.
        public static void Draw_DemoWindow(float text_flash_brightness)
        {
            // Init textual info.
            string instructions = "Press start to exit";
            // The values 128 and 647 match the left and bottom lines of Debug_DrawSafe at 20
            // percent, so the text's line ends on that frame's bottom line.
            int offsetX = 128;
            // text_flash_brightness is used for all four colour components, so under AlphaBlend
            // the text fades from invisible at 0 to full white at 1.
            int offsetY = 647 - uiFontSmall.LineSpacing;
            
            // Begin Draw.
            spriteBatch.Begin();

            // Draw text.
            spriteBatch.DrawString(uiFontSmall, instructions, new Vector2(offsetX, offsetY),
                new Color(text_flash_brightness,
                    text_flash_brightness, text_flash_brightness, text_flash_brightness));
            
            // End Draw.
            spriteBatch.End();

        }
        //------------------------------------------------------------------------
        // Gameplay Version.

        public static void DrawCursor_Graticule()
        {
            Color col = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected);
            // The colour picker circle glyph is reused as a screen-centre marker. A 16 by 16
            // glyph, for example, is drawn at (632, 352).
            Rectangle rect = UIWidgets.Get(UIWidgetsNames.ColorPickerCircle);
            // Centred on the screen: half the glyph's width and height back from the centre.
            Vector2 pos = new Vector2(ScreenWidth / 2 - rect.Width / 2, ScreenHeight / 2 - rect.Height / 2);

            // Uses its own default batch, so it must be called outside any open batch.
            spriteBatch.Begin();
            spriteBatch.Draw(uiWidgetsTex, pos, rect, col);
            spriteBatch.End();
        }
        
        /// <summary>
        /// Refreshes the reusable text containers from EditorState and SceneCamera, then draws them
        /// in one batch. Score and health sit at x 128 from y 72, the timer at (941, 72), and the
        /// speed near the bottom right only in fly or drive camera modes.
        /// </summary>
        public static void Draw_GameHUD_Text()
        {
            // Init ttextual info.
            float chr_height = GameFont.LineSpacing;
            // 128 and 72 equal the left and top lines of the 20 percent frame drawn by
            // Debug_DrawSafe.
            float rightMargin = 128.0f;
            float bottomMitMargin = 72.0f;
            
            int score = EditorState.Game_GetScoreForDisplayOnly();
            gfScoreStr.SetNumberRightAligned(score);
            
            gfTimerStr.SetTimer(EditorState.Game_GetTimerForDisplayNotForTiming());

            gfHealthStr.SetTwoDigitNumber(EditorState.Game_GetHealth());

            bool has_speed_info = EditorState.IsCameraIn_FlyOrDriveControllerMode();
            // Speed is refreshed only in these modes; otherwise gfSpeedStr keeps its last value
            // and is not drawn.
            if (has_speed_info)
            {
                gfSpeedStr.SetNumberRightAligned(SceneCamera.Sim_GetSpeedDeciBlocksPerMinute());
            }

            // Begin Drawing.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Draw text
            spriteBatch.DrawString(GameFont, gfScoreStr.strbuild, new Vector2(rightMargin, bottomMitMargin),
                Color.White);
            // Health is drawn one GameFont line below the score.
            spriteBatch.DrawString(GameFont, gfHealthStr.strbuild, new Vector2(rightMargin, 
                bottomMitMargin + chr_height), Color.White);
            // The timer's x of 941 is a fixed screen position, not derived from ScreenWidth.
            spriteBatch.DrawString(GameFont, gfTimerStr.strbuild, new Vector2(941, bottomMitMargin),
                Color.White);
            if (has_speed_info)
            {
                // The text's top is one line above 648, so the line ends at 648, one row below the
                // 20 percent frame's bottom line at 647.
                spriteBatch.DrawString(GameFont, gfSpeedStr.strbuild, new Vector2(1041,
                648.0f - (chr_height)), Color.White);
            }

            // End Drawing.
            spriteBatch.End();
        }


    }
}
