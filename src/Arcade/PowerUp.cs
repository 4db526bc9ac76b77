/*
 * Base for falling pickups that draw an animated background with an icon on top. Each Update moves
 * the pickup down 1.6 pixels, advances the animation and marks it removed once it passes
 * LevelTileMap.Size. Subclasses add effects by overriding CheckCollision.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    abstract class PowerUp:Actor
    {
        private SpriteSheet background;
        private Texture2D icon;

        /// <summary>
        /// The base is built at (0,0) and the position is set right after; the hitbox is sized from
        /// the first animation frame.
        /// </summary>
        public PowerUp(int x, int y, string iconName):base(0,0)
        {
            position = new Vector2(x, y);

            background = new SpriteSheet("Textures/PowerUps/Background", 4, 4, 0.75f); 
            texture = background.GetCurrentTexture();
            ComputeOrigin();
            hitbox = new Rectangle(0, 0, texture.Width, texture.Height);
            icon = ContentLoader.Load<Texture2D>("Textures/PowerUps/" + iconName);
        }

        public override void Update(GameScreen screen)
        {
            position.Y += 1.6f;
            background.Advance();
            // The texture is refreshed every frame, so base.Draw shows the current animation
            // frame.
            texture = background.GetCurrentTexture();

            if (position.Y > LevelTileMap.Size)
                SetRemoved(true);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
            // The icon is drawn over the background, offset by GameScreen.RenderPos.
            SpriteExtensions.DrawTexture(batch, icon, position+GameScreen.RenderPos);
            
        }
    }
}
