/*
 * Plays stages and exercises their rules. Some tests press keys; others change the stage's private
 * state directly and step actors by hand on the game thread. The helpers read and write
 * GameScreen's entities, girls, stats and spawn fields by reflection. QuietStage empties a stage
 * so that only the actors a test adds take part. The tests check movement and spraying, the spawn
 * data of each stage file, scoring with the multiplier, enemy moves and beams, hits and lives,
 * each power-up, the helpers, both bosses, the summary bonus and the moves from one stage to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Arcade.Tests
{
    public class PlayTests
    {
        internal static List<Actor> Entities(GameScreen stage) => (List<Actor>)Host.Field(stage, "entities");

        internal static List<FollowerBase> Girls(GameScreen stage) => (List<FollowerBase>)Host.Field(stage, "girls");

        internal static PlayerState Stats(GameScreen stage) => (PlayerState)Host.Field(stage, "stats");

        /// <summary>
        /// The changed value is written back to the field; the test does not rely on the lambda's
        /// edit of s alone.
        /// </summary>
        internal static void SetStats(GameScreen stage, Func<PlayerState, PlayerState> change)
        {
            Host.SetField(stage, "stats", change(Stats(stage)));
        }

        /// <summary>
        /// A stage with nothing left to spawn and nothing on the field.
        /// </summary>
        internal static GameScreen QuietStage(int level, int lives = 5)
        {
            GameScreen stage = Host.Stage(level, lives);
            // All three steps run in one game-thread call, so no frame can spawn, update or hit
            // anything between them. Ending the invincibility makes hits count at once.
            Host.Do(() =>
            {
                ((List<int>)Host.Field(stage, "spawn")).Clear();
                Entities(stage).Clear();
                Host.Call(stage.Leader, "EndInvincibility");
            });
            return stage;
        }

        private static string MessageTitle(GameScreen stage)
        {
            object message = Host.Field(stage, "message");
            // Returns null while the stage shows no message.
            return message == null ? null : (string)Host.Field(message, "title");
        }

        [Fact]
        public void AStageLoadsItsLevelFileAndTheLeaderMovesAndSprays()
        {
            GameScreen stage = Host.Stage(1);
            // The freshly loaded stage is scrolling.
            Assert.True(Host.Get(() => ((LevelTileMap)Host.Field(stage, "background")).Scrolling));
            // After 12 frames, six frames of Left must carry the leader more than 10 units left.
            Host.Frames(12);
            float x = Host.Get(() => stage.Leader.GetWorldPosition().X);
            Host.Press(Keys.Left, 6);
            Assert.True(Host.Get(() => stage.Leader.GetWorldPosition().X) < x - 10);

            Host.Do(() => Entities(stage).Clear());
            Host.Press(Keys.Space);
            Host.Press(Keys.Space);
            // At most 2.5 sprays a second: the second press comes too soon.
            Assert.Single(Host.Get(() => Entities(stage).OfType<BlossomSpray>().ToList()));

            // Escape leaves the stage for the title menu.
            Host.Press(Keys.Escape);
            Host.WaitUntil(() => Host.Screen is MenuScreen);
        }

        [Fact]
        public void EachStageFileSpawnsEveryEnemyAndPowerUpType()
        {
            for (int level = 1; level <= 3; level++)
            {
                // Show is used in place of Stage, because only the spawn list is read and the
                // stage dialog need not be closed.
                GameScreen stage = Host.Show<GameScreen>(g => g.ShowGame(new PlayerState(level, 0, 1, 5, true)));
                // The list is copied on the game thread, so the reads below do not touch the
                // game's own list.
                List<int> spawn = Host.Get(() => new List<int>((List<int>)Host.Field(stage, "spawn")));
                // Splits the spawn list into records of six values. Integer division drops any
                // incomplete record at the end.
                var records = Enumerable.Range(0, spawn.Count / 6).Select(i => spawn.Skip(i * 6).Take(6).ToArray()).ToList();
                // Value 1 of a record is 0 for an enemy and 1 for a power-up, and value 2 is its
                // type. Each stage file must hold seven distinct enemy types and five distinct
                // power-up types.
                Assert.Equal(7, records.Where(r => r[1] == 0).Select(r => r[2]).Distinct().Count());
                Assert.Equal(5, records.Where(r => r[1] == 1).Select(r => r[2]).Distinct().Count());
                // At least one enemy record of type 2 must have its sixth value above 128.
                Assert.Contains(records, r => r[1] == 0 && r[2] == 2 && r[5] > 128);
            }
        }

        [Fact]
        public void ASprayKillsAnEnemyForItsScoreTimesTheMultiplierAndASpawnerLeavesACookie()
        {
            GameScreen stage = QuietStage(1);
            Enemy amoeba = null;
            Host.Do(() =>
            {
                // With the multiplier at 2, a spray placed on the amoeba kills it for a score of
                // 200, twice the amoeba's score. It also leaves exactly one cookie.
                SetStats(stage, s => { s.multiplier = 2; return s; });
                amoeba = new AmoebaEnemy(5, 3, 'D' + 128);
                stage.AddEnemy(amoeba);
                stage.AddProjectile(new BlossomSpray(amoeba.GetWorldPosition()));
            });
            Host.WaitUntil(() => amoeba.IsRemoved());
            Assert.Equal(200, Host.Get(() => Stats(stage).score));
            Assert.Single(Host.Get(() => Entities(stage).OfType<CookiePowerUp>().ToList()));
        }

        [Fact]
        public void EveryEnemyMovesItsOwnWayAndTheShootersFireTheirBeams()
        {
            GameScreen stage = QuietStage(1);
            // Runs a single Update of an enemy and returns how far the enemy moved.
            Vector2 Step(Enemy enemy)
            {
                Vector2 start = enemy.GetWorldPosition();
                enemy.Update(stage);
                return enemy.GetWorldPosition() - start;
            }
            void Near(Vector2 expected, Vector2 actual)
            {
                // Allows 0.01 of rounding error between the expected and the actual step.
                Assert.True(Vector2.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");
            }
            Host.Do(() =>
            {
                Near(new Vector2(0, 3.9f), Step(new RockEnemy(3, 0)));
                Near(new Vector2(-4, 0), Step(new MeatEnemy(0, 2, 1)));
                Near(new Vector2(4, 0), Step(new MeatEnemy(0, 2, 0)));
                Near(new Vector2(0, -5.6f), Step(new BlueBotEnemy(4, 0)));
                Near(new Vector2(0, 4.7f), Step(new GreenBotEnemy(4, 0)));
                Vector2 drill = Step(new DrillBot(6, 0));
                // The drill's sideways step may go either way, but it is always 2 long.
                Near(new Vector2(Math.Sign(drill.X) * 2, 3.2f), drill);
                Near(new Vector2(1, 10), Step(new FireEnemy(0, 0)));
                Near(new Vector2(-4, 0), Vector2.Round(Step(new AmoebaEnemy(0, 3, 'A'))));
                // An amoeba made with 'Z' is removed on its first update.
                var lost = new AmoebaEnemy(0, 3, 'Z');
                lost.Update(stage);
                Assert.True(lost.IsRemoved());
            });

            // Each shooter is paired with the projectile type it must fire.
            foreach (var (shooter, beam) in new (Func<Enemy>, Type)[] {
                (() => new DrillBot(6, 0), typeof(Tree)),
                (() => new BlueBotEnemy(4, 0), typeof(Mushroom)),
                (() => new GreenBotEnemy(4, 0), typeof(Rock)) })
            {
                Host.Do(() =>
                {
                    Entities(stage).Clear();
                    Enemy enemy = shooter();
                    // Two seconds of updates plus one more, run by hand within one game-thread
                    // call. The list was emptied first, so any match must be this shooter's beam.
                    for (int i = 0; i < Program.FPS * 2 + 1; i++)
                        enemy.Update(stage);
                    Assert.Contains(Entities(stage), e => e.GetType() == beam);
                });
            }
        }

        [Fact]
        public void AHitCostsALifeResetsTheMultiplierSendsTheHelpersAwayAndGivesInvincibility()
        {
            // A zero-speed rock on the leader is a hit. It costs one of the two lives, drops the
            // multiplier from 3 to 1, removes the added helper and leaves the leader invincible.
            GameScreen stage = QuietStage(1, lives: 2);
            Host.Do(() =>
            {
                SetStats(stage, s => { s.multiplier = 3; return s; });
                stage.AddGirl();
                stage.AddProjectile(new Rock(stage.Leader.GetWorldPosition(), Vector2.Zero));
            });
            Host.WaitUntil(() => Stats(stage).life == 1);
            Assert.Equal(1, Host.Get(() => Stats(stage).multiplier));
            Assert.Empty(Host.Get(() => Girls(stage)));
            Assert.True(Host.Get(() => stage.Leader.IsInvincible()));

            // While invincible nothing is lost; once it ends, the last life goes and the game is over.
            Host.Do(() => stage.HandlePlayerHit());
            Assert.Equal(1, Host.Get(() => Stats(stage).life));
            Host.Do(() =>
            {
                Host.Call(stage.Leader, "EndInvincibility");
                // A rock enemy placed 24 units back on both axes from the leader hits it once
                // invincibility has ended.
                var rock = new RockEnemy(0, 0);
                Host.SetField(rock, "position", stage.Leader.GetWorldPosition() - new Vector2(24));
                stage.AddEnemy(rock);
            });
            // Losing the last life shows the "Game over" message, and closing it returns to the
            // title menu.
            Host.WaitUntil(() => MessageTitle(stage) == "Game over");
            Host.CloseDialog(stage, "message");
            Host.WaitUntil(() => Host.Screen is MenuScreen);
        }

        [Fact]
        public void PowerUpsFallAndAddScoreMultiplierHelpersLightningOrNothing()
        {
            GameScreen stage = QuietStage(1);
            Host.Do(() =>
            {
                // A power-up checked against its own bounds always overlaps itself. The result
                // tells whether the power-up was collected.
                bool Collect(PowerUp powerUp) => powerUp.CheckCollision(stage, powerUp.GetBounds());
                SetStats(stage, s => { s.multiplier = 2; return s; });
                var cookie = new CookiePowerUp(100, 0);
                cookie.Update(stage);
                // One update moves a cookie made at 0 down by 1.6, measured past an offset of 16.
                Assert.Equal(1.6f, cookie.GetWorldPosition().Y - 16, 3);
                Assert.True(Collect(cookie));
                Assert.True(cookie.IsRemoved());
                // With the multiplier at 2, a cookie adds 1000 to the score.
                Assert.Equal(1000, Stats(stage).score);
                Collect(new MultiplierPowerUp(0, 0));
                Assert.Equal(3, Stats(stage).multiplier);
                // Three stars still leave just two helpers, Bubbles and then Buttercup.
                for (int i = 0; i < 3; i++)
                    Collect(new StarPowerUp(0, 0));
                Assert.Equal(new[] { typeof(BubblesFollower), typeof(ButtercupFollower) }, Girls(stage).Select(g => g.GetType()));
                var enemies = new Enemy[] { new RockEnemy(1, 1), new DrillBot(5, 5) };
                foreach (Enemy enemy in enemies)
                    stage.AddEnemy(enemy);
                // Lightning kills every enemy on the stage; both enemies added above are checked.
                Collect(new LightningPowerUp(0, 0));
                Assert.All(enemies, e => Assert.True((bool)Host.Field(e, "dead")));
                // The flask is collected and removed but changes neither the score nor the
                // multiplier.
                var flask = new FlaskPowerUp(0, 0);
                Assert.True(Collect(flask));
                Assert.True(flask.IsRemoved());
                Assert.Equal(1000, Stats(stage).score);
                Assert.Equal(3, Stats(stage).multiplier);
            });
        }

        [Fact]
        public void HelpersFireWithTheShootKeyCollectPowerUpsAndFlyAwayWhenHit()
        {
            // Stage 3 starts with both helpers.
            GameScreen stage = QuietStage(3);
            Assert.Equal(new[] { typeof(BubblesFollower), typeof(ButtercupFollower) }, Host.Get(() => Girls(stage).Select(g => g.GetType()).ToArray()));
            Host.Frames(3 * Program.FPS);
            // After three seconds, one Space press makes a spray appear from the leader and a Bush
            // appear too.
            Host.Press(Keys.Space);
            Assert.Contains(Host.Get(() => Entities(stage)), e => e is BubbleSpray);
            Assert.Contains(Host.Get(() => Entities(stage)), e => e is Bush);

            FollowerBase bubbles = Host.Get(() => Girls(stage)[0]);
            Host.Do(() =>
            {
                Entities(stage).Clear();
                Vector2 at = bubbles.GetWorldPosition();
                // Something is spawned just back from Bubbles. The score reaching 500 shows it was
                // collected.
                stage.SpawnAt(at - new Vector2(16));
            });
            Host.WaitUntil(() => Stats(stage).score == 500);
            // A rock on Bubbles removes her, and only one helper is left.
            Host.Do(() => stage.AddProjectile(new Rock(bubbles.GetWorldPosition(), Vector2.Zero)));
            Host.WaitUntil(() => bubbles.IsRemoved() && Girls(stage).Count == 1);
        }

        private static object BossField(Boss boss, string name) => Host.Field(boss, name);

        /// <summary>
        /// Calls IsDestroyed on weapon i of the boss's weapons array.
        /// </summary>
        private static bool WeaponDestroyed(Boss boss, int i) => (bool)Host.Call(((Array)BossField(boss, "weapons")).GetValue(i), "IsDestroyed");

        [Fact]
        public void TheBossDescendsFiresLosesItsWeaponsChasesAndLeavesForTheSummary()
        {
            // The 99 lives keep the boss's attacks from ending the game during the test.
            GameScreen stage = QuietStage(1, lives: 99);
            // Scrolled to the end with no enemy left, the boss comes.
            Host.Do(() => Host.SetField(Host.Field(stage, "background"), "scrolling", false));
            Host.WaitUntil(() => Entities(stage).OfType<FuzzyBoss>().Any());
            Boss boss = Host.Get(() => Entities(stage).OfType<FuzzyBoss>().Single());
            Host.WaitUntil(() => BossField(boss, "state").ToString() == "Attack", 60);
            Host.WaitUntil(() => Entities(stage).OfType<Cloud>().Any(), 60);

            for (int weapon = 0; weapon < 2; weapon++)
            {
                // w holds the weapon this wait is for.
                int w = weapon;
                Host.WaitUntil(() =>
                {
                    // Each check hits the boss only while the hitbox on that weapon is active and
                    // the weapon is still intact. The wait repeats frame by frame until the weapon
                    // is destroyed.
                    if ((int)BossField(boss, "hitboxIndex") == w && !WeaponDestroyed(boss, w))
                        boss.Kill();
                    return WeaponDestroyed(boss, w);
                });
            }
            object destroyedWeapon = Host.Get(() => ((Array)BossField(boss, "weapons")).GetValue(0));
            // A destroyed weapon is drawn with its destroyed texture.
            Assert.Same(Host.Field(destroyedWeapon, "destroyed"), Host.Field(destroyedWeapon, "texture"));

            Host.WaitUntil(() => BossField(boss, "state").ToString() == "Special");
            Host.WaitUntil(() => Entities(stage).OfType<MeatEnemy>().Any());
            // In the Special phase, five kills put the boss in its Dead state. The game then moves
            // to the summary.
            for (int hit = 0; hit < 5; hit++)
                Host.Do(() => boss.Kill());
            Assert.Equal("Dead", Host.Get(() => BossField(boss, "state").ToString()));
            Host.WaitUntil(() => Host.Screen is SummaryScreen, 60);
        }

        [Fact]
        public void StageTwoEndsOnTheSummaryWhoseBonusCountsIntoTheScoreAndGoesOnToStageThree()
        {
            GameScreen stage = QuietStage(2, lives: 3);
            Host.Do(() =>
            {
                // With the score at 1000 and the scroll stopped on an empty stage, stage 2 ends on
                // the summary.
                SetStats(stage, s => { s.score = 1000; return s; });
                Host.SetField(Host.Field(stage, "background"), "scrolling", false);
            });
            Host.WaitUntil(() => Host.Screen is SummaryScreen);
            SummaryScreen summary = Host.Get(() => (SummaryScreen)Host.Screen);
            Host.WaitUntil(() => ((PlayerState)Host.Field(summary, "stats")).bonus > 0);
            // The summary counts its bonus into the score up to 12920, an added 11920 over the
            // 1000 at the start.
            Host.WaitUntil(() => ((PlayerState)Host.Field(summary, "stats")).score == 12920, 60);
            Host.Press(Keys.Enter);
            Host.WaitUntil(() => Host.Screen is GameScreen && !Host.Screen.IsLoadingContent);
            PlayerState next = Host.Get(() => Stats((GameScreen)Host.Screen));
            // Enter starts stage 3 with the final score and the same three lives.
            Assert.Equal((3, 12920, 3), (next.level, next.score, next.life));
        }

        [Fact]
        public void StageThreesBossEndsTheGameWithTheEnd()
        {
            GameScreen stage = QuietStage(3);
            Host.Do(() => Host.SetField(Host.Field(stage, "background"), "scrolling", false));
            Host.WaitUntil(() => Entities(stage).OfType<HimBoss>().Any());
            Boss boss = Host.Get(() => Entities(stage).OfType<HimBoss>().Single());
            // Forces the boss into Dead by parsing the name with the boss's own state enum type.
            // Stage 3's boss then ends the game with "The End".
            Host.Do(() => Host.SetField(boss, "state", Enum.Parse(BossField(boss, "state").GetType(), "Dead")));
            Host.WaitUntil(() => MessageTitle(stage) == "The End", 60);
            Host.CloseDialog(stage, "message");
            Host.WaitUntil(() => Host.Screen is MenuScreen);
        }
    }
}
