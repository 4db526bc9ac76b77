using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class LightningPowerUp:PowerUp
    {
        public LightningPowerUp(int x, int y):base(x, y, "Lightning")
        {
            
        }

        /// <summary>
        /// On a hit it calls UpdateAll on the screen before removing itself.
        /// </summary>
        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                screen.UpdateAll();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
