/*
 * A follower that fires Bush shots, enters from x = 448 and holds the slot 64 pixels right of the
 * leader.
 */
namespace Enemies {
    class ButtercupFollower : FollowerBase
    {
        protected override Arcade.Streak CreateBullet()
        {
            return new Bush(GetWorldPosition());
        }

        public ButtercupFollower() : base("Buttercup", 448, 1)
        {
        }
    }
}
