/*
 * Shared base for characters built from a three-frame sprite sheet, with a shot cooldown and a
 * blinking invincibility window. Update ticks both timers every frame and toggles visibility while
 * invincible. When the cooldown has lapsed and Shoot is pressed, it hands the subclass's bullet to
 * the screen and restarts the cooldown. ResetState restarts invincibility, so each character
 * starts invincible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Arcade {
    abstract class CharacterBase : Actor
    {
        protected const int screenEdge = 8;

        protected const int acceleration = 2;

        protected const int friction = 1;

        protected const int maxSpeed = 6;

        protected SpriteSheet animation;

        protected int speedH;

        protected int speedV;

        protected int frame;

        protected bool flip;

        private Timer timerShoot;

        private Timer timerInvincible;

        private bool blink;

        public bool IsInvincible()
        {
            return timerInvincible.IsRunning();
        }

        private bool CanShoot()
        {
            return !timerShoot.IsRunning();
        }

        protected virtual Streak CreateBullet()
        {
            return null;
        }

        public CharacterBase(string name) : base(0, 0)
        {
            animation = new SpriteSheet("Textures/Player/" + name, 3, 1, 1f);
            texture = animation.GetFrame(0);
            hitbox = new Rectangle((texture.Width - 32) / 2, (texture.Width - 32) / 2, 32, 32);
            // Actor.ComputeOrigin sets the origin to the frame centre and rebuilds the hitbox from
            // the frame's width and height.
            ComputeOrigin();
            // The cooldown is Program.FPS / 2.5 ticks, which allows at most 2.5 shots per FPS
            // ticks.
            timerShoot = new Timer(Program.FPS / 2.5f, null);
            // Invincibility lasts 3 * Program.FPS ticks. When it ends, the callback stops the
            // timer and makes the sprite visible again.
            timerInvincible = new Timer(3 * Program.FPS, EndInvincibility);
            blink = true;
            ResetState();
        }

        private void EndInvincibility()
        {
            timerInvincible.Stop();
            // Forcing blink to true keeps the character from staying hidden when the last toggle
            // left it false.
            blink = true;
        }

        public virtual void ResetState()
        {
            timerShoot.ResetTick();
            timerInvincible.ResetTick();
            // Restarting here makes every reset begin with a fresh invincibility window.
            timerInvincible.Start();
        }

        public override void Update(GameScreen screen)
        {
            timerShoot.Tick();
            timerInvincible.Tick();
            if (IsInvincible())
            {
                // Flips on every tick while invincible, so the sprite is drawn only on alternate
                // frames.
                blink = !blink;
            }
            if (CanShoot() && InputManager.IsPressed(ControlAction.Shoot))
            {
                // The base CreateBullet returns null, so subclasses override it to supply the
                // projectile.
                screen.AddProjectile(CreateBullet());
                timerShoot.Start();
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            if (blink)
            {
                // Skipped on the hidden half of a blink. Flip mirrors the frame horizontally.
                SpriteExtensions.DrawTexture(batch, texture, GameScreen.RenderPos + position, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, null, null, 1f, 0f);
            }
        }
    }
}
