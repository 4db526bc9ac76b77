using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class LightningPowerUp:PowerUp
    {
        public LightningPowerUp(int ai, int @as):base(ai, @as, "Lightning")
        {
            
        }

        /// <summary>
        /// On a hit it calls UpdateAll on the screen before removing itself.
        /// </summary>
        public override bool CheckCollision(GameScreen ai, Rectangle @as)
        {
            if (base.CheckCollision(ai, @as))
            {
                ai.UpdateAll();
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
