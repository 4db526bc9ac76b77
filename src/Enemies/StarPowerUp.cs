using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class StarPowerUp:PowerUp
    {
        public StarPowerUp(int ai, int @as):base(ai, @as, "Star")
        {
        }

        /// <summary>
        /// On a hit it calls AddGirl, then removes itself so it only adds once.
        /// </summary>
        public override bool CheckCollision(GameScreen ai, Rectangle @as)
        {
            if (base.CheckCollision(ai, @as))
            {
                ai.AddGirl();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
