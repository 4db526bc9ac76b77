/*
 * An enemy that falls straight at 3.9 pixels per tick with a 2x2 animation, worth 25.
 */
namespace Enemies {
    class RockEnemy : Arcade.Enemy
    {
        public RockEnemy(int x, int y) : base(x, y)
        {
            Behavior = new VerticalDescent(3.9f);
            LoadAnimation("Rock", 2, 2, 0.5f);
            score = 25;
        }
    }
}
