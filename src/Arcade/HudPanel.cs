/*
 * Draws the in-game side panel and a simple progress bar. HudPanel loads one background texture,
 * then each frame paints it followed by four label and value pairs taken from a PlayerState.
 * HealthBar fills a bordered rectangle in proportion to a percentage. LoadTextures must run before
 * DrawHud, because DrawHud draws the stored background.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Arcade
{
    /*
     * HealthBar
     * 
     * Class to make a minimal progress bar using a rectangle and colors
     * 
     */
    class HealthBar
    {
        public Color FillColor { get; set; }
        public Color BorderColor { get; set; }
        public bool ShowEdge { get; set; }

        /// <summary>
        /// Defaults are a pink fill, a white border and the edge marker on; callers can change any
        /// of these properties before calling Draw.
        /// </summary>
        public HealthBar()
        {
            FillColor = Palette.Pink;
            BorderColor = Palette.White;
            ShowEdge = true;
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle rect, Percentage value)
        {
            // The fill sits one pixel inside the border on every side, so its full width is
            // rect.Width - 2. The percentage becomes an int before scaling and the product is
            // truncated: 33 on a 100-wide rect gives 33 / 100 * 98 = 32.34, drawn as 32 pixels.
            Rectangle inner = new Rectangle(rect.X + 1, rect.Y + 1, (int)((int)value / 100f * (rect.Width - 2)), rect.Height - 2);

            // The fill is drawn first so the outline stays on top of it.
            spriteBatch.FillRectangle(inner, FillColor);
            spriteBatch.DrawRectangleOutline(rect, BorderColor, 1);

            // The marker is a vertical white line at the fill's right end, spanning the inner
            // height; at value 0 the fill has no width, so it lands on the left inner edge.
            if (ShowEdge)
                spriteBatch.DrawLine(inner.Right, rect.Y + 1, inner.Right, rect.Bottom - 1, Color.White, 1);
        }
    }

    /*
     * HudPanel
     * 
     * Renders info about the current game
     * 
     */
    class HudPanel
    {
        Texture2D background;

        public void LoadTextures()
        {
            background = ContentLoader.Load<Texture2D>("Textures/HUD", false);
        }

        /// <summary>
        /// All text is centred on x = 579, and each label sits 24 pixels above its value.
        /// </summary>
        public void DrawHud(SpriteBatch spriteBatch, PlayerState data)
        {
            spriteBatch.DrawTexture(background);
            
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "LEVEL", new Vector2(579, 101), TextAlignment.TopCenter);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, data.level, new Vector2(579, 125), TextAlignment.TopCenter);

            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "SCORE", new Vector2(579, 191), TextAlignment.TopCenter);
            // The score is zero-padded to six digits, so 42 shows as 000042.
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, data.score.ToString("000000"), new Vector2(579, 215), TextAlignment.TopCenter);

            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "MULTIPLY", new Vector2(579, 272), TextAlignment.TopCenter);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, "X " + data.multiplier.ToString(), new Vector2(579, 296), TextAlignment.TopCenter);
            
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "LIVES", new Vector2(579, 363), TextAlignment.TopCenter);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, data.life, new Vector2(579, 387), TextAlignment.TopCenter);
        }
    }
}
