/*
 * An enemy that walks down in random column changes and fires Rock shots aimed at the leader,
 * worth 400.
 */
using Microsoft.Xna.Framework;

namespace Enemies {
    class GreenBotEnemy : Arcade.Enemy
    {
        public GreenBotEnemy(int x, int y) : base(x, y)
        {
            Behavior = new RandomWalker(this);
            shoot = new TrackingShooter();
            LoadAnimation("GreenBot", 2, 1, 0.5f);
            score = 400;
        }
    }
}
