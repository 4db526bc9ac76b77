/*
 * A companion character that holds a slot beside the leader and shoots through CharacterBase.
 * While it stays in formation, it steers toward its slot by angle, using the same acceleration,
 * friction and tilt frames as the player. FlyAway sends it straight down until it passes the map's
 * bottom edge, where it is removed. IsActive is false while it is invincible or flying away.
 */
using Microsoft.Xna.Framework;
using System;

namespace Enemies {
    abstract class FollowerBase : Arcade.CharacterBase
    {
        private Vector2 offset;

        private bool flyOut;

        public bool IsActive()
        {
            return !flyOut && !IsInvincible();
        }

        public FollowerBase(string name, int startX, int side) : base(name)
        {
            position = new Vector2(startX, 192f);
            // side sets which side of the leader the slot is on, 64 pixels away.
            offset = new Vector2(64 * side, 0f);
        }

        public void FlyAway()
        {
            flyOut = true;
            texture = animation.GetFrame(0);
            flip = false;
        }

        public override void Update(Arcade.GameScreen screen)
        {
            base.Update(screen);
            if (flyOut)
            {
                position.Y += 6f;
                // Removed once it passes the bottom of the map.
                if (position.Y > Arcade.LevelTileMap.Size)
                {
                    SetRemoved(true);
                    return;
                }
            }
            else
            {
                Vector2 toSlot = Arcade.Angle.Subtract(GetWorldPosition(), screen.Leader.GetWorldPosition() + offset);
                Vector2 toLeader = Arcade.Angle.Subtract(GetWorldPosition(), screen.Leader.GetWorldPosition());
                Arcade.Angle angle = Arcade.Angle.FromVector(toSlot);
                // Accelerates only when more than 22 pixels from the slot or closer than 42 to the
                // leader; otherwise friction slows it to a stop.
                if (toSlot.Length() > 22f || toLeader.Length() < 42f)
                {
                    // Angles in degrees with 0 pointing up: 182–359 push left and 1–178 push
                    // right. Angles 179 to 181 and 0 give no horizontal push, and 90 and 270 give
                    // no vertical one.
                    if ((int)angle < 360 && (int)angle > 181)
                    {
                        speedH = Math.Max(speedH - acceleration, -maxSpeed);
                    }
                    if ((int)angle > 0 && (int)angle < 179)
                    {
                        speedH = Math.Min(speedH + acceleration, maxSpeed);
                    }
                    if ((int)angle > 270 || (int)angle < 90)
                    {
                        speedV = Math.Max(speedV - acceleration, -maxSpeed);
                    }
                    if ((int)angle < 270 && (int)angle > 90)
                    {
                        speedV = Math.Min(speedV + acceleration, maxSpeed);
                    }
                }
                if (Math.Abs(speedH) > 0 || Math.Abs(speedV) > 0)
                {
                    // The angle supplies the signs and the absolute speeds only the size of each
                    // axis step, so the follower always heads toward its slot.
                    position += angle.ToVector() * new Vector2(Math.Abs(speedH), Math.Abs(speedV));
                    speedH = (Math.Abs(speedH) - friction) * Math.Sign(speedH);
                    speedV = (Math.Abs(speedV) - friction) * Math.Sign(speedV);
                }
                if (speedH == 0)
                {
                    frame = 0;
                }
                else
                {
                    if (Math.Abs(speedH) < 3)
                    {
                        frame = 1;
                    }
                    else
                    {
                        frame = 2;
                    }
                }
                texture = animation.GetFrame(frame);
                flip = (speedH > 0);
            }
        }
    }
}
