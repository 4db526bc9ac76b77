/*
 * Base for drawable objects: a pixel position, a texture and an origin at the texture's centre.
 * World position is position plus origin, the sprite's centre. Every draw is offset by
 * GameScreen.RenderPos.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    abstract class SceneObject
    {
        protected Vector2 position;

        protected Texture2D texture;

        private Vector2 origin;

        public Vector2 GetOrigin()
        {
            return origin;
        }

        protected void SetOrigin(Vector2 value)
        {
            origin = value;
        }

        public Vector2 GetWorldPosition()
        {
            return position + GetOrigin();
        }

        public SceneObject()
        {
        }

        public SceneObject(int x, int y)
        {
            // Grid coordinates are 32-pixel tiles; e.g. (3, 2) becomes (96, 64).
            position = Vector2.Round(new Vector2(x * 32, y * 32));
        }

        protected virtual void ComputeOrigin()
        {
            // Rounds half the texture size; e.g. a 48x48 texture gives (24, 24).
            SetOrigin(Vector2.Round(new Vector2(texture.Width, texture.Height) / 2f));
        }

        protected void LoadTexture(string name)
        {
            // The texture must be assigned before ComputeOrigin, which reads its size.
            texture = ContentLoader.Load<Texture2D>("Textures/" + name, false);
            ComputeOrigin();
        }

        public virtual void Draw(SpriteBatch batch)
        {
            SpriteExtensions.DrawTexture(batch, texture, GameScreen.RenderPos + position, SpriteEffects.None, null, null, 1f, 0f);
        }

        public virtual void DrawAt(SpriteBatch batch, Vector2 offset)
        {
            // The extra offset draws the object somewhere else without changing its position.
            SpriteExtensions.DrawTexture(batch, texture, GameScreen.RenderPos + offset + position, SpriteEffects.None, null, null, 1f, 0f);
        }
    }
}
