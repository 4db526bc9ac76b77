/*
 * Captures one keyboard key to bind to the action that belongs to this item's id. Escape, any
 * mouse button or a fresh gamepad press ends reading with currentKey unchanged, and Commit then
 * writes that unchanged key back. A pressed key is taken only if it is not excluded and is either
 * the key already held or not bound to any action yet. Otherwise the item keeps reading on later
 * frames.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Arcade
{
	internal class KeyBindingItem : CaptureMenuItem
	{
		private List<Keys> excludeKeys;

		private Keys currentKey;

		public KeyBindingItem(OptionItem id, string text, Action onPress)
			: base(id, text, onPress)
		{
			excludeKeys = new List<Keys>
			{
				Keys.Enter,
				Keys.PrintScreen,
				Keys.NumLock,
				Keys.Scroll,
				Keys.Apps,
				Keys.LeftWindows,
				Keys.RightWindows,
				Keys.CapsLock,
				Keys.VolumeMute,
				Keys.VolumeDown,
				Keys.VolumeUp,
				Keys.F1,
				Keys.F11
			};
			// Every Keys member whose name starts with "Oem" is also excluded.
			foreach (Keys key in Enum.GetValues(typeof(Keys)))
			{
				if (key.ToString().StartsWith("Oem"))
				{
					excludeKeys.Add(key);
				}
			}
		}

		public void SetCurrentKey(Keys key)
		{
			currentKey = key;
		}

		protected override bool TryCapture()
		{
			if (InputManager.Keyboard.IsKeyPressed(Keys.Escape) || InputManager.Mouse.AnyButtonPressed() || InputManager.Gamepad.HasAnyJustPressed())
			{
				reading = false;
			}
			else if (InputManager.Keyboard.HasPressedKeys())
			{
				Keys[] pressedKeys = InputManager.Keyboard.GetPressedKeys();
				Keys key = pressedKeys[0];
				// With several keys down, RightAlt is preferred over whichever key comes first in
				// the array.
				if (pressedKeys.Length > 1 && Array.IndexOf(pressedKeys, Keys.RightAlt) > -1)
				{
					key = Keys.RightAlt;
				}
				// A rejected key leaves reading true, so TryCapture reports still capturing and
				// the popup stays open.
				if (!excludeKeys.Contains(key) && (key == currentKey || !OptionsManager.keyboard.ContainsValue(key)))
				{
					currentKey = key;
					reading = false;
					return reading;
				}
			}
			return reading;
		}

		protected override void Commit()
		{
			OptionsManager.keyboard[InputManager.ActionFromKey(GetId())] = currentKey;
		}

		protected override string GetLabel(SpriteBatch spriteBatch, int y)
		{
			// Shows "..." while waiting for a key, otherwise the bound key wrapped in the
			// renderer's key delimiters.
			return " " + ((!reading) ? $"{TextRenderer.keyOpenChar}{InputManager.Keyboard.KeyToText(currentKey)}{TextRenderer.keyCloseChar}" : "...");
		}
	}
}
