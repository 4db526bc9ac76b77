/*
 * Adds SpriteBatch.DrawTexture shortcuts that fill in defaults; SpriteTransform bundles a rotation
 * and an origin offset, which can only be set through its constructors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Arcade
{
    public struct SpriteTransform
    {
        Angle spin;
        Vector2 offset;

        public Angle Spin                           { get => spin; private set => spin = value; }
        public Vector2 Offset                       { get => offset; private set => offset = value; }
        public SpriteTransform(Angle spin, Vector2 offset) : this()
        {
            Spin = spin;
            Offset = offset;
        }

        public SpriteTransform(Angle spin) : this(spin, Vector2.Zero)
        {

        }
    }

    internal static class SpriteExtensions
    {
        /// <summary>
        /// Without a transform, the sprite is unrotated with its origin at the top-left. Offset is
        /// the origin, so it is both the rotation pivot and the texture point placed at position.
        /// </summary>
        public static void DrawTexture(this SpriteBatch spriteBatch, Texture2D texture, Vector2? position = null, SpriteEffects effects = SpriteEffects.None, SpriteTransform? transform = null, Color? color = null, float scale = 1f, float depth = 0)
        {
            spriteBatch.Draw(texture, position ?? Vector2.Zero, null, color ?? Color.White, transform?.Spin.ToRadians() ?? 0, transform?.Offset ?? Vector2.Zero, scale, effects, depth);
        }

        public static void DrawTexture(this SpriteBatch spriteBatch, Texture2D texture, Rectangle frameRectangle, Vector2? position = null, Color? color = null)
        {
            // The frame is placed where it sits in the full texture: a frame at (32, 0) with
            // position (100, 50) draws at (132, 50).
            spriteBatch.Draw(texture, (position ?? Vector2.Zero) + frameRectangle.Location.ToVector2(), frameRectangle, color ?? Color.White);
        }
    }
}
