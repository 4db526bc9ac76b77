/*
 * Pickup that, on a collision the base reports, only marks itself removed and returns true; it
 * changes no game state here.
 */
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class FlaskPowerUp:PowerUp
    {
        public FlaskPowerUp(int x, int y):base(x, y, "Flask")
        {
            
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
