/*
 * Projectiles drawn as thin coloured lines, with a 4-pixel-thick hitbox of the given length, laid
 * out horizontally or vertically. A motion object moves the streak each tick. Update applies the
 * motion, cycles the palette and removes the streak once its bounds leave the map square. Any
 * collision removes it too.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Arcade {
    abstract class Streak : Actor
    {
        /// <summary>
        /// Motion classes change the streak's position directly; the base class does nothing.
        /// </summary>
        public class StreakMotion
        {
            protected int speed;

            public virtual void Apply(Streak streak)
            {
            }
        }

        public class VerticalMotion : StreakMotion
        {
            public VerticalMotion(bool down, int amount = 7)
            {
                // The sign picks the direction; positive Y moves down.
                speed = (down ? amount : (-amount));
            }

            public override void Apply(Streak streak)
            {
                streak.position.Y += speed;
            }
        }

        public class HorizontalMotion : StreakMotion
        {
            public HorizontalMotion(bool right, int amount = 4)
            {
                speed = (right ? amount : (-amount));
            }

            public override void Apply(Streak streak)
            {
                streak.position.X += speed;
            }
        }

        public class AngledMotion : StreakMotion
        {
            private Angle direction;

            public AngledMotion(Vector2 from, Vector2 to, int amount = 4)
            {
                speed = amount;
                // The direction is fixed at construction and does not track the target afterward.
                direction = Angle.FromVector(Angle.Subtract(from, to));
            }

            public override void Apply(Streak streak)
            {
                streak.position += direction.ToVector() * speed;
            }
        }

        public class SpreadMotion : StreakMotion
        {
            private int spreadAmount;

            public SpreadMotion(int spread, int amount = 8)
            {
                spreadAmount = spread;
                speed = amount;
            }

            public override void Apply(Streak streak)
            {
                streak.position.X += spreadAmount;
                streak.position.Y += speed;
            }
        }

        public const int MaxAmount = 4;

        private const int Thickness = 4;

        private StreakMotion movement;

        private List<Color> colors;

        private float colorIndex;

        public Streak(Vector2 start, int length, bool horizontal, List<Color> palette, StreakMotion motion) : base(0, 0)
        {
            if (horizontal)
            {
                hitbox = new Rectangle(0, 0, length, Thickness);
                // Centres the line on start with integer halving; e.g. length 23 at x = 100 gives
                // x = 89.
                start.X -= length / 2;
                start.Y -= 2f;
            }
            else
            {
                hitbox = new Rectangle(0, 0, Thickness, length);
                start.X -= 2f;
                start.Y -= length / 2;
            }
            position = start;
            colors = palette;
            movement = motion;
        }

        public override void Update(GameScreen screen)
        {
            movement.Apply(this);
            // The index rises by 0.5 per tick and is drawn through its absolute value, so the
            // palette ping-pongs. With 5 colours, reaching 5.0 resets it to -4, which reads back
            // down through 4, 3 and so on to 0. Each colour shows for two ticks.
            colorIndex += 0.5f;
            if ((int)colorIndex > colors.Count - 1)
            {
                colorIndex = -(colors.Count - 1);
            }
            // Removed once its bounds no longer overlap the square from (0, 0) to the map size.
            if (!GetBounds().Intersects(new Rectangle(Point.Zero, new Point(LevelTileMap.Size))))
            {
                SetRemoved(true);
            }
        }

        public override bool CheckCollision(GameScreen screen, Rectangle other)
        {
            if (base.CheckCollision(screen, other))
            {
                SetRemoved(true);
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch batch)
        {
            ShapeDrawing.DrawLineScaled(batch, GameScreen.RenderPos + position, hitbox.Size.ToVector2(), colors[(int)Math.Abs(colorIndex)], 0f);
        }
    }
}
