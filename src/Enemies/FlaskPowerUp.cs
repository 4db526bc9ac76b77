using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class FlaskPowerUp:PowerUp
    {
        public FlaskPowerUp(int ai, int @as):base(ai, @as, "Flask")
        {
            
        }

        /// <summary>
        /// On a hit it only removes itself; this override adds nothing to the game state.
        /// </summary>
        public override bool CheckCollision(GameScreen ai, Rectangle @as)
        {
            if (base.CheckCollision(ai, @as))
            {
                SetRemoved(true);
                return true;
            }
            return false;
        }
    }
}
