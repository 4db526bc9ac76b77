/*
 * Pickup that, on a collision the base reports, calls AddGirl on the screen, marks itself removed
 * and returns true.
 */
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class StarPowerUp:PowerUp
    {
        public StarPowerUp(int x, int y):base(x, y, "Star")
        {
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                screen.AddGirl();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
