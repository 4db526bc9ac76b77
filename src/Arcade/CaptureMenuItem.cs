/*
 * Base for menu items that also act as popups capturing one input for a binding. StartReading
 * switches the item into reading mode, and the host then calls Update each frame. Once TryCapture
 * returns false, Commit stores the subclass's value, options are saved, and IsDone reports the
 * close. The default TryCapture returns false, so a bare item closes on its first Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Arcade
{
	internal abstract class CaptureMenuItem : MenuItem, IPopup
	{
		protected bool reading;

		private bool _closed;

		/// <summary>
		/// Reading clears the flag, so each close is reported exactly once.
		/// </summary>
		public bool IsDone()
		{
			bool closed = _closed;
			_closed = false;
			return closed;
		}

		private void SetClosed(bool closed)
		{
			_closed = closed;
		}

		public CaptureMenuItem(OptionItem id, string text, Action onPress)
			: base(id, text, onPress)
		{
		}

		public void StartReading()
		{
			reading = true;
		}

		protected virtual bool TryCapture()
		{
			return false;
		}

		protected virtual void Commit()
		{
		}

		public void Update()
		{
			if (!TryCapture())
			{
				Commit();
				OptionsManager.Save();
				SetClosed(true);
			}
		}

		protected virtual string GetLabel(SpriteBatch spriteBatch, int y)
		{
			return "";
		}

		public override bool DrawValue(ref string text, int y, bool selected, SpriteBatch spriteBatch)
		{
			// The subclass label is drawn 110 px right of the menu's start, beside the item text.
			TextRenderer.DrawMarkupText(spriteBatch, TextStyle.TextRole.Menu, GetLabel(spriteBatch, y), new Vector2(MenuScreen.StartPosition.X + 110, y), TextAlignment.TopLeft);
			return true;
		}

		public void Draw(SpriteBatch spriteBatch)
		{
		}
	}
}
