using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class MultiplierPowerUp:PowerUp
    {
        public MultiplierPowerUp(int ai, int @as):base(ai, @as, "Multiplier")
        {
        }

        /// <summary>
        /// On a hit it raises the multiplier once, then removes itself so later frames cannot
        /// repeat it.
        /// </summary>
        public override bool CheckCollision(GameScreen ai, Rectangle @as)
        {
            if (base.CheckCollision(ai, @as))
            {
                ai.IncreaseMultiplier();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
