/*
 * The player character. After a reset it flies in from below for 10 ticks, then turns held
 * directions into velocity with acceleration and friction, picks a tilt frame from horizontal
 * speed, and clamps itself to the play area. CharacterBase.Update runs first, so shooting and
 * invincibility work even during the fly-in.
 */
using Microsoft.Xna.Framework;
using System;

namespace Enemies {
    class BlossomPlayer : Arcade.CharacterBase
    {
        private int flyIn;

        protected override Arcade.Streak CreateBullet()
        {
            return new BlossomSpray(GetWorldPosition());
        }

        public BlossomPlayer() : base("Blossom")
        {
        }

        public override void ResetState()
        {
            base.ResetState();
            // Starting at y = 448 and rising 6 pixels for 10 ticks brings it to y = 388.
            position = new Vector2(192f, 448f);
            flyIn = 10;
        }

        public override void Update(Arcade.GameScreen screen)
        {
            base.Update(screen);
            if (flyIn > 0)
            {
                flyIn--;
                position.Y -= 6f;
                return;
            }
            // Holding Up and Down together and Left and Right together fails both XORs and skips
            // acceleration. One axis pressed alone is enough to enter.
            if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Up) ^ Arcade.InputManager.IsHeld(Arcade.ControlAction.Down) || Arcade.InputManager.IsHeld(Arcade.ControlAction.Left) ^ Arcade.InputManager.IsHeld(Arcade.ControlAction.Right))
            {
                if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Left) || Arcade.InputManager.IsHeld(Arcade.ControlAction.Right))
                {
                    if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Left))
                    {
                        // Each held tick adds 2, capped at 6 either way.
                        speedH = Math.Max(speedH - acceleration, -maxSpeed);
                    }
                    if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Right))
                    {
                        speedH = Math.Min(speedH + acceleration, maxSpeed);
                    }
                }
                if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Up) || Arcade.InputManager.IsHeld(Arcade.ControlAction.Down))
                {
                    if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Up))
                    {
                        speedV = Math.Max(speedV - acceleration, -maxSpeed);
                    }
                    if (Arcade.InputManager.IsHeld(Arcade.ControlAction.Down))
                    {
                        speedV = Math.Min(speedV + acceleration, maxSpeed);
                    }
                }
            }
            if (Math.Abs(speedH) > 0 || Math.Abs(speedV) > 0)
            {
                position.X += speedH;
                position.Y += speedV;
                // Friction takes 1 per tick after moving, with Math.Sign keeping the direction.
                // Holding a key gains a net 1 per tick until the cap; released from 6, it stops
                // after 6 ticks.
                speedH = (Math.Abs(speedH) - friction) * Math.Sign(speedH);
                speedV = (Math.Abs(speedV) - friction) * Math.Sign(speedV);
            }
            if (speedH == 0)
            {
                frame = 0;
            }
            else
            {
                // Speed 1 or 2 uses frame 1; speed 3 or more uses frame 2.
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
            // The sprite is mirrored only while moving right.
            flip = (speedH > 0);
            // Keeps x between -hitbox.X + 8 and 384 - hitbox.X - 8; e.g. hitbox.X of 8 gives 0 to
            // 368.
            position.X = Math.Max(Math.Min(position.X, 384 - hitbox.X - screenEdge), -hitbox.X + screenEdge);
            position.Y = Math.Max(Math.Min(position.Y, 384 - hitbox.Y - screenEdge), -hitbox.Y + screenEdge);
        }
    }
}
