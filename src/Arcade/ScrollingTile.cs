/*
 * A background tile in one column that slides down 1.6 pixels per tick and wraps every 32 pixels,
 * so one offset can be drawn once per row to fill the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    class ScrollingTile : SceneObject
    {
        public const int Size = 32;

        public const float Speed = 1.6f;

        public ScrollingTile(int column, Texture2D tileTexture)
        {
            position = new Vector2(column * Size, 0f);
            texture = tileTexture;
        }

        public void Scroll()
        {
            position.Y += Speed;
            // Subtracting instead of zeroing keeps the remainder; e.g. 31.2 + 1.6 = 32.8 wraps to
            // 0.8.
            if (position.Y >= Size)
            {
                position.Y -= Size;
            }
        }

        public void Draw(SpriteBatch batch, int row)
        {
            // Aligns the texture's bottom-right with its 32-pixel cell. Row 0 sits 384 pixels
            // down, and each higher row is 32 pixels higher.
            SpriteExtensions.DrawTexture(batch, texture, GameScreen.RenderPos + position + new Vector2(-texture.Width + Size, -texture.Height + Size + (384 - row * Size)), SpriteEffects.None, null, null, 1f, 0f);
        }
    }
}
