/*
 * Draws a framed box around a center point from a corner texture, a stretched edge texture, a
 * stretched fill texture and four heart textures, then a title and a separator line under it. The
 * rectangle constructor derives center, width and height from a frame. The title-only constructor
 * loads textures but sets no geometry, so a subclass must set center, width and height before
 * Draw. Update does nothing here and is left for subclasses to override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    public class Dialog
    {
        /// <summary>
        /// Inset used to place the title and the separator, separate from the corner texture's own
        /// size.
        /// </summary>
        protected const int cornerSize = 30;
        private string title;
        private Texture2D fill, corner, edge, heart;
        protected Vector2 center;
        protected int width, height;
        /// <summary>
        /// Chains to the title constructor first so corner is loaded before its size shifts the
        /// frame. Example: a 30x30 corner and a frame at (100,100) sized 200x100 give X 85, Y 70
        /// and center (185,120).
        /// </summary>
        public Dialog(Rectangle frame, string title):this(title)
        {
            frame.X -= corner.Width / 2;
            frame.Y -= corner.Height;
            center = new Vector2(frame.X+frame.Width/2, frame.Y+frame.Height/2);
            width = frame.Width;
            height = frame.Height;
        }

        /// <summary>
        /// Loads the four textures only; center, width and height keep their defaults.
        /// </summary>
        public Dialog(string title)
        {
            this.title = title;
            string folder = "Textures/Menu/Message/";
            fill = ContentLoader.Load<Texture2D>(folder + "Fill", true);
            corner = ContentLoader.Load<Texture2D>(folder + "Corner", true);
            edge = ContentLoader.Load<Texture2D>(folder + "Edge", true);
            heart = ContentLoader.Load<Texture2D>(folder + "Heart", true);
        }

        public void SetTitle(string title)
        {
            this.title = title;
        }

        public virtual void Update()
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // One corner texture is reused at all four corners, rotated 0, 90, 180 and 270
            // degrees.
            SpriteExtensions.DrawTexture(spriteBatch, corner, center - new Vector2(width, height) / 2);
            SpriteExtensions.DrawTexture(spriteBatch, corner, center - new Vector2(-width, height) / 2, SpriteEffects.None, new SpriteTransform((Angle)90));
            SpriteExtensions.DrawTexture(spriteBatch, corner, center - new Vector2(-width, -height) / 2, SpriteEffects.None, new SpriteTransform((Angle)180));
            SpriteExtensions.DrawTexture(spriteBatch, corner, center - new Vector2(width, -height) / 2, SpriteEffects.None, new SpriteTransform((Angle)270));
            // Each side stretches the edge texture along its length (width or height minus two
            // corners) and rotates it by 0, 90, 180 or 270 degrees.
            spriteBatch.Draw(edge, center - new Vector2(width / 2 - corner.Width, height / 2), null, Color.White, 0, Vector2.Zero, new Vector2(width - corner.Width * 2, 1), SpriteEffects.None, 0);
            spriteBatch.Draw(edge, center - new Vector2(-width / 2, height / 2 - corner.Height), null, Color.White, MathHelper.ToRadians(90), Vector2.Zero, new Vector2(height - corner.Height * 2, 1), SpriteEffects.None, 0);
            spriteBatch.Draw(edge, center - new Vector2(-width / 2 + corner.Width, -height / 2), null,Color.White, MathHelper.ToRadians(180), Vector2.Zero, new Vector2(width - corner.Width * 2, 1), SpriteEffects.None, 0);
            spriteBatch.Draw(edge, center - new Vector2(width / 2, -height / 2 + corner.Height), null,Color.White, MathHelper.ToRadians(270), Vector2.Zero, new Vector2(height - corner.Height * 2, 1), SpriteEffects.None, 0);
            // The fill is stretched over the interior between the corners.
            spriteBatch.Draw(fill, center - new Vector2(width / 2 - corner.Width, height / 2 - corner.Height), null,Color.White, 0, Vector2.Zero, new Vector2(width - corner.Width * 2, height - corner.Height * 2), SpriteEffects.None, 0);
            // Hearts sit half a corner inside each box corner, nudged by 4 pixels and by their own
            // size to stay within the frame.
            SpriteExtensions.DrawTexture(spriteBatch, heart, center - new Vector2(width - corner.Width, height- corner.Height) / 2 - new Vector2(4, 0));
            SpriteExtensions.DrawTexture(spriteBatch, heart, center - new Vector2(-width + corner.Width, height - corner.Height) / 2 - new Vector2(heart.Width - 4, 0));
            SpriteExtensions.DrawTexture(spriteBatch, heart, center - new Vector2(-width + corner.Width, -height + corner.Height) / 2 - new Vector2(heart.Width - 4, heart.Height));
            SpriteExtensions.DrawTexture(spriteBatch, heart, center - new Vector2(width - corner.Width, -height+ corner.Height) / 2 - new Vector2(4, heart.Height));
            // The separator lies one MenuBig font height below the top inset and spans the width
            // minus cornerSize on each side.
            Vector2 separator = new Vector2(width / 2 - cornerSize, 2 + height / 2 - cornerSize - TextRenderer.GetFontHeight(TextStyle.TextRole.MenuBig));
            // Drawn 4 pixels thick across the dialog from left to right.
            ShapeDrawing.DrawLine(spriteBatch, center - new Vector2(separator.X, separator.Y), center - new Vector2(-separator.X, separator.Y), Palette.Line, 4);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.MenuBig, title, center - new Vector2(0, 5 + height / 2-cornerSize), TextAlignment.TopCenter);
        }
    }
}
