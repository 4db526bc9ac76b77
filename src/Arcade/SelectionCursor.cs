/*
 * Draws the controls image at a fixed height of 305, plus a blinking red circle over the part that
 * matches the selected binding row. MoveTo is meant to be called every frame: it advances the
 * blink timer and picks the circle offset for the selected item. Draw then uses that offset. Show
 * and Hide gate all drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
	internal class SelectionCursor
	{
		private Texture2D texture;

		private bool show;

		private Vector2 current;

		private Timer blinker;

		private bool blink;

		public SelectionCursor(Texture2D cursorTexture)
		{
			texture = cursorTexture;
			// A Timer given a callback starts at once and repeats, so blink flips every 15 ticks
			// and the circle is shown for 15 and hidden for 15.
			blinker = new Timer(15, ToggleBlink);
		}

		private void ToggleBlink()
		{
			blink = !blink;
		}

		public void Show()
		{
			show = true;
		}

		public void Hide()
		{
			show = false;
		}

		public void MoveTo(OptionItem item)
		{
			blinker.Tick();
			switch (item)
			{
			case OptionItem.BtnMove:
				current = new Vector2(51f, 85f);
				break;
			case OptionItem.KeyUp:
				current = new Vector2(51f, 76f);
				break;
			case OptionItem.KeyDown:
				current = new Vector2(51f, 94f);
				break;
			case OptionItem.KeyLeft:
				current = new Vector2(43f, 85f);
				break;
			case OptionItem.KeyRight:
				current = new Vector2(60f, 85f);
				break;
			case OptionItem.KeyShoot:
			case OptionItem.BtnShoot:
				current = new Vector2(108f, 89f);
				break;
			default:
				// A zero offset doubles as "no circle", so Draw skips it.
				current = Vector2.Zero;
				break;
			}
		}

		public void Draw(SpriteBatch spriteBatch, int x)
		{
			if (show)
			{
				// Offsets are measured from this adjusted x, and the texture itself is drawn 33 px
				// to its left.
				x = x - texture.Width / 2 + 12;
				SpriteExtensions.DrawTexture(spriteBatch, texture, new Vector2(x - 33, 305f));
				if (blink && current != Vector2.Zero)
				{
					ShapeDrawing.DrawCircle(spriteBatch, x + current.X, 305f + current.Y, 12f, 12, Color.Red, 3);
				}
			}
		}
	}
}
