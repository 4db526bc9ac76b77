/*
 * An enemy that crosses sideways, entering from the right for odd variants, worth 25. The Vector2
 * constructor spawns a scoreless one falling at 10 from a point.
 */
using Microsoft.Xna.Framework;

namespace Enemies {
    class MeatEnemy : Arcade.Enemy
    {
        public MeatEnemy(int x, int y, int variant) : base(x, y)
        {
            Behavior = new HorizontalSweep(this, IsOdd(variant));
            LoadTexture("Enemies/Meat");
            score = 25;
        }

        public MeatEnemy(Vector2 spawnPosition) : this(0, 0, 0)
        {
            // The origin from LoadTexture centres the spawned enemy on the given point.
            position = spawnPosition - GetOrigin();
            Behavior = new VerticalDescent(10f);
            score = 0;
        }
    }
}
