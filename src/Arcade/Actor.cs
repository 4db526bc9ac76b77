/*
 * Gives scene objects a hitbox placed relative to their top-left position, plus a removal flag
 * that subclasses set and callers read through IsRemoved. Default collision is a plain rectangle
 * intersection, and Update does nothing until a subclass overrides it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    abstract class Actor : SceneObject
    {
        public const int Size = 48;

        protected Rectangle hitbox;

        private bool removed;

        public Rectangle GetBounds()
        {
            // The hitbox is kept in texture-local coordinates, so its offset is added to the
            // position after ToPoint truncates it; e.g. position (100.7, 40) with a hitbox at (8,
            // 8) gives bounds starting at (108, 48).
            return new Rectangle(position.ToPoint() + hitbox.Location, hitbox.Size);
        }

        public bool IsRemoved()
        {
            return removed;
        }

        protected void SetRemoved(bool value)
        {
            removed = value;
        }

        public Actor(int x, int y) : base(x, y)
        {
        }

        protected override void ComputeOrigin()
        {
            base.ComputeOrigin();
            // Centres a 32x32 hitbox inside the texture; a 48x48 texture gives offset (8, 8). The
            // texture must already be set, because this reads its size.
            hitbox = new Rectangle((texture.Width - 32) / 2, (texture.Height - 32) / 2, 32, 32);
        }

        public virtual void Update(GameScreen screen)
        {
        }

        public virtual bool CheckCollision(GameScreen screen, Rectangle other)
        {
            return GetBounds().Intersects(other);
        }
    }
}
