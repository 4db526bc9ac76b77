/*
 * Turns a level's byte stream into a vertically scrolling window of tile rows. LoadLevel fills a
 * per-level texture table, pads the stream with empty rows sized from the tallest texture, and
 * reads enough rows to fill a window of SizeInTiles + offset + 1 rows. Update then moves every
 * tile by ScrollingTile.Speed. Each time a full tile height has passed, it decodes one more row,
 * drops the oldest row and tells the GameScreen which row number is due for spawning. Draw renders
 * the window, shifting row indices by the padding so the leading rows land at negative positions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Arcade {
	internal class LevelTileMap {
		/// <summary>
		/// Base row count of the window: ReadNextLine keeps SizeInTiles + offset + 1 rows, and
		/// LoadLevel reads that many before scrolling starts.
		/// </summary>
		public const int SizeInTiles = 13;

		public const int Size = 416;

		private bool scrolling;

		/// <summary>
		/// Becomes true at the end of LoadLevel and false once Update finds the stream consumed;
		/// while it is false, Update leaves the tiles in place.
		/// </summary>
		public bool Scrolling
		{
			get
			{
				return this.scrolling;
			}
			private set
			{
				this.scrolling = value;
			}
		}

		public LevelTileMap()
		{
			this.tiles = new List<List<ScrollingTile>>();
		}

		/// <summary>
		/// levelData is changed in place: padding bytes are inserted at its front and one is added
		/// at its end. Textures must be loaded before the row pass, since rows take their textures
		/// from this table.
		/// </summary>
		public void LoadLevel(GameScreen screen, List<byte> levelData, int level)
		{
			this.data = levelData;
			string text = "Textures/Level" + level.ToString() + "/";
			// Holds 64 slots indexed directly by tile bytes; slots a level does not load stay
			// null, and a level number other than 1, 2 or 3 loads none.
			this.textures = new Texture2D[64];
			switch (level)
			{
			case 1:
				// Level 1 fills slots 0 to 60, with tree images in slots 0 to 8 loaded from files
				// named by their number.
				for (int i = 0; i < 9; i++)
				{
					this.textures[i] = ContentLoader.Load<Texture2D>(text + "Tree/" + i.ToString(), false);
				}
				this.textures[9] = ContentLoader.Load<Texture2D>(text + "Sale", false);
				this.textures[10] = ContentLoader.Load<Texture2D>(text + "Mailbox", false);
				this.textures[11] = ContentLoader.Load<Texture2D>(text + "Lamp", false);
				this.textures[12] = ContentLoader.Load<Texture2D>(text + "Trash", false);
				this.textures[13] = ContentLoader.Load<Texture2D>(text + "Logo", false);
				this.textures[14] = ContentLoader.Load<Texture2D>(text + "Hole1", false);
				this.textures[15] = ContentLoader.Load<Texture2D>(text + "Hole2", false);
				this.textures[16] = ContentLoader.Load<Texture2D>(text + "Line/Horizontal", false);
				this.textures[17] = ContentLoader.Load<Texture2D>(text + "Line/Vertical", false);
				this.textures[18] = ContentLoader.Load<Texture2D>(text + "Line/Corner1", false);
				this.textures[19] = ContentLoader.Load<Texture2D>(text + "Line/Corner2", false);
				this.textures[20] = ContentLoader.Load<Texture2D>(text + "Line/Corner3", false);
				this.textures[21] = ContentLoader.Load<Texture2D>(text + "Line/Corner4", false);
				this.textures[22] = ContentLoader.Load<Texture2D>(text + "Road/Road", false);
				this.textures[23] = ContentLoader.Load<Texture2D>(text + "Road/CrossingHorizontal", false);
				this.textures[24] = ContentLoader.Load<Texture2D>(text + "Road/CrossingVertical", false);
				this.textures[25] = ContentLoader.Load<Texture2D>(text + "Road/Hole", false);
				this.textures[26] = ContentLoader.Load<Texture2D>(text + "Road/Car", false);
				this.textures[27] = ContentLoader.Load<Texture2D>(text + "Road/Horizontal", false);
				this.textures[28] = ContentLoader.Load<Texture2D>(text + "Road/Vertical", false);
				this.textures[29] = ContentLoader.Load<Texture2D>(text + "Road/Corner1", false);
				this.textures[30] = ContentLoader.Load<Texture2D>(text + "Road/Corner2", false);
				this.textures[31] = ContentLoader.Load<Texture2D>(text + "Road/Corner3", false);
				this.textures[32] = ContentLoader.Load<Texture2D>(text + "Road/Corner4", false);
				this.textures[33] = ContentLoader.Load<Texture2D>(text + "Road/Cross", false);
				this.textures[34] = ContentLoader.Load<Texture2D>(text + "Road/T1", false);
				this.textures[35] = ContentLoader.Load<Texture2D>(text + "Road/T2", false);
				this.textures[36] = ContentLoader.Load<Texture2D>(text + "Road/T3", false);
				this.textures[37] = ContentLoader.Load<Texture2D>(text + "Road/T4", false);
				this.textures[38] = ContentLoader.Load<Texture2D>(text + "Road/End", false);
				this.textures[39] = ContentLoader.Load<Texture2D>(text + "Building/House", false);
				this.textures[40] = ContentLoader.Load<Texture2D>(text + "Building/Building1", false);
				this.textures[41] = ContentLoader.Load<Texture2D>(text + "Building/Building1Tall", false);
				this.textures[42] = ContentLoader.Load<Texture2D>(text + "Building/Building1Vertical", false);
				this.textures[43] = ContentLoader.Load<Texture2D>(text + "Building/Building1BlueTall", false);
				this.textures[44] = ContentLoader.Load<Texture2D>(text + "Building/Building1BlueHorizontal", false);
				this.textures[45] = ContentLoader.Load<Texture2D>(text + "Building/Building1BlueVertical", false);
				this.textures[46] = ContentLoader.Load<Texture2D>(text + "Building/Building1BlueBig", false);
				this.textures[47] = ContentLoader.Load<Texture2D>(text + "Building/Building2", false);
				this.textures[48] = ContentLoader.Load<Texture2D>(text + "Building/Building2Horizontal", false);
				this.textures[49] = ContentLoader.Load<Texture2D>(text + "Building/Chimney", false);
				this.textures[50] = ContentLoader.Load<Texture2D>(text + "Building/Hole1", false);
				this.textures[51] = ContentLoader.Load<Texture2D>(text + "Building/Pyramid", false);
				this.textures[52] = ContentLoader.Load<Texture2D>(text + "Building/Vent", false);
				this.textures[53] = ContentLoader.Load<Texture2D>(text + "Building/Antenna", false);
				this.textures[54] = ContentLoader.Load<Texture2D>(text + "Building/Door1", false);
				this.textures[55] = ContentLoader.Load<Texture2D>(text + "Building/Door2", false);
				this.textures[56] = ContentLoader.Load<Texture2D>(text + "Building/Hole2", false);
				this.textures[57] = ContentLoader.Load<Texture2D>(text + "Building/Window", false);
				this.textures[58] = ContentLoader.Load<Texture2D>(text + "Building/WindowsBlackVertical", false);
				this.textures[59] = ContentLoader.Load<Texture2D>(text + "Building/WindowsBlackHorizontal", false);
				this.textures[60] = ContentLoader.Load<Texture2D>(text + "Building/WindowsYellow", false);
				break;
			case 2:
				// Level 2 fills slots 0 to 57, with trees in slots 0 to 6.
				for (int i = 0; i < 7; i++)
				{
					this.textures[i] = ContentLoader.Load<Texture2D>(text + "Tree/" + i.ToString(), false);
				}
				this.textures[7] = ContentLoader.Load<Texture2D>(text + "Pool", false);
				this.textures[8] = ContentLoader.Load<Texture2D>(text + "Antenna", false);
				this.textures[9] = ContentLoader.Load<Texture2D>(text + "Road/Seesaw", false);
				this.textures[10] = ContentLoader.Load<Texture2D>(text + "Road/Hopscotch1", false);
				this.textures[11] = ContentLoader.Load<Texture2D>(text + "Road/Hopscotch2", false);
				this.textures[12] = ContentLoader.Load<Texture2D>(text + "Road/Hopscotch3", false);
				this.textures[13] = ContentLoader.Load<Texture2D>(text + "Road/Road", false);
				this.textures[14] = ContentLoader.Load<Texture2D>(text + "Road/Corner1", false);
				this.textures[15] = ContentLoader.Load<Texture2D>(text + "Road/Corner2", false);
				this.textures[16] = ContentLoader.Load<Texture2D>(text + "Road/Corner3", false);
				this.textures[17] = ContentLoader.Load<Texture2D>(text + "Road/Corner4", false);
				this.textures[18] = ContentLoader.Load<Texture2D>(text + "Road/Hole", false);
				this.textures[19] = ContentLoader.Load<Texture2D>(text + "Logo", false);
				this.textures[20] = ContentLoader.Load<Texture2D>(text + "Line/Horizontal", false);
				this.textures[21] = ContentLoader.Load<Texture2D>(text + "Line/Vertical", false);
				this.textures[22] = ContentLoader.Load<Texture2D>(text + "Line/Corner1", false);
				this.textures[23] = ContentLoader.Load<Texture2D>(text + "Line/Corner2", false);
				this.textures[24] = ContentLoader.Load<Texture2D>(text + "Line/Corner3", false);
				this.textures[25] = ContentLoader.Load<Texture2D>(text + "Line/Corner4", false);
				this.textures[26] = ContentLoader.Load<Texture2D>(text + "Lake/Lake", false);
				// Lake corners 1 to 8 go to slots 27 to 34, just before the bridges at 35 and 36.
				for (int i = 0; i < 8; i++)
				{
					this.textures[27 + i] = ContentLoader.Load<Texture2D>(text + "Lake/Corner" + (i + 1).ToString(), false);
				}
				this.textures[35] = ContentLoader.Load<Texture2D>(text + "Lake/BridgeHorizontal", false);
				this.textures[36] = ContentLoader.Load<Texture2D>(text + "Lake/BridgeVertical", false);
				this.textures[37] = ContentLoader.Load<Texture2D>(text + "Lake/Lilypad", false);
				this.textures[38] = ContentLoader.Load<Texture2D>(text + "Lake/Cattail1", false);
				this.textures[39] = ContentLoader.Load<Texture2D>(text + "Lake/Cattail2", false);
				this.textures[40] = ContentLoader.Load<Texture2D>(text + "Building/House", false);
				this.textures[41] = ContentLoader.Load<Texture2D>(text + "Building/HouseBig", false);
				this.textures[42] = ContentLoader.Load<Texture2D>(text + "Building/Building1", false);
				this.textures[43] = ContentLoader.Load<Texture2D>(text + "Building/Building1Big", false);
				this.textures[44] = ContentLoader.Load<Texture2D>(text + "Building/Building2", false);
				this.textures[45] = ContentLoader.Load<Texture2D>(text + "Building/Building2Big", false);
				this.textures[46] = ContentLoader.Load<Texture2D>(text + "Building/Building3", false);
				this.textures[47] = ContentLoader.Load<Texture2D>(text + "Building/Building3Tall", false);
				this.textures[48] = ContentLoader.Load<Texture2D>(text + "Building/Building3Big", false);
				this.textures[49] = ContentLoader.Load<Texture2D>(text + "Building/Building3TallHalf", false);
				this.textures[50] = ContentLoader.Load<Texture2D>(text + "Building/Chimney", false);
				this.textures[51] = ContentLoader.Load<Texture2D>(text + "Building/Door1", false);
				this.textures[52] = ContentLoader.Load<Texture2D>(text + "Building/Door2", false);
				this.textures[53] = ContentLoader.Load<Texture2D>(text + "Building/Door3", false);
				this.textures[54] = ContentLoader.Load<Texture2D>(text + "Building/Vent", false);
				this.textures[55] = ContentLoader.Load<Texture2D>(text + "Building/WindowHorizontal", false);
				this.textures[56] = ContentLoader.Load<Texture2D>(text + "Building/WindowVertical", false);
				this.textures[57] = ContentLoader.Load<Texture2D>(text + "Building/Roof", false);
				break;
			case 3:
				// Level 3 uses only slots 0 to 11.
				this.textures[0] = ContentLoader.Load<Texture2D>(text + "Lamp", false);
				this.textures[1] = ContentLoader.Load<Texture2D>(text + "Trash", false);
				this.textures[2] = ContentLoader.Load<Texture2D>(text + "Hole1", false);
				this.textures[3] = ContentLoader.Load<Texture2D>(text + "Hole2", false);
				this.textures[4] = ContentLoader.Load<Texture2D>(text + "Line/Horizontal", false);
				this.textures[5] = ContentLoader.Load<Texture2D>(text + "Line/Vertical", false);
				this.textures[6] = ContentLoader.Load<Texture2D>(text + "Line/Corner1", false);
				this.textures[7] = ContentLoader.Load<Texture2D>(text + "Line/Corner2", false);
				this.textures[8] = ContentLoader.Load<Texture2D>(text + "Sidewalk/Middle", false);
				this.textures[9] = ContentLoader.Load<Texture2D>(text + "Sidewalk/Right", false);
				this.textures[10] = ContentLoader.Load<Texture2D>(text + "Sidewalk/Bottom", false);
				this.textures[11] = ContentLoader.Load<Texture2D>(text + "Sidewalk/BottomRight", false);
				break;
			}
			// Finds the tallest loaded texture in pixels, skipping null slots.
			for (int j = 0; j < this.textures.Length; j++)
			{
				if (this.textures[j] != null && this.textures[j].Height > this.offset)
				{
					this.offset = this.textures[j].Height;
				}
			}
			// Converts that height into the number of rows a texture reaches beyond its own: with
			// a tile size of 32, a 96-pixel texture gives 96 / 32 = 3, minus 1 = 2. Integer
			// division drops any partial row.
			this.offset /= ScrollingTile.Size;
			this.offset--;
			// Each 255 byte ends a row, so these inserts become offset empty rows ahead of the
			// level's first row.
			for (int i = 0; i < this.offset; i++)
			{
				this.data.Insert(0, byte.MaxValue);
			}
			// Closes the final row; ReadNextLine loops until it meets a 255 and indexes past the
			// list's end without one.
			this.data.Add(byte.MaxValue);
			// Fills the whole window first: with offset 2 that is 13 + 2 + 1 = 16 rows, the first
			// two being padding.
			for (int i = 0; i < LevelTileMap.SizeInTiles + this.offset + 1; i++)
			{
				this.ReadNextLine();
			}
			// With offset 2, line is 16 here, so SpawnDue gets 16 - 2 - 2 = 12; Update repeats
			// this after each new row, so the argument rises by one per row.
			screen.SpawnDue(this.line - this.offset - 2);
			this.Scrolling = true;
		}

		/// <summary>
		/// Decodes one row from dataPos. A byte of 255 ends the row, bytes from 129 to 254 move the
		/// column to 254 minus the byte, and any other byte is a texture slot placed at the current
		/// column, which then advances. For example, 250, 3, 7, 255 puts slot 3 at column 4 and
		/// slot 7 at column 5; columns that are not named hold no tile.
		/// </summary>
		private void ReadNextLine()
		{
			int column = 0;
			List<ScrollingTile> row = new List<ScrollingTile>();
			while (this.data[this.dataPos] != byte.MaxValue)
			{
				if (this.data[this.dataPos] > 128)
				{
					column = 254 - this.data[this.dataPos];
				}
				else
				{
					row.Add(new ScrollingTile(column, this.textures[this.data[this.dataPos]]));
					column++;
				}
				this.dataPos++;
			}
			// Steps past the terminator so the next call starts on the following row.
			this.dataPos++;
			this.tiles.Add(row);
			// Sliding window: once over capacity, the oldest row at index 0 is dropped, keeping
			// the list ordered oldest first.
			if (this.tiles.Count > LevelTileMap.SizeInTiles + this.offset + 1)
			{
				this.tiles.RemoveAt(0);
			}
			this.line++;
		}

		public void Update(GameScreen screen)
		{
			// Scrolls on 99 of every 100 calls: the call that brings skip to 100 only resets it to
			// 0.
			this.skip++;
			if (this.skip % 100 == 0)
			{
				this.skip = 0;
			}
			else if (this.Scrolling)
			{
				for (int i = 0; i < this.tiles.Count; i++)
				{
					for (int j = this.tiles[i].Count - 1; j >= 0; j--)
					{
						this.tiles[i][j].Scroll();
					}
				}
				// Accumulates scroll distance; reaching one tile height triggers exactly one new
				// row.
				this.moved += ScrollingTile.Speed;
				if (this.moved >= ScrollingTile.Size)
				{
					this.ReadNextLine();
					screen.SpawnDue(this.line - this.offset - 2);
					// Once dataPos reaches the end, the appended terminator has been consumed and
					// no further row exists, so scrolling stops for good.
					if (this.dataPos >= this.data.Count)
					{
						this.Scrolling = false;
					}
					// Set to zero rather than reduced by Size, so any distance past Size is
					// dropped.
					this.moved = 0f;
				}
			}
		}

		/// <summary>
		/// Each row is passed its buffer index minus offset: with offset 2, rows 0 and 1 get -2 and
		/// -1, and row 2 gets 0. Within a row, tiles are drawn from the last one added to the
		/// first.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch)
		{
			for (int i = 0; i < this.tiles.Count; i++)
			{
				for (int j = this.tiles[i].Count - 1; j >= 0; j--)
				{
					this.tiles[i][j].Draw(spriteBatch, i - this.offset);
				}
			}
		}

		/// <summary>
		/// Indexed by the tile bytes of the level stream; filled by LoadLevel.
		/// </summary>
		private Texture2D[] textures;

		/// <summary>
		/// Decoded rows, oldest first, capped by ReadNextLine at SizeInTiles + offset + 1.
		/// </summary>
		private List<List<ScrollingTile>> tiles;

		/// <summary>
		/// The caller's list, padded by LoadLevel and read forward through dataPos.
		/// </summary>
		private List<byte> data;

		/// <summary>
		/// Index of the next byte ReadNextLine decodes.
		/// </summary>
		private int dataPos;

		/// <summary>
		/// Rows read so far, padding included; SpawnDue's argument is derived from it.
		/// </summary>
		private int line;

		/// <summary>
		/// Extra rows the tallest texture spans; it sets the padding, the window size and the draw
		/// shift.
		/// </summary>
		private int offset;

		/// <summary>
		/// Distance scrolled since the last row was read, compared against ScrollingTile.Size.
		/// </summary>
		private float moved;

		/// <summary>
		/// Call counter behind Update's skipped frame; stays between 0 and 99 between calls.
		/// </summary>
		private int skip;
	}
}
