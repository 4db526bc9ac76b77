using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class CookiePowerUp:PowerUp
    {
        public CookiePowerUp(int ai, int @as):base(ai, @as, "Cookies")
        {
        }

        /// <summary>
        /// Adds a flat 500 points on a hit, then removes itself so the award happens only once.
        /// </summary>
        public override bool CheckCollision(GameScreen ai, Rectangle @as)
        {
            if (base.CheckCollision(ai, @as))
            {
                ai.AddScore(500);
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
