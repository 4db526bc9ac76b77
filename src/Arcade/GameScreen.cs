/*
 * Runs the playing field of a level, plus an intermission screen. GameScreen reads a level file
 * into tile bytes for the tile map and a queue of timed spawn records. Each Update then advances
 * the map, the leader, the followers and every entity, resolves collisions, and decides when a
 * boss appears, the level advances or the game ends. Score, lives, multiplier and level live in
 * one PlayerState that the HUD draws and the summary screen receives. While a ContinueDialog is
 * set, the field stays frozen. LoadingScreen draws a wait message, or a fading shade over a
 * loading picture.
 */
namespace Arcade
{
	using System.Collections.Generic;
	using System.IO;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Enemies;

	internal class GameScreen : ScreenBase
	{
		public static readonly Vector2 RenderPos = new Vector2(90, 46);

		private PlayerState stats;
		private ContinueDialog message;
		private HudPanel hud;

		private LevelTileMap background;
		private List<Actor> entities;
		/// <summary>
		/// Flat queue of spawn records, six ints each: column, data type, entity type, X, Y and
		/// status. Records stay in ascending column order because the loader appends them as it
		/// counts columns.
		/// </summary>
		private List<int> spawn;

		private BlossomPlayer blossom;
		/// <summary>
		/// Holds at most two followers; AddGirl keeps that limit.
		/// </summary>
		private List<FollowerBase> girls;

		public BlossomPlayer Leader
		{
			get { return blossom; }
			private set { blossom = value; }
		}

		/// CONSTRUCTORS
		public GameScreen(MainGame game) : base(game)
		{
			Name = "game";
			hud = new HudPanel();
			background = new LevelTileMap();
			entities = new List<Actor>();
			spawn = new List<int>();
			// Default state for a new game starting at Program.FirstLevel; the second constructor
			// replaces it with a carried-over state.
			stats = new PlayerState(Program.FirstLevel, 0, 1, 5, true);
			girls = new List<FollowerBase>();
		}

		public GameScreen(MainGame game, PlayerState data) : this(game) { stats = data; }

		private void LoadLevel()
		{
			// The file name comes from the level number, e.g. level 2 opens Level2.dat under the
			// content root.
			BinaryReader data = new BinaryReader(ContentLoader.OpenStream("Level" + stats.level + ".dat"));

			// Load data.
			List<byte> levelInput = new List<byte>();
			// True only right after a 255 byte or right after a spawn record, so a 254 counts as a
			// spawn marker only at a column boundary; anywhere else it is kept as tile data.
			bool needNextMarker = false;
			int column = 0;
			while (data.BaseStream.Position != data.BaseStream.Length)
			{
				byte nextByte = data.ReadByte();

				if (needNextMarker && nextByte == 254)
				{
					spawn.Add(column);	// Spawn time.
					// The stored byte is subtracted from 254, so 254 gives type 0 (enemy) and 253
					// gives type 1 (power-up) in SpawnDue.
					spawn.Add(254 - data.ReadByte());	// Data type.
					spawn.Add(data.ReadByte());	// Entity type.
					spawn.Add(data.ReadInt32());	// X value.
					spawn.Add(data.ReadInt32());	// Y value.
					spawn.Add(data.ReadByte());	// Status.

					// Stays true so several spawn records can follow the same column boundary.
					needNextMarker = true;
				}
				else
				{
					levelInput.Add(nextByte);
					needNextMarker = nextByte == 255;

					// Each 255 closes one column, and spawn records read after it take this count
					// as their spawn time, e.g. records after the third 255 get 3.
					if (needNextMarker) { column++; }
				}
			}
			data.Close();

			// Create level.
			background.LoadLevel(this, levelInput, stats.level);
			message = new ContinueDialog(StageName(), "Use arrow keys, and SELECT to shoot.\nTake out the waves of enemies for points.");
			// The third level starts with both followers.
			if (stats.level == 3)
			{ AddGirl(); AddGirl(); }
		}

		protected override void LoadContent()
		{
			hud.LoadTextures();
			Leader = new BlossomPlayer();
			LoadLevel();
			System.Threading.Thread.Sleep(100);
			base.LoadContent();
		}

		private string StageName()
		{
			string prefix = "Stage " + stats.level + ": ";
			switch (stats.level)
			{
				case 1: return (prefix + "To The Rescue");
				case 2: return (prefix + "Suburbs Gone Sour");
				// Levels without a name read as e.g. "Stage 3: ???".
				default: return prefix + "???";
			}
		}

		public void SpawnDue(int position)
		{
			// Pops every record whose column is at or before position, stopping at the first later
			// one; this relies on the queue being sorted by column.
			while (spawn.Count > 0 && spawn[0] <= position)
			{
				int type = spawn[1];
				switch (type)
				{
					case 0:
						switch (spawn[2])
						{
							case 0:
								// Rocks spawn one unit above the stored Y, while the other enemies
								// use Y as stored.
								entities.Add(new RockEnemy(spawn[3],spawn[4] - 1));
								break;
							case 1:
								entities.Add(new MeatEnemy(spawn[3], spawn[4], spawn[5]));
								break;
							case 2:
								entities.Add(new AmoebaEnemy(spawn[3], spawn[4], spawn[5]));
								break;
							case 3:
								entities.Add(new DrillBot(spawn[3], spawn[4]));
								break;
							case 4:
								entities.Add(new GreenBotEnemy(spawn[3], spawn[4]));
								break;
							case 5:
								entities.Add(new BlueBotEnemy(spawn[3], spawn[4]));
								break;
							case 6:
								entities.Add(new FireEnemy(spawn[3], spawn[4]));
								break;
						}
						break;
					case 1:
						switch (spawn[2])
						{
							case 0: entities.Add(new CookiePowerUp(spawn[3], spawn[4])); break;
							case 1: entities.Add(new MultiplierPowerUp(spawn[3], spawn[4])); break;
							case 2: entities.Add(new StarPowerUp(spawn[3], spawn[4])); break;
							case 3: entities.Add(new LightningPowerUp(spawn[3], spawn[4])); break;
							case 4: entities.Add(new FlaskPowerUp(spawn[3], spawn[4])); break;
						}
						break;
				}
				// Unknown type codes still consume their six ints, so the queue stays aligned on
				// record boundaries.
				spawn.RemoveRange(0, 6);
			}
		}

		/// <summary>
		/// Inserted at the front, so it is drawn beneath entities already in the list.
		/// </summary>
		public void AddEnemy(Enemy enemy)
		{ entities.Insert(0, enemy); }

		public void AddProjectile(Streak bullet)
		{
			int projectileCount = 0;
			// Sprays and clouds skip the count, which stays zero, so they are refused only if
			// Streak.MaxAmount is zero or less; other streaks are capped at MaxAmount on screen.
			if (!(bullet is SprayBase || bullet is Cloud))
			{
				foreach (var entity in entities)
				{ if (entity is Streak) { projectileCount++; } }
			}

			if (projectileCount < Streak.MaxAmount)
			{ entities.Insert(0, bullet); }
		}

		public void KillAllEnemies()
		{
			foreach (var entity in entities)
			{
				Enemy enemy = entity as Enemy;
				if (enemy != null) { enemy.Kill(); }
			}
		}

		public void AddScore(int score)
		{ stats.score += score * stats.multiplier; }

		public void IncreaseMultiplier()
		{ stats.multiplier++; }

		public void SpawnAt(Vector2 position)
		{ entities.Add(new CookiePowerUp((int)position.X, (int)position.Y)); }

		public void AddGirl()
		{
			if (girls.Count < 2)
			{
				// If Bubbles already follows, the next one is forced to Buttercup. Starting empty
				// with nextGirlIsLeft true, two calls add Bubbles then Buttercup and leave the
				// flag true.
				if (girls.Count > 0 && girls[0] is BubblesFollower)
				{ stats.nextGirlIsLeft = false; }

				if (stats.nextGirlIsLeft)
				{ girls.Add(new BubblesFollower()); }
				else { girls.Add(new ButtercupFollower()); }

				stats.nextGirlIsLeft = !stats.nextGirlIsLeft;
			}
		}

		public void HandlePlayerHit()
		{
			// Hits while invincible are ignored; otherwise a hit costs a life, resets the
			// multiplier to 1 and drops every follower.
			if (!Leader.IsInvincible())
			{
				stats.life--;
				stats.multiplier = 1;
				girls.Clear();
				Leader.ResetState();
			}
		}

		public void Advance()
		{
			// The third level is the last, so finishing it ends the game instead of showing the
			// summary.
			if (stats.level == 3)
			{ EndGame(); return; }

			engine.ShowSummary(stats);
		}

		public void EndGame()
		{
			// With zero lives, Update returns to the intro once this closing dialog is dismissed.
			stats.life = 0;
			message = new ContinueDialog("The End", "So once again, the day is saved,\nthanks to the Powerpuff Girls!\n");
		}

		public override void Update()
		{
			if(!engine.IsActive)
			{ return; }

			if (InputManager.IsFullscreenToggled())
			{ OptionsManager.ToggleFullscreen(); }

			// Help replaces any open dialog, which pauses play until it is closed.
			if (InputManager.IsHelpPressed())
			{ message = engine.Help; }

			// While a dialog is open, nothing on the field updates.
			if (message != null)
			{
				message.Update();

				if (message.ConsumeClosed())
				{
					// Closing a dialog with no lives left, whether game over or the ending, goes
					// back to the intro.
					if (stats.life <= 0)
					{ engine.ShowIntro(); return; }

					message = null;
				}
			}
			else
			{
				if (InputManager.IsCancelPressed())
				{ engine.ShowIntro(); return; }

				background.Update(this);
				Leader.Update(this);

				foreach (var girl in girls) { girl.Update(this); }

				bool enemyExist = false;
				// An indexed loop lets removed entities be dropped in place with i--, and entities
				// appended during the pass are still reached in it.
				for(int i = 0; i < entities.Count; i++)
				{
					entities[i].Update(this);

					SprayBase spray = entities[i] as SprayBase;
					if (spray != null)
					{
						// A spray kills every enemy it overlaps and never hurts the leader or
						// followers.
						foreach (var targetCheck in entities)
						{
							Enemy enemy = targetCheck as Enemy;
							if (enemy != null && spray.CheckCollision( this,
								enemy.GetBounds()))
							{ enemy.Kill(); }
						}
					}
					else
					{
						Streak streak = entities[i] as Streak;

						if (streak != null)
						{
							if (streak.CheckCollision(this, Leader.GetBounds()))
							{ HandlePlayerHit(); }

							// A streak that touches an active follower sends it away instead of
							// costing a life.
							for (int q = 0; q < girls.Count; q++)
							{
								if (girls[q].IsActive())
								{
									if (streak.CheckCollision(this, girls[q].GetBounds()))
									{ girls[q].FlyAway(); }
								}
							}
						}
						else if (entities[i].CheckCollision(this, Leader.GetBounds()))
						{ if (entities[i] is Enemy) { HandlePlayerHit(); } }
						else if (entities[i] is Enemy)
						{
							// Enemies touching the leader are caught by the branch above, so only
							// enemies that miss the leader this frame can send followers away.
							for (int q = 0; q < girls.Count; q++)
							{
								if (girls[q].IsActive())
								{
									if (entities[i].CheckCollision(this, girls[q].GetBounds()))
									{ girls[q].FlyAway(); }
								}
							}
						}
						else
						{
							for (int q = 0; q < girls.Count; q++)
							{
								// Non-enemy entities other than streaks are tested against each
								// follower; the result is discarded, so any effect happens inside
								// CheckCollision.
								entities[i].CheckCollision(this, girls[q].GetBounds());
							}
						}

					}

					// Removed enemies still count for this frame, so the level-end check fires no
					// earlier than the frame after the last enemy is gone.
					if (!enemyExist && entities[i] is Enemy) { enemyExist = true; }
					if (entities[i].IsRemoved()) { entities.RemoveAt(i--); }
				}

				// Remove unwanted stuff.
				for (int i = 0; i < girls.Count; i++)
				{
					if (girls[i].IsRemoved())
					{ girls.RemoveAt(i--); }
				}

				// Once the map stops scrolling and no enemy was seen this frame, levels 1 and 3
				// add their boss and level 2 advances; other levels do nothing here.
				if (!background.Scrolling)
				{
					switch (stats.level)
					{
						case 1:
							if (!enemyExist)
							{ entities.Add(new FuzzyBoss()); }
							break;
						case 2:
							if (!enemyExist)
							{ Advance(); }
							break;
						case 3:
							if (!enemyExist)
							{ entities.Add(new HimBoss()); }
							break;
					}
				}

				// Game over appears only when no other dialog is open.
				if (message == null && stats.life <= 0)
				{   message = new ContinueDialog("Game over", "Game over girls. You let Mojo make a\nmonkey out of you."); }
			}
		}

		public override void Draw()
		{
			// Set render target.
			GraphicsDevice.SetRenderTarget(this);
			// The background colour is picked from the palette by level number.
			GraphicsDevice.Clear(Palette.GetIndexedColor(stats.level));
			spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null,
				null, null);

			background.Draw(spriteBatch);

			// Draw order sets the layering: tiles, entities, followers, leader, HUD, then the
			// dialog on top.
			foreach (var entity in entities) { entity.Draw(spriteBatch); }
			foreach (var girl in girls) { girl.Draw(spriteBatch); }

			Leader.Draw(spriteBatch);
			hud.DrawHud(spriteBatch, stats);
			if (message != null) { message.Draw(spriteBatch); }

			spriteBatch.End();
			GraphicsDevice.SetRenderTarget(null);
		}
	}

	/// INTERMISSION INFO
	internal class LoadingScreen : ScreenBase
	{
		/// VARIABLES
		public const int Speed = 4;
		/// <summary>
		/// After StartShade, counts down from twice Speed to zero, one step per Update.
		/// </summary>
		private int shade;
		private Texture2D background;

		private bool loadSplash;

		/// PROPERTIES
		public bool HasShade
		{ get { return shade > 0; } }

		public bool IsFullyShaded
		{ get { return shade >= Speed; } }

		public bool IsLoading
		{
			get { return loadSplash; }
			private set { loadSplash = value; }
		}

		/// CONSTRUCTORS
		public LoadingScreen(MainGame game) : base(game) { }

		/// METHODS
		protected override void LoadContent()
		{
			background = ContentLoader.Load<Texture2D>("Textures/Menu/Loading", true);
			base.LoadContent();
		}

		public void BeginLoading()
		{ IsLoading = true; }

		public void StartShade()
		{ shade = Speed * 2; }

		public override void Update()
		{ if (HasShade) { shade--; } }

		public void DrawLoading(SpriteBatch spriteBatch, Vector2 position)
		{
			// Begin SpriteBatch.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null, null);

			if (IsLoading)
			{
				// Overlay alpha is 0.5 while shade is at least Speed, then fades as shade / Speed
				// / 2, e.g. shade 2 gives 0.25 and shade 1 gives 0.125.
				ShapeDrawing.DrawLineScaled(spriteBatch, position, new Vector2(OptionsManager.ToPixels(WindowHost.Width), OptionsManager.ToPixels(WindowHost.Height))
					, new Color(Palette.PinkBG, IsFullyShaded ? 0.5f : shade / (float)Speed / 2f), 0f);
			}
			// On DesktopGL the background loaded by the loading thread exists only after the first
			// frame has run, so that frame shows nothing.
			else if (background != null)
			{ SpriteExtensions.DrawTexture(spriteBatch, background, position, SpriteEffects.None, null, null, 1f, 0f); }

			spriteBatch.End();
		}

		public override void Draw()
		{
			GraphicsDevice.SetRenderTarget(this);
			GraphicsDevice.Clear(Palette.PinkBG);

			spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null, null, null);

			// The screen's own target shows the wait text while loading and the loading picture
			// otherwise.
			if (IsLoading)
			{
				TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.HUDValue, "Please wait . . .", new Vector2(WindowHost.Center, WindowHost.Middle),
					TextAlignment.MiddleCenter, Palette.PinkWhite, null, null, null, null, 0);
			}
			else
			{
				SpriteExtensions.DrawTexture(spriteBatch, background, null, SpriteEffects.None, null, null, 1f, 0f);
			}

			spriteBatch.End();
			GraphicsDevice.SetRenderTarget(null);
		}

	}
}
