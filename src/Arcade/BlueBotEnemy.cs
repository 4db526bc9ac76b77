/*
 * Defines a 400-point enemy that runs a return loop and fires aimed shots.
 */
namespace Arcade {
	internal class BlueBotEnemy : Enemy {
		public BlueBotEnemy(int x, int y) : base(x, y)
		{
			this.Behavior = new Enemy.ReturnLoop(this);
			this.shoot = new Enemy.AimedShooter();
			this.LoadAnimation("BlueBot", 2, 2, 0.5f);
			this.score = 400;
		}
	}
}
