/*
 * Pickup worth 500 points. When the base reports a collision it adds the score, marks itself
 * removed and returns true; otherwise it returns false.
 */
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class CookiePowerUp:PowerUp
    {
        public CookiePowerUp(int x, int y):base(x, y, "Cookies")
        {
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                screen.AddScore(500);
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
