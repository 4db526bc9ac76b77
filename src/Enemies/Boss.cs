/*
 * Drives a two-gun boss through a state machine. It descends during an intro, then cycles its guns
 * through move, animate, shoot and wait phases until both guns are destroyed. After that it chases
 * the leader and spawns follow-up enemies until its own health runs out, then flies off and
 * advances the scene. Each gun is a child object whose sprite and three balls follow keyframe
 * paths, played one segment at a time in a random direction. During Attack a single hitbox rotates
 * across the live guns and the body on each update, and Kill sends damage to whichever one
 * currently holds it.
 */
using Arcade;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Enemies
{
    /// <summary>
    /// Uses the Fuzzy sprite with default gun mirroring and adds a MeatEnemy at the boss position
    /// each time the Special timer runs out.
    /// </summary>
    class FuzzyBoss : Boss
    {
        public FuzzyBoss() : base("Fuzzy", false) { }

        public override Enemy CreateFollowUp() { return new MeatEnemy(GetWorldPosition()); }
    }

    /// <summary>
    /// Uses the Him sprite with inverseSpeed set, which swaps which gun is mirrored, and spawns a
    /// FireEnemy instead.
    /// </summary>
    class HimBoss : Boss
    {
        public HimBoss() : base("Him", true) { }

        public override Enemy CreateFollowUp() { return new FireEnemy(GetWorldPosition()); }
    }

    abstract class Boss : Enemy
    {
        /// <summary>
        /// Every chase step moves 1.6 pixels; border is the lowest value MoveX allows for
        /// position.X plus the origin X.
        /// </summary>
        private const float speed = 1.6f;
        private const int border = 160;

        private enum BossState { Intro, Attack, Special, Dead }
        private BossState state;

        private enum AttackPhase { Move, Animate, Shoot, Wait }
        /// <summary>
        /// Current step of the Attack loop, which runs Shoot, Wait, Move, Animate and back to
        /// Shoot, each step lasting one run of timerAttack.
        /// </summary>
        private AttackPhase attack;

        /// <summary>
        /// Gun chosen by the last Animate phase; it starts at 0, so the first shot after the intro
        /// comes from the rapid gun.
        /// </summary>
        private int selectedWeapon;
        private Timer timerAttack, timerSpecial;
        /// <summary>
        /// Body hits needed in the Special state; Kill moves to Dead when it reaches 0.
        /// </summary>
        private int health;

        /// <summary>
        /// Remaining Draw calls that overlay the hit texture; a non-lethal body hit sets it to 2.
        /// </summary>
        private int hasBeenHit;
        private Texture2D hit;

        /// <summary>
        /// Tests the player's bounds against a column as wide as the boss sprite, starting at the
        /// boss X and reaching 544 pixels down from y 0, so it reports whether the player is
        /// horizontally under the boss at any height.
        /// </summary>
        private bool IsOverPlayer(Rectangle playerBounds)
        {
            Rectangle rBound = new Rectangle((int)position.X, 0, texture.Width, 4 * 136);
            return rBound.Intersects(playerBounds);
        }

        public Boss(string name, bool inverseSpeed = false)
            : base(0, -3)
        {
            LoadTexture("Enemies/" + name);
            this.hit = ContentLoader.Load<Texture2D>("Textures/Enemies/Boss/MainHit", false);
            // Places the sprite so its origin sits at x 208.
            this.position.X = 208 - GetOrigin().X;
            this.state = BossState.Intro;
            // Both timers are sized as Program.FPS times a factor, and each is ticked once per
            // Update only in its own state.
            this.timerAttack = new Timer(Program.FPS * 1.2f, null);
            this.timerAttack.Start();
            this.timerSpecial = new Timer(Program.FPS * 1.5f, null);
            this.timerSpecial.Start();
            this.health = 5;
            // The order is fixed: hitboxIndex and selectedWeapon index into this array, and Attack
            // ends only when both entries are destroyed.
            this.weapons = new BossWeapon[2];
            this.weapons[0] = new RapidGun(inverseSpeed);
            this.weapons[1] = new SpreadGun(inverseSpeed);
        }

        /// <summary>
        /// Supplies the enemy added to the scene each time timerSpecial runs out in the Special
        /// state; both subclasses return a new enemy at the boss position.
        /// </summary>
        public virtual Enemy CreateFollowUp()
        {
            return null;
        }

        /// <summary>
        /// Snaps position to whole pixels through a Point conversion; it is used once, when the
        /// intro ends.
        /// </summary>
        private void RoundPosition()
        {
            this.position = this.position.ToPoint().ToVector2();
        }

        /// <summary>
        /// Body hitbox, used for the whole Special state and on the body slot of the Attack
        /// rotation.
        /// </summary>
        private void ClearHitbox()
        {
            this.hitbox = new Rectangle(14, 17, 100, 64);
        }

        /// <summary>
        /// Gives one gun a 32 by 32 hitbox placed where DrawAt draws that gun relative to the boss
        /// position, inset 8 pixels.
        /// </summary>
        private void SetHitbox(BossWeapon weapon)
        {
            this.hitbox = new Rectangle(weapon.GetHitboxX(GetOrigin()), weapon.GetHitboxY(GetOrigin()), 32, 32);
        }

        private BossWeapon[] weapons;
        /// <summary>
        /// Runs from 0 to weapons.Length, where the extra value weapons.Length stands for the body
        /// instead of a gun.
        /// </summary>
        private int hitboxIndex;

        /// <summary>
        /// Advances hitboxIndex one slot, wrapping after the body slot, and skips destroyed guns by
        /// recursing. While both guns live, the index goes 1, 2, 0, 1, and so on; if gun 1 is
        /// destroyed, 0 goes straight to 2. The recursion always ends because the body slot is
        /// never skipped.
        /// </summary>
        private void SelectWeapon()
        {
            this.hitboxIndex++;
            if (this.hitboxIndex > this.weapons.Length)
                this.hitboxIndex = 0;
            if (this.hitboxIndex < this.weapons.Length && this.weapons[this.hitboxIndex].IsDestroyed())
                SelectWeapon();
        }

        private void MoveX(Vector2 position)
        {
            // Steps toward the target X and moves right when the two are equal, so the boss
            // jitters around the target instead of settling.
            this.position.X += speed * ((GetWorldPosition().X > position.X) ? -1 : 1);
            // Clamps position.X between 160 and 256, each less the origin X.
            this.position.X = Math.Min(Math.Max(this.position.X, border - GetOrigin().X), 256 - GetOrigin().X);
        }

        private void MoveY(Vector2 position)
        {
            this.position.Y += speed * ((GetWorldPosition().Y > position.Y) ? -1 : 1);
            // Clamps position.Y between 0 and 256, each less the origin Y.
            this.position.Y = Math.Min(Math.Max(this.position.Y, -GetOrigin().Y), 256 - GetOrigin().Y);
        }

        public override void Update(GameScreen scene)
        {
            base.Update(scene);

            // Guns update in every state, so an animation or rapid burst that has already started
            // keeps running after the state changes.
            for (int i = 0; i < this.weapons.Length; i++)
                this.weapons[i].UpdateWeapon(this, scene);
            switch (this.state)
            {
                case BossState.Intro:
                    // No hitbox during the descent. Once Y passes 32 the boss enters Attack at the
                    // Shoot phase, so its first action when timerAttack expires is to fire.
                    this.hitbox = new Rectangle();
                    this.position.Y += speed;
                    if (this.position.Y > 8 * 4)
                    {
                        RoundPosition();
                        this.state = BossState.Attack;
                        this.attack = AttackPhase.Shoot;
                    }
                    break;
                case BossState.Attack:
                    // With both guns gone the attack loop ends; returning here skips the hitbox
                    // rotation for this update.
                    if (this.weapons[0].IsDestroyed() && this.weapons[1].IsDestroyed())
                    {
                        this.state = BossState.Special;
                        return;
                    }

                    this.timerAttack.Tick();
                    // Move and Wait only change phase here. Animate and Shoot act further down,
                    // after the hitbox has been set.
                    switch (this.attack)
                    {
                        case AttackPhase.Move:
                            // Follows the leader horizontally only while the boss is not already
                            // above it.
                            if (!IsOverPlayer(scene.Leader.GetBounds()))
                                MoveX(scene.Leader.GetWorldPosition());
                            if (!this.timerAttack.IsRunning())
                            {
                                this.attack = AttackPhase.Animate;
                                this.timerAttack.Start();
                            }
                            break;
                        case AttackPhase.Wait:
                            if (!this.timerAttack.IsRunning())
                            {
                                this.attack = AttackPhase.Move;
                                this.timerAttack.Start();
                            }
                            break;
                    }

                    // Moves the vulnerable spot one slot per update. On the body slot the body
                    // hitbox is used, and the return skips the Animate and Shoot step for this
                    // update.
                    SelectWeapon();
                    if (this.hitboxIndex > this.weapons.Length - 1)
                    {
                        ClearHitbox();
                        return;
                    }
                    SetHitbox(this.weapons[this.hitboxIndex]);

                    if (!this.timerAttack.IsRunning())
                    {
                        // Animate picks a gun and starts its animation, and Shoot fires the chosen
                        // gun, which does nothing if that gun is destroyed; both then restart
                        // timerAttack.
                        switch (this.attack)
                        {
                            case AttackPhase.Animate:
                                this.selectedWeapon = Rng.NextOrZero(1);
                                this.weapons[this.selectedWeapon].StartPlayback();
                                this.attack = AttackPhase.Shoot;
                                break;
                            case AttackPhase.Shoot:
                                this.weapons[this.selectedWeapon].FireWeapon(this, scene);
                                this.attack = AttackPhase.Wait;
                                break;
                        }
                        this.timerAttack.Start();
                    }
                    break;
                case BossState.Special:
                    // The body is the only hitbox here. The boss moves vertically toward the
                    // leader while above it and horizontally otherwise.
                    ClearHitbox();
                    if (IsOverPlayer(scene.Leader.GetBounds()))
                        MoveY(scene.Leader.GetWorldPosition());
                    else
                        MoveX(scene.Leader.GetWorldPosition());

                    this.timerSpecial.Tick();
                    if (!this.timerSpecial.IsRunning())
                    {
                        scene.AddEnemy(CreateFollowUp());
                        this.timerSpecial.Start();
                    }
                    break;
                case BossState.Dead:
                    // Rises 4 pixels per update with no hitbox; scene.Advance is called on every
                    // update once Y is below -160.
                    this.hitbox = new Rectangle();
                    this.position.Y -= 4;
                    if (this.position.Y < -40 * 4)
                        scene.Advance();
                    break;
            }
        }

        /// <summary>
        /// Damage reaches the body only in Special: the fifth hit sets Dead, and earlier hits flash
        /// the overlay for two draws. In other states the hit goes to the gun whose hitbox is
        /// current, and it has no effect when hitboxIndex is on the body slot.
        /// </summary>
        public override void Kill()
        {
            if (this.state == BossState.Special)
            {
                this.health--;
                if (this.health == 0)
                    this.state = BossState.Dead;
                else
                    this.hasBeenHit = 2;
            }
            else if (this.hitboxIndex < this.weapons.Length)
                this.weapons[this.hitboxIndex].TakeDamage();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Guns are drawn around the boss origin before the body, so the body covers them; the
            // hit overlay comes last and counts hasBeenHit down once per Draw.
            for (int i = 0; i < this.weapons.Length; i++)
                this.weapons[i].DrawAt(spriteBatch, this.position + GetOrigin());
            base.Draw(spriteBatch);

            if (this.hasBeenHit > 0)
            {
                SpriteExtensions.DrawTexture(spriteBatch, this.hit, GameScreen.RenderPos + this.position, SpriteEffects.None, null, null, 1f, 0f);
                this.hasBeenHit--;
            }
        }

        /// <summary>
        /// Holds a list of offsets. HasFrame checks only the upper bound, so an index past the end
        /// reads as a missing frame.
        /// </summary>
        private class Animation
        {
            private List<Vector2> frames;

            public bool HasFrame(int i) { return i < this.frames.Count; }

            public Vector2 GetFrame(int i) { return this.frames[i]; }

            public Animation(List<Vector2> frames)
            {
                this.frames = frames;
            }
        }

        /// <summary>
        /// Stores animations in pairs: each AddAnimation appends the forward path at an even index
        /// and its reverse at the next odd index. After two calls, indices 0 and 1 are the first
        /// path forward and back, and 2 and 3 are the second.
        /// </summary>
        private class AnimationSet
        {
            private bool mirrored;
            private List<Animation> animations;

            public bool GetMirrored() { return this.mirrored; }

            private void SetMirrored(bool mirrored) { this.mirrored = mirrored; }

            public int GetAnimationCount() { return this.animations.Count; }

            public bool HasFrameAt(int animationIndex, int frameIndex) { return this.animations[animationIndex].HasFrame(frameIndex); }

            public Vector2 GetFrameAt(int animationIndex, int frameIndex) { return this.animations[animationIndex].GetFrame(frameIndex); }

            public AnimationSet(bool mirrored)
            {
                this.animations = new List<Animation>();
                SetMirrored(mirrored);
            }

            public void AddAnimation(List<Vector2> frames)
            {
                // Mirroring rewrites the caller's list in place, mapping x to 4 - x, so (135, 54)
                // becomes (-131, 54); the reversed copy is built afterwards and is mirrored too.
                if (this.GetMirrored())
                {
                    for (int i = 0; i < frames.Count; i++)
                        frames[i] = new Vector2(-frames[i].X + 4, frames[i].Y);
                }
                this.animations.Add(new Animation(frames));

                List<Vector2> reversedFrames = new List<Vector2>(frames);
                reversedFrames.Reverse();
                this.animations.Add(new Animation(reversedFrames));
            }
        }

        /// <summary>
        /// A ball sprite following its own AnimationSet. ShowFrame leaves the position unchanged
        /// when the frame is missing, so a shorter path holds its last point while the gun's longer
        /// one continues.
        /// </summary>
        private class BossBall : SceneObject
        {
            private AnimationSet animationSet;

            public AnimationSet GetAnimationSet() { return this.animationSet; }

            private void SetAnimationSet(AnimationSet animationSet) { this.animationSet = animationSet; }

            public BossBall(bool inverse)
            {
                LoadTexture("Enemies/Boss/Ball");
                SetAnimationSet(new AnimationSet(inverse));
            }

            public void ResetFrame() { ShowFrame(0, 0); }

            public void ShowFrame(int animationIndex, int frameIndex)
            {
                if (GetAnimationSet().HasFrameAt(animationIndex, frameIndex))
                    this.position = GetAnimationSet().GetFrameAt(animationIndex, frameIndex);
            }
        }

        /// <summary>
        /// Progress along the gun's path is kept in animationIndex: 0 or 1 at the start, 2 or 3
        /// where the two segments join, and 4 at the end. The index is even after a forward segment
        /// and odd after a backward one.
        /// </summary>
        private abstract class BossWeapon : SceneObject
        {
            private int health;

            public bool IsDestroyed() { return this.health == 0; }

            private BossBall[] balls;

            /// <summary>
            /// With v as the boss origin, this gives the gun's top-left as DrawAt places it
            /// relative to the boss position, plus 8.
            /// </summary>
            public int GetHitboxX(Vector2 v) { return (int)this.position.X + (int)v.X - (int)GetOrigin().X + 8; }

            public int GetHitboxY(Vector2 v) { return (int)this.position.Y + (int)v.Y - (int)GetOrigin().Y + 8; }

            private int hasBeenHit;

            private int animationIndex;
            private int frameIndex;
            private bool playing;
            private AnimationSet animations;

            private Texture2D destroyed;

            public BossWeapon(int number, bool inverse)
            {
                // Mirroring is number == 1, flipped by inverse, so the two guns always mirror
                // opposite ways.
                bool inv = (number == 1);
                if (inverse)
                    inv = !inv;
                LoadTexture("Enemies/Boss/Weapon" + number.ToString());

                this.destroyed = ContentLoader.Load<Texture2D>("Textures/Enemies/Boss/WeaponDestroyed", false);

                this.health = 4;
                this.animations = new AnimationSet(inv);
                // The first segment ends at (122, 51), where the second begins, so the two join
                // into one path; the same holds for each ball's pair.
                this.animations.AddAnimation(new List<Vector2> { new Vector2(135, 54), new Vector2(134, 50), new Vector2(133, 46), new Vector2(131, 48), new Vector2(128, 49), new Vector2(125, 50), new Vector2(122, 51) });
                this.animations.AddAnimation(new List<Vector2> { new Vector2(122, 51), new Vector2(118, 62), new Vector2(112, 72), new Vector2(101, 83), new Vector2(88, 93), new Vector2(82, 99), new Vector2(74, 103), new Vector2(67, 107), new Vector2(60, 111) });
                ResetFrame();

                // Each ball has a 3-frame and a 9-frame segment, so during the gun's 7-frame first
                // segment the balls hold their third point.
                this.balls = new BossBall[3];
                this.balls[0] = new BossBall(inv);
                this.balls[0].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(115, 33), new Vector2(116, 27), new Vector2(118, 22) });
                this.balls[0].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(118, 22), new Vector2(114, 33), new Vector2(109, 43), new Vector2(100, 54), new Vector2(88, 63), new Vector2(82, 69), new Vector2(75, 73), new Vector2(67, 77), new Vector2(60, 81) });
                this.balls[1] = new BossBall(inv);
                this.balls[1].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(90, 17), new Vector2(91, 11), new Vector2(94, 5) });
                this.balls[1].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(94, 5), new Vector2(90, 13), new Vector2(87, 22), new Vector2(83, 30), new Vector2(77, 36), new Vector2(75, 41), new Vector2(69, 44), new Vector2(65, 48), new Vector2(60, 51) });
                this.balls[2] = new BossBall(inv);
                this.balls[2].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(63, 5), new Vector2(63, 2), new Vector2(64, 0) });
                this.balls[2].GetAnimationSet().AddAnimation(new List<Vector2> { new Vector2(64, 0), new Vector2(63, 3), new Vector2(63, 6), new Vector2(62, 9), new Vector2(61, 11), new Vector2(60, 14), new Vector2(59, 17), new Vector2(57, 19), new Vector2(56, 22) });

                foreach (BossBall ball in this.balls)
                    ball.ResetFrame();
            }

            private void ResetFrame() { ShowFrame(0, 0); }

            /// <summary>
            /// A frame past the end stops playback. After a forward segment the index moves to the
            /// next pair's forward slot (0 to 2, or 2 to 4), while a finished backward segment
            /// keeps its odd index.
            /// </summary>
            private void ShowFrame(int animationIndex, int frameIndex)
            {
                if (this.animations.HasFrameAt(animationIndex, frameIndex))
                    this.position = this.animations.GetFrameAt(animationIndex, frameIndex);
                else
                {
                    this.playing = false;
                    if (animationIndex % 2 == 0)
                    {
                        this.animationIndex++;
                        if (this.animationIndex % 2 == 1)
                            this.animationIndex++;
                    }
                }
            }

            public virtual void UpdateWeapon(Boss boss, GameScreen scene)
            {
                // Balls take the frame before the gun does, because the gun's ShowFrame can change
                // animationIndex when its segment ends, and the balls must read the index the
                // segment started with.
                if (this.playing)
                {
                    foreach (BossBall ball in this.balls)
                        ball.ShowFrame(this.animationIndex, this.frameIndex);
                    ShowFrame(this.animationIndex, this.frameIndex);
                    this.frameIndex++;
                }
            }

            public virtual void FireWeapon(Boss boss, GameScreen scene) { }

            /// <summary>
            /// Tries random directions until one starts a segment. At the start only forward
            /// succeeds and at the end only backward does, so the gun wanders along its path one
            /// segment per call. The loop does not run if a segment is already playing.
            /// </summary>
            public void StartPlayback()
            {
                while (!this.playing)
                {
                    if (Rng.NextBool())
                        StepForward();
                    else
                        StepBackward();
                }
            }

            /// <summary>
            /// From an odd index it first moves to the even index of the same pair, then plays only
            /// from 0 or 2; at index 4 it does nothing.
            /// </summary>
            public void StepForward()
            {
                if (!this.playing)
                {
                    if (this.animationIndex % 2 == 1)
                        this.animationIndex--;
                    if (this.animationIndex < this.animations.GetAnimationCount() - 1)
                    {
                        this.playing = true;
                        this.frameIndex = 0;
                    }
                }
            }

            /// <summary>
            /// From index 4 it plays 3, the second segment reversed; from 2 or 3 it plays 1; at 0
            /// or 1 it does nothing.
            /// </summary>
            public void StepBackward()
            {
                if (!this.playing)
                {
                    if (this.animationIndex > 1)
                    {
                        this.playing = true;
                        this.frameIndex = 0;
                        this.animationIndex--;
                        if (this.animationIndex % 2 == 0)
                            this.animationIndex--;
                    }
                }
            }

            /// <summary>
            /// The fourth hit swaps in the destroyed sprite, and earlier hits set a two-draw flash;
            /// hits on a destroyed gun are ignored.
            /// </summary>
            public void TakeDamage()
            {
                if (!IsDestroyed())
                {
                    this.health--;
                    if (this.health == 0)
                        this.texture = this.destroyed;
                    else
                        this.hasBeenHit = 2;
                }
            }

            public override void DrawAt(SpriteBatch spriteBatch, Vector2 scenePos)
            {
                foreach (BossBall ball in this.balls)
                    ball.DrawAt(spriteBatch, scenePos - GetOrigin());

                base.DrawAt(spriteBatch, scenePos - GetOrigin());

                // The flash draws the gun a second time with additive blending, which needs its
                // own batch; the batch is then reopened with Deferred sort, default blend and
                // PointClamp for the draws that follow.
                if (this.hasBeenHit > 0)
                {
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.PointClamp);
                    SpriteExtensions.DrawTexture(spriteBatch, this.texture, GameScreen.RenderPos + (scenePos - GetOrigin()) + this.position, SpriteEffects.None, null, null, 1f, 0f);
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp);
                    this.hasBeenHit--;
                }
            }
        }

        /// <summary>
        /// FireWeapon loads a counter of 12. Each update while it is positive spawns a cloud
        /// whenever it is a multiple of 3, giving shots at 12, 9, 6 and 3: four clouds over twelve
        /// updates.
        /// </summary>
        private class RapidGun : BossWeapon
        {
            private int shootRapid;
            private const int shootDelay = 3;

            public RapidGun(bool inverse) : base(1, inverse) { }

            public override void UpdateWeapon(Boss boss, GameScreen scene)
            {
                base.UpdateWeapon(boss, scene);
                if (this.shootRapid > 0)
                {
                    if (this.shootRapid % shootDelay == 0)
                        scene.AddProjectile(new Cloud(boss.GetWorldPosition() + this.position, 0));
                    this.shootRapid--;
                }
            }

            public override void FireWeapon(Boss boss, GameScreen scene)
            {
                if (!IsDestroyed())
                    this.shootRapid = shootDelay * 4;
            }
        }

        /// <summary>
        /// Fires four clouds at once from the gun position, with second arguments -3, -1, 1 and 3;
        /// the outer two start 16 and 8 pixels up.
        /// </summary>
        private class SpreadGun : BossWeapon
        {
            public SpreadGun(bool inverse) : base(2, inverse) { }

            public override void FireWeapon(Boss boss, GameScreen scene)
            {
                if (!IsDestroyed())
                {
                    scene.AddProjectile(new Cloud(boss.GetWorldPosition() + this.position - new Vector2(0, 4 * 4), -3));
                    scene.AddProjectile(new Cloud(boss.GetWorldPosition() + this.position, -1));
                    scene.AddProjectile(new Cloud(boss.GetWorldPosition() + this.position, 1));
                    scene.AddProjectile(new Cloud(boss.GetWorldPosition() + this.position - new Vector2(0, 2 * 4), 3));
                }
            }
        }
    }
}
