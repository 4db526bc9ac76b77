/*
 * Defines an enemy that follows a waypoint route picked by its path argument.
 */
namespace Arcade {
	internal class AmoebaEnemy : Enemy {
		public AmoebaEnemy(int x, int y, int path) : base(x, y)
		{
			this.ExtractSpawnFlag(ref path);
			this.Behavior = new Enemy.WaypointPath(this, (char)path);
			this.LoadAnimation("Amoeba", 2, 2, 0.5f);
			this.score = 100;
		}
	}
}
