/*
 * Counts the stage bonus into the total score on the end-of-stage screen, then starts the next
 * stage. After a short start delay, each Update raises score and shown bonus by the same step
 * until the target set in the constructor is reached, while the background cycles and a star
 * falls. Confirming settles the score, bumps the level, resets bonus and multiplier, and passes
 * the same stats to the engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    class SummaryScreen : ScreenBase {
        private Texture2D[] backgrounds;
        /// <summary>
        /// The integer part picks one of the three backgrounds.
        /// </summary>
        private float backgroundIndex;
        private Texture2D girls;
        private Texture2D HUD;
        private const int starStart = -96;
        private Texture2D star;
        private Vector2 starPosition;
        private PlayerState stats;
        private int target;
        private Timer timerBegin;

        public SummaryScreen(MainGame engine, PlayerState stats) : base(engine) {
            Name = "summary";
            this.stats = stats;
            // The target already includes the bonus, which is zeroed so it can be counted back up;
            // score 500 and bonus 150 give target 650 and a shown bonus of 0.
            target = this.stats.score + this.stats.bonus;
            this.stats.bonus = 0;
            // For a quarter of Program.FPS ticks, Update only animates the background.
            timerBegin = new Timer(Program.FPS / 4, null);
            timerBegin.Start();
        }

        protected override void LoadContent() {
            backgrounds = new Texture2D[3];
            var contentPath = "Textures/Menu/Summary/";
            for (var index = 0; index < 3; index++) {
                backgrounds[index] = ContentLoader.Load<Texture2D>($"{contentPath}Hearts{index + 1}", false);
            }

            girls = ContentLoader.Load<Texture2D>($"{contentPath}Girls", false);
            HUD = ContentLoader.Load<Texture2D>($"{contentPath}HUD", false);
            star = ContentLoader.Load<Texture2D>($"{contentPath}Star", false);
            // Needs star loaded, since the spawn range uses its width.
            ResetStarPosition();
            base.LoadContent();
        }

        private void ResetStarPosition() {
            starPosition = new Vector2(Rng.NextRange(star.Width, WindowHost.Width - star.Width * 2), starStart);
        }

        /// <summary>
        /// Steps shrink as the gap closes and never exceed it, so the score lands exactly on
        /// target: from 500 to 650, gap 150 steps 123, then gap 27 steps 12 twice, then 1 three
        /// times.
        /// </summary>
        private int CalculateScoreIncrement() {
            var scoreDifference = target - stats.score;
            if (scoreDifference < 12) {
                return 1;
            }

            if (scoreDifference < 123) {
                return 12;
            }

            return 123;
        }

        public override void Update() {
            // At 0.33 per update each background lasts about three updates; reaching index 3 wraps
            // back to 0.
            backgroundIndex += 0.33f;
            if ((int)backgroundIndex > backgrounds.Length - 1) {
                backgroundIndex = 0;
            }

            timerBegin.Tick();
            if (timerBegin.IsRunning()) {
                return;
            }

            // The star falls one window height in about 3 * Program.FPS updates before respawning
            // above the top.
            starPosition.Y += WindowHost.Height / (3 * Program.FPS);
            if (starPosition.Y > WindowHost.Height) {
                ResetStarPosition();
            }

            if (stats.score < target) {
                // Both calls see the same gap, since the bonus does not change it, so the bonus
                // climbs back to its original amount.
                stats.bonus += CalculateScoreIncrement();
                stats.score += CalculateScoreIncrement();
            }

            // Confirming before the count-up ends still jumps the score to the target.
            if (InputManager.IsConfirmPressed(InputManager.Mouse.IsOnScreen)) {
                stats.level++;
                if (stats.score < target) {
                    stats.score = target;
                }

                stats.bonus = 0;
                stats.multiplier = 1;
                engine.ShowGame(stats);
            }
        }

        public override void Draw() {
            GraphicsDevice.SetRenderTarget(this);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, SamplerState.PointClamp, null, null);
            spriteBatch.DrawTexture(backgrounds[(int)backgroundIndex], null, SpriteEffects.None, null, null, 1f, 0f);
            spriteBatch.DrawTexture(star, starPosition, SpriteEffects.None, null, null, 1f, 0f);
            spriteBatch.DrawTexture(girls, new Vector2(241, 77), SpriteEffects.None, null, null, 1f, 0f);
            spriteBatch.DrawTexture(HUD, new Vector2(52, 461), SpriteEffects.None, null, null, 1f, 0f);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "Well done girls!  Stage clear.", new Vector2(WindowHost.Center - 8, 312), TextAlignment.TopCenter, Palette.Black, null, null, null, null, 0);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "Power Bonus:", new Vector2(173, 352), TextAlignment.TopLeft, Palette.Black, null, null, null, null, 0);
            // Six zero-padded digits, so 650 shows as 000650.
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, stats.bonus.ToString("000000"), new Vector2(401, 346), TextAlignment.TopLeft, Palette.Black, null, null, null, null, 0);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "Total Score:", new Vector2(173, 388), TextAlignment.TopLeft, Palette.Black, null, null, null, null, 0);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, stats.score.ToString("000000"), new Vector2(401, 382), TextAlignment.TopLeft, Palette.Black, null, null, null, null, 0);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDText, "Press SELECT to continue...", new Vector2(WindowHost.Center - 5, 428), TextAlignment.TopCenter, Palette.Black, null, null, null, null, 0);
            spriteBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }
    }
}
