/*
 * A follower that fires BubbleSpray, enters from x = -32 and holds the slot 64 pixels left of the
 * leader.
 */
namespace Enemies {
    class BubblesFollower : FollowerBase
    {
        protected override Arcade.Streak CreateBullet()
        {
            return new BubbleSpray(GetWorldPosition());
        }

        public BubblesFollower() : base("Bubbles", -32, -1)
        {
        }
    }
}
