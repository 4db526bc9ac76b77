/*
 * Menu row that shows a 0 to 100 value as a bar with a percentage beside it and also serves as a
 * popup for mouse dragging. Activate runs onPress, which the page uses to open it as a popup.
 * While open, Update follows the cursor's X and closes on left-button release. Left and right step
 * the value by 10. onDrag runs after each change so the owner can read GetValue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
	internal class SliderMenuItem : MenuItem, IPopup
	{
		private Action onDrag;

		private Percentage value;

		private HealthBar bar;

		private bool _closed;

		public Percentage GetValue()
		{
			return value;
		}

		private void SetPercentage(Percentage percentage)
		{
			value = percentage;
		}

		public bool IsDone()
		{
			bool closed = _closed;
			// Cleared on read, so a close is reported only once.
			_closed = false;
			return closed;
		}

		private void SetClosed(bool closed)
		{
			_closed = closed;
		}

		public SliderMenuItem(OptionItem id, Action onPress, Action dragAction)
			: base(id, "", onPress)
		{
			bar = new HealthBar();
			onDrag = dragAction;
		}

		public override void Activate()
		{
			onPress?.Invoke();
		}

		public void Update()
		{
			if (InputManager.Mouse.IsButtonReleased(MouseButton.Left))
			{
				SetClosed(true);
				return;
			}
			// Cursor X relative to the bar start, less 1 and clamped, e.g. StartPosition.X 200 and
			// mouse X 251 gives 50.
			int position = Math.Min(Math.Max(InputManager.Mouse.Position.X - MenuScreen.StartPosition.X - 1, 0), 100);
			// onDrag fires only when the value actually changes, not on every frame.
			if ((int)GetValue() != position)
			{
				SetValue(position);
				onDrag?.Invoke();
			}
		}

		public void SetValue(int amount)
		{
			SetPercentage((Percentage)amount);
		}

		public override void MoveNext()
		{
			// Percentage clamps the result, so 95 goes to 100 and 5 goes to 0; onDrag still fires
			// when clamping leaves the value unchanged.
			SetValue(GetValue() + 10);
			onDrag?.Invoke();
		}

		public override void MovePrevious()
		{
			SetValue(GetValue() - 10);
			onDrag?.Invoke();
		}

		public override bool DrawValue(ref string text, int y, bool selected, SpriteBatch spriteBatch)
		{
			// The bar is 102 px wide and 6 px shorter than the menu font.
			bar.Draw(spriteBatch, new Rectangle(MenuScreen.StartPosition.X, y + 2, 102, TextRenderer.GetFontHeight(TextStyle.TextRole.Menu) - 6), GetValue());
			TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, ((int)GetValue()).ToString() + "%", new Vector2(MenuScreen.StartPosition.X + 110, y), TextAlignment.TopLeft, Palette.GetToggleColor(selected), null, null, null, null, 0);
			return true;
		}

		public void Draw(SpriteBatch spriteBatch)
		{
		}
	}
}
