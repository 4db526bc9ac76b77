/*
 * Pickup that, on a collision the base reports, calls IncreaseMultiplier on the screen, marks
 * itself removed and returns true.
 */
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class MultiplierPowerUp:PowerUp
    {
        public MultiplierPowerUp(int x, int y):base(x, y, "Multiplier")
        {
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                screen.IncreaseMultiplier();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
