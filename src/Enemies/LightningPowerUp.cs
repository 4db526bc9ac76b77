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
        /// On a hit it kills every enemy on the screen before removing itself.
        /// </summary>
        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                screen.KillAllEnemies();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
