/*
 * Defines a 100-point enemy that uses ZigzagDive movement, a StraightShooter and the DrillBot
 * animation.
 */
using Arcade;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Enemies
{
    class DrillBot : Enemy
    {
        public DrillBot(int x, int y) : base(x, y)
        {
            this.Behavior = new ZigzagDive(this);
            this.shoot = new StraightShooter();
            LoadAnimation("DrillBot", 2, 2, .25f);
            this.score = 100;
        }
    }
}
