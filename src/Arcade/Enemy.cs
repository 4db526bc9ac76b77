/*
 * Base for enemies that each combine an optional movement behavior and an optional shooter, both
 * nested strategy objects that receive the enemy and the screen on every tick. Update lets the
 * shooter count down first, then plays the explosion if the enemy was killed, then advances the
 * behavior, which moves, animates and removes the enemy once it leaves the map. A kill clears the
 * hitbox and switches drawing to the explosion sheet. When that sheet wraps back to its first
 * frame, the score is awarded, a spawner enemy asks the screen to spawn at its position, and the
 * enemy is marked removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Arcade {
    abstract class Enemy : Actor
    {
        /// <summary>
        /// The values are rotation angles in degrees, cast to Angle when drawing so the sprite
        /// faces the way it travels. Enemies that never set a direction keep Up (0).
        /// </summary>
        private enum Direction
        {
            Up = 0, 
            Right = 90, 
            Down = 180, 
            Left = 270
        }

        protected abstract class BehaviorBase
        {
            /// <summary>
            /// Pixels per tick. A negative value reverses the axis the subclass moves along.
            /// </summary>
            protected float speed;

            protected virtual bool IsPastEdge(Enemy enemy)
            {
                return false;
            }

            protected int TicksPerTile(int tiles)
            {
                // Ticks needed to cover a number of 32-pixel tiles; e.g. 2 tiles at speed 5.6
                // gives (int)(64 / 5.6) = 11 ticks.
                return (int)(32 * tiles / speed);
            }

            public virtual void Move(Enemy enemy, GameScreen screen)
            {
            }

            public virtual void Animate(Enemy enemy)
            {
                // Enemies loaded through LoadTexture have no animation and keep their static
                // texture.
                if (enemy.animation != null)
                {
                    enemy.animation.Advance();
                    enemy.texture = enemy.animation.GetCurrentTexture();
                }
            }

            public void Advance(Enemy enemy, GameScreen screen)
            {
                // Moving before the edge test means removal reflects the position after this
                // tick's step.
                Move(enemy, screen);
                Animate(enemy);
                if (IsPastEdge(enemy))
                {
                    // A dead enemy that leaves the map before its explosion ends still earns its
                    // score here. The IsRemoved check prevents a second award when Update's
                    // explosion path has already paid it and removed the enemy.
                    if (enemy.dead && !enemy.IsRemoved())
                    {
                        screen.AddScore(enemy.score);
                    }
                    enemy.SetRemoved(true);
                }
            }
        }

        protected class HorizontalSweep : BehaviorBase
        {
            protected override bool IsPastEdge(Enemy enemy)
            {
                // Moving left, the enemy is past the edge once its whole hitbox width is left of x
                // = 0. Moving right, it is past once its left edge passes the map size.
                return (speed < 0f && enemy.position.X + enemy.hitbox.Width < 0f || speed > 0f && enemy.position.X > LevelTileMap.Size);
            }

            public HorizontalSweep(Enemy enemy, bool fromRight)
            {
                speed = 4f;
                // From the right, the enemy is shifted a full map width and moves at -4. Otherwise
                // it is shifted 48 pixels to the left and moves at +4.
                if (fromRight)
                {
                    speed *= -1f;
                    enemy.position.X += LevelTileMap.Size;
                    return;
                }
                enemy.position.X -= 48f;
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                enemy.position.X += speed;
            }
        }

        protected class VerticalDescent : BehaviorBase
        {
            protected override bool IsPastEdge(Enemy enemy)
            {
                // Only the bottom edge is tested, so descending enemies are never removed for
                // leaving by the sides or the top.
                return enemy.position.Y > LevelTileMap.Size;
            }

            public VerticalDescent(float fallSpeed = 3.9f)
            {
                speed = fallSpeed;
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                enemy.position.Y += speed;
            }
        }

        protected class ZigzagDive : VerticalDescent
        {
            private const int shakeSpeed = 2;

            private int target;

            private Timer timerTurn;

            public ZigzagDive(Enemy enemy) : base(3.2f)
            {
                // Starts two tiles higher than its spawn row.
                enemy.position.Y -= 64f;
                // target is a column index in 32-pixel tiles.
                target = (int)enemy.position.X / 32;
                // The delay covers the rows above zero plus one tile; e.g. spawned on row 0, y
                // becomes -64, giving TicksPerTile(3) = (int)(96 / 3.2) = 30 ticks.
                timerTurn = new Timer(TicksPerTile(1 + (int)(-enemy.position.Y) / 32), ShiftTarget);
            }

            private void ShiftTarget()
            {
                // Shifts the target by Rng.NextRange(-2, 3) and clamps it to columns 1 through 11.
                target = Math.Min(Math.Max(target + Rng.NextRange(-2, 3), 1), 11);
                timerTurn.Stop();
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                // Below y = 96 the dive slows by 0.02 per tick until it reaches 1.6; from 3.2 this
                // takes 80 ticks.
                if (enemy.position.Y > 96f && speed > 1.6f)
                {
                    speed -= 0.02f;
                }
                timerTurn.Tick();
                // Moves two pixels toward the left edge of the target column on every tick, so
                // once it arrives it jitters back and forth across that edge.
                enemy.position.X += ((enemy.position.X < target * 32) ? shakeSpeed : -shakeSpeed);
                enemy.position.Y += speed;
            }
        }

        protected class ReturnLoop : VerticalDescent
        {
            private Timer timerTurn;

            protected override bool IsPastEdge(Enemy enemy)
            {
                // The enemy starts below the map, so without the Down check the base test would
                // remove it on its first tick.
                return enemy.direction == Direction.Down && base.IsPastEdge(enemy);
            }

            public ReturnLoop(Enemy enemy) : base(5.6f)
            {
                enemy.direction = Direction.Up;
                // The rise time covers 11 tiles plus the spawn row, read before the shift below;
                // e.g. row 0 gives (int)(352 / 5.6) = 62 ticks.
                timerTurn = new Timer(TicksPerTile(11 + (int)enemy.position.Y / 32), null);
                timerTurn.Start();
                // Starts one map height lower and climbs upward.
                enemy.position.Y += LevelTileMap.Size;
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                timerTurn.Tick();
                switch (enemy.direction)
                {
                case Direction.Up:
                    enemy.position.Y -= speed;
                    if (!timerTurn.IsRunning())
                    {
                        // Picks the sideways leg by comparing world X with 208.
                        enemy.direction = ((enemy.GetWorldPosition().X < 208f) ? Direction.Right : Direction.Left);
                        // canShoot stays false until the next Move in the Right or Left case sets
                        // it back, so the shooter's countdown skips a tick.
                        enemy.canShoot = false;
                        // The sideways leg lasts two tiles.
                        timerTurn = new Timer(TicksPerTile(2), null);
                        timerTurn.Start();
                    }
                    break;
                case Direction.Right:
                    enemy.position.X += speed;
                    if (!timerTurn.IsRunning())
                    {
                        enemy.direction = Direction.Down;
                    }
                    enemy.canShoot = true;
                    break;
                case Direction.Left:
                    enemy.position.X -= speed;
                    if (!timerTurn.IsRunning())
                    {
                        enemy.direction = Direction.Down;
                    }
                    enemy.canShoot = true;
                    break;
                case Direction.Down:
                    enemy.position.Y += speed;
                    break;
                }
            }
        }

        protected class RandomWalker : VerticalDescent
        {
            private int target;

            private Timer timerTurn;

            private Direction prevTurn;

            public RandomWalker(Enemy enemy) : base(4.7f)
            {
                enemy.position.Y -= 32f;
                enemy.direction = Direction.Down;
                // The first target column is the sum of two Rng.NextOrZero draws.
                target = Rng.NextOrZero(9) + Rng.NextOrZero(1);
                // Uses the same start-delay formula as ZigzagDive, with the enemy raised one tile.
                timerTurn = new Timer(TicksPerTile(1 + (int)(-enemy.position.Y) / 32), null);
                timerTurn.Start();
            }

            private void PickNewTarget()
            {
                // prevTurn decides the draw: after a right turn the target comes from
                // Rng.NextInt(target), otherwise from Rng.NextRange(target, 12). prevTurn starts
                // as Up, which takes the second branch.
                if (prevTurn == Direction.Right)
                {
                    target = Rng.NextInt(target);
                }
                else
                {
                    target = Rng.NextRange(target, 12);
                }
                // Every later downward leg lasts eight tiles.
                timerTurn = new Timer(TicksPerTile(8), null);
                timerTurn.Start();
            }

            public override void Animate(Enemy enemy)
            {
                if (enemy.animation != null)
                {
                    // Frame 1 while moving sideways, frame 0 while moving up or down.
                    enemy.texture = enemy.animation.GetFrame((enemy.direction != Direction.Up && enemy.direction != Direction.Down) ? 1 : 0);
                }
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                timerTurn.Tick();
                switch (enemy.direction)
                {
                case Direction.Right:
                    enemy.position.X += speed;
                    // Stops 16 pixels past the target column's left edge; e.g. target 5 stops once
                    // X exceeds 176.
                    if (enemy.position.X - 16f > target * 32)
                    {
                        enemy.direction = Direction.Down;
                        PickNewTarget();
                    }
                    break;
                case Direction.Left:
                    enemy.position.X -= speed;
                    if (enemy.position.X - 16f < target * 32)
                    {
                        enemy.direction = Direction.Down;
                        PickNewTarget();
                    }
                    break;
                case Direction.Down:
                    enemy.position.Y += speed;
                    if (!timerTurn.IsRunning())
                    {
                        // Compares the enemy's centre with the target column's left edge to choose
                        // a side.
                        enemy.direction = ((enemy.GetWorldPosition().X < target * 32) ? Direction.Right : Direction.Left);
                        prevTurn = enemy.direction;
                    }
                    break;
                }
            }
        }

        protected class PlayerTracker : VerticalDescent
        {
            private const float followSpeed = 1f;

            public PlayerTracker(Enemy enemy) : base(10f)
            {
                enemy.position.Y -= 32f;
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                // Drifts one pixel per tick toward the leader's X while VerticalDescent drops it
                // at 10 per tick.
                enemy.position.X += followSpeed * ((enemy.GetWorldPosition().X > screen.Leader.GetWorldPosition().X) ? -1f : 1f);
                base.Move(enemy, screen);
            }
        }

        protected class WaypointPath : BehaviorBase
        {
            private System.Collections.Generic.List<Vector2> points;

            public WaypointPath(Enemy enemy, char path)
            {
                speed = 4f;
                points = new System.Collections.Generic.List<Vector2>();
                // Any letter other than A to D leaves the list empty, so the first Move removes
                // the enemy.
                switch (path)
                {
                case 'A':
                    // Route A begins one map width to the right. Waypoints are compared with
                    // position, not with world position.
                    enemy.position.X += LevelTileMap.Size;
                    points.Add(new Vector2(128f, 120f));
                    points.Add(new Vector2(118f, 132f));
                    points.Add(new Vector2(123f, 163f));
                    points.Add(new Vector2(142f, 180f));
                    points.Add(new Vector2(177f, 187f));
                    points.Add(new Vector2(220f, 193f));
                    points.Add(new Vector2(220f, 193f));
                    points.Add(new Vector2(226f, 166f));
                    points.Add(new Vector2(196f, 145f));
                    points.Add(new Vector2(195f, 139f));
                    points.Add(new Vector2(195f, -32f));
                    break;
                case 'B':
                    points.Add(new Vector2(256f, -16f));
                    points.Add(new Vector2(230f, 33f));
                    points.Add(new Vector2(217f, 47f));
                    points.Add(new Vector2(320f, 170f));
                    points.Add(new Vector2(322f, 205f));
                    points.Add(new Vector2(290f, 230f));
                    points.Add(new Vector2(228f, 243f));
                    points.Add(new Vector2(-32f, 243f));
                    break;
                case 'C':
                    points.Add(new Vector2(252f, 165f));
                    points.Add(new Vector2(278f, 154f));
                    points.Add(new Vector2(263f, 132f));
                    points.Add(new Vector2(242f, 113f));
                    points.Add(new Vector2(217f, 115f));
                    points.Add(new Vector2(208f, 140f));
                    points.Add(new Vector2(208f, 500f));
                    break;
                case 'D':
                    points.Add(new Vector2(160f, 190f));
                    points.Add(new Vector2(205f, 485f));
                    break;
                }
            }

            public override void Move(Enemy enemy, GameScreen screen)
            {
                if (points.Count > 0)
                {
                    Vector2 vector = Angle.Subtract(enemy.position, points[0]);
                    // Within speed + 1 pixels the waypoint is dropped and Move recurses toward the
                    // next one in the same tick, so no step overshoots. Repeated points, like the
                    // doubled one in route A, are used up together.
                    if (vector.Length() < speed + 1f)
                    {
                        points.RemoveAt(0);
                        Move(enemy, screen);
                        return;
                    }
                    // Steps exactly speed pixels toward the current waypoint.
                    enemy.position += Angle.FromVector(vector).ToVector() * speed;
                    return;
                }
                else
                {
                    // A finished path removes the enemy directly. Advance's edge check stays false
                    // for this class, so no score is given.
                    enemy.SetRemoved(true);
                }
            }
        }

        protected abstract class Shooter
        {
            private Timer timerShoot;

            protected virtual Streak CreateBullet(Enemy enemy, GameScreen screen)
            {
                return null;
            }

            public Shooter()
            {
                // The first shot waits a random delay from Rng.NextRange(FPS, FPS * 2).
                timerShoot = new Timer(Rng.NextRange(Program.FPS, Program.FPS * 2), null);
                timerShoot.Start();
            }

            public void TryShoot(Enemy enemy, GameScreen screen)
            {
                // The countdown pauses while the enemy is dead or canShoot is false.
                if (enemy.canShoot && !enemy.dead)
                {
                    timerShoot.Tick();
                }
                if (!timerShoot.IsRunning())
                {
                    screen.AddProjectile(CreateBullet(enemy, screen));
                    // Later delays start from FPS / 4, so follow-up shots can come sooner than the
                    // first.
                    timerShoot = new Timer(Rng.NextRange(Program.FPS / 4, Program.FPS * 2), null);
                    timerShoot.Start();
                }
            }
        }

        protected class AimedShooter : Shooter
        {
            protected override Streak CreateBullet(Enemy enemy, GameScreen screen)
            {
                // The flag tells the Mushroom whether the leader is to the right of the enemy.
                return new Enemies.Mushroom(enemy.GetWorldPosition(), screen.Leader.GetWorldPosition().X > enemy.GetWorldPosition().X);
            }
        }

        protected class StraightShooter : Shooter
        {
            protected override Streak CreateBullet(Enemy enemy, GameScreen screen)
            {
                return new Enemies.Tree(enemy.GetWorldPosition());
            }
        }

        protected class TrackingShooter : Shooter
        {
            protected override Streak CreateBullet(Enemy enemy, GameScreen screen)
            {
                // The Rock gets the leader's current world position as its target.
                return new Enemies.Rock(enemy.GetWorldPosition(), screen.Leader.GetWorldPosition());
            }
        }

        private Direction direction;

        /// <summary>
        /// A null Behavior leaves the enemy stationary.
        /// </summary>
        protected BehaviorBase Behavior;

        protected Shooter shoot;

        protected SpriteSheet animation;

        protected SpriteSheet boom;

        protected int score;

        private bool dead;

        /// <summary>
        /// Set by ExtractSpawnFlag. A spawner asks the screen to spawn at its position when its
        /// explosion ends.
        /// </summary>
        private bool spawner;
        private bool canShoot;

        protected bool IsOdd(int value)
        {
            // For negative odd values C#'s remainder is -1, so this returns false.
            return value % 2 == 1;
        }

        public Enemy(int x, int y) : base(x, y)
        {
            boom = new SpriteSheet("Textures/Boom", 6, 1, 0.5f);
            canShoot = true;
        }

        protected void ExtractSpawnFlag(ref int value)
        {
            // Values above 128 carry the spawn flag; e.g. 133 becomes 5 with spawner set. Exactly
            // 128 is left unchanged.
            if (value > 128)
            {
                spawner = true;
                value -= 128;
            }
        }

        protected void LoadAnimation(string name, int columns = 2, int rows = 2, float frameSpeed = 0.5f)
        {
            animation = new SpriteSheet("Textures/Enemies/" + name, columns, rows, frameSpeed);
            // The first frame gives ComputeOrigin a size for the origin and the hitbox.
            texture = animation.GetFrame(0);
            ComputeOrigin();
        }

        public virtual void Kill()
        {
            hitbox = default(Rectangle);
            dead = true;
        }

        public override void Update(GameScreen screen)
        {
            shoot?.TryShoot(this, screen);
            if (dead && !IsRemoved())
            {
                boom.Advance();
                // After Advance, being back at the first frame means the six-frame explosion has
                // played through.
                if (boom.IsAtFirstFrame)
                {
                    screen.AddScore(score);
                    if (spawner)
                    {
                        // Passes the top-left position; the spawned constructors subtract their
                        // own origin from it.
                        screen.SpawnAt(position);
                    }
                    SetRemoved(true);
                }
            }
            // The behavior keeps running while dead, so the explosion moves along the path.
            Behavior?.Advance(this, screen);
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            // The dead check makes only the first hit count.
            if (!dead && base.CheckCollision(screen, other))
            {
                Kill();
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch batch)
        {
            if (dead)
            {
                SpriteExtensions.DrawTexture(batch, boom.GetCurrentTexture(), GameScreen.RenderPos + position, SpriteEffects.None, null, null, 1f, 0f);
                return;
            }
            // Rotating about the origin requires drawing at position plus origin.
            SpriteExtensions.DrawTexture(batch, texture, GameScreen.RenderPos + position + GetOrigin(), SpriteEffects.None, new SpriteTransform((Angle)(int)direction, GetOrigin()), null, 1f, 0f);
        }
    }
}
