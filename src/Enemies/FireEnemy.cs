/*
 * An enemy that falls at 10 pixels per tick while drifting toward the leader, worth 100. The
 * Vector2 constructor makes a scoreless one centred on a spawn point that falls straight down.
 */
using Microsoft.Xna.Framework;

namespace Enemies {
    class FireEnemy : Arcade.Enemy
    {
        public FireEnemy(int x, int y) : base(x, y)
        {
            Behavior = new PlayerTracker(this);
            LoadAnimation("Fire", 2, 1, 0.5f);
            score = 100;
        }

        public FireEnemy(Vector2 spawnPosition) : this(0, 0)
        {
            // LoadAnimation in the chained constructor has set the origin, so subtracting it
            // centres the enemy. Behavior and score are then replaced.
            position = spawnPosition - GetOrigin();
            Behavior = new VerticalDescent(10f);
            score = 0;
        }
    }
}
