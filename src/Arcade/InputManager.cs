using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace Arcade
{
	/// <summary>
	/// Static hub for the per-frame input devices. Initialize must run before any query or Update,
	/// because each property stays null until then.
	/// </summary>
	internal static class InputManager
	{
		static InputIcons icons;
		static KeyboardDevice keyboard;
		static MouseDevice mouse;
		static GamePadInput gamepad;

		public static InputIcons Icons {
			get { return icons; }
			private set { icons = value; }
		}

		public static KeyboardDevice Keyboard {
			get { return keyboard; }
			private set { keyboard = value; }
		}

		public static MouseDevice Mouse {
			get { return mouse; }
			private set { mouse = value; }
		}

		public static GamePadInput Gamepad {
			get { return gamepad; }
			private set { gamepad = value; }
		}

		/// <summary>
		/// Initialize Inputs
		/// </summary>
		public static void Initialize() {
			Icons = new InputIcons();
			Keyboard = new KeyboardDevice();
			Mouse = new MouseDevice();
			Gamepad = new GamePadInput();
		}

		/// <summary>
		/// Each device compares live state with the snapshot from its last Update. So this must run
		/// once per frame, after that frame's checks, or "pressed" and "released" edges are missed
		/// or repeated.
		/// </summary>
		public static void Update() {
			Keyboard.Update();
			Mouse.Update();
			Gamepad.Update();
		}

		/// <summary>
		/// True if either the rebound keyboard key or the rebound gamepad button for this action is
		/// held.
		/// </summary>
		public static bool IsHeld(ControlAction key) {
			return Keyboard.IsKeyDown(OptionsManager.keyboard[key]) || Gamepad.IsPressed(GamePadInput.GetBoundButton(key));
		}

		public static bool IsPressed(ControlAction key) {
			return Keyboard.IsKeyPressed(OptionsManager.keyboard[key]) || Gamepad.IsJustPressed(GamePadInput.GetBoundButton(key));
		}

		public static bool IsReleased(ControlAction key) {
			return Keyboard.IsKeyReleased(OptionsManager.keyboard[key]) || Gamepad.IsReleased(GamePadInput.GetBoundButton(key));
		}

		public static bool IsCancelPressed() {
			return Keyboard.IsKeyPressed(Keys.Escape) || Keyboard.IsKeyPressed(Keys.Back) || Gamepad.IsJustPressed(GamepadButton.Back);
		}

		public static bool IsConfirmPressed(bool allowMouse = false) {
			// Alt is excluded so Alt+Enter only toggles fullscreen and does not also confirm. The
			// mouse click counts only when the caller passes allowMouse.
			return !Keyboard.AnyKeyDown(Keys.LeftAlt, Keys.RightAlt) && (Keyboard.AnyKeyPressed(Keys.Enter, Keys.Space) || Gamepad.IsAnyJustPressed(GamepadButton.A, GamepadButton.Start) || IsPressed(ControlAction.Shoot) || allowMouse && Mouse.IsButtonPressed(MouseButton.Left));
		}

		public static bool IsUpPressed() {
			return Keyboard.AnyKeyPressed(Keys.Up, Keys.W) || Gamepad.IsAnyJustPressed(GamepadButton.DUp, GamepadButton.LSUp);
		}

		public static bool IsDownPressed() {
			return Keyboard.AnyKeyPressed(Keys.Down, Keys.S) || Gamepad.IsAnyJustPressed(GamepadButton.DDown, GamepadButton.LSDown);
		}

		public static bool IsRightPressed() {
			// A wheel "button" is down for the one frame in which the scroll value rose since the
			// last snapshot, so each scroll step moves one position in a menu.
			return Keyboard.AnyKeyPressed(Keys.Right, Keys.D) || Mouse.IsButtonDown(MouseButton.WheelUp) || Gamepad.IsAnyJustPressed(GamepadButton.DRight, GamepadButton.LSRight);
		}

		public static bool IsLeftPressed() {
			return Keyboard.AnyKeyPressed(Keys.Left, Keys.A) || Mouse.IsButtonDown(MouseButton.WheelDown) || Gamepad.IsAnyJustPressed(GamepadButton.DLeft, GamepadButton.LSLeft);
		}

		public static bool IsFullscreenToggled() {
			return Keyboard.IsKeyPressed(Keys.F11) || (Keyboard.IsKeyPressed(Keys.Enter) && Keyboard.AnyKeyDown(Keys.LeftAlt, Keys.RightAlt));
		}

		public static bool IsHelpPressed() {
			return Keyboard.IsKeyPressed(Keys.F1);
		}

		/// <summary>
		/// Prompts follow the device used last: gamepad labels while Gamepad.InputUsed is set,
		/// otherwise the bound key between the key bracket characters.
		/// </summary>
		public static string ButtonLabel(ControlAction key) {
			if (Gamepad.InputUsed) {
				return TextRenderer.buttonChar + OptionsManager.gamepad[key].ToString();
			} else {
				return TextRenderer.keyOpenChar + Keyboard.KeyToText(OptionsManager.keyboard[key]) + TextRenderer.keyCloseChar;
			}
		}

		/// <summary>
		/// If parsing fails, including for null or empty input, TryParse leaves the default
		/// ControlAction value (numeric 0), so a bad name reads as that action.
		/// </summary>
		public static ControlAction ParseAction(string s) {
			ControlAction temp;
			Enum.TryParse<ControlAction>(s, out temp);
			return temp;
		}

		/// <summary>
		/// Drops the first three characters of the option's name and parses the rest as an action.
		/// A name shorter than three characters makes Substring throw.
		/// </summary>
		public static ControlAction ActionFromKey(OptionItem item) {
			return ParseAction(item.ToString().Substring(3));
		}
	}

	/// <summary>
	/// Keyboard wrapper. Edge queries compare the live state with the snapshot taken at the
	/// previous Update.
	/// </summary>
	public class KeyboardDevice
	{

		/// <summary>
		/// Call this after all input checks have been made
		/// </summary>
		public void Update() {
			// Any held key switches prompts back to keyboard labels. The snapshot must be stored
			// after this check and after all of the frame's queries.
			if (InputManager.Gamepad.InputUsed && HasPressedKeys())
				InputManager.Gamepad.InputUsed = false;
			previous = Keyboard.GetState();
		}
		/// <summary>
		/// Check if specified key is being pressed
		/// </summary>
		/// <param name="key">Key to be checked</param>
		/// <returns></returns>
		public bool IsKeyDown(Keys key) {
			return Keyboard.GetState().IsKeyDown(key);
		}
		/// <summary>
		/// Check if any of the specified keys are being pressed
		/// </summary>
		/// <param name="keys">Keys to be checked</param>
		/// <returns></returns>
		public bool AnyKeyDown(params Keys[] keys) {
			// With no keys passed the result is false. Every key is still checked even after a
			// match.
			bool returnValue = false;
			foreach (Keys k in keys) {
				returnValue |= IsKeyDown(k);
			}
			return returnValue;
		}
		/// <summary>
		/// Check if specified key was being pressed in previous input check
		/// </summary>
		/// <param name="key">Key to be checked</param>
		/// <returns></returns>
		bool WasKeyDown(Keys key) {
			return previous.IsKeyDown(key);
		}
		/// <summary>
		/// Check if specified key just started being pressed
		/// </summary>
		/// <param name="key">Key to be checked</param>
		/// <returns></returns>
		public bool IsKeyPressed(Keys key) {
			// True only in the first frame a key is down. Holding the key gives false from the
			// next Update on.
			return (!WasKeyDown(key) && IsKeyDown(key));
		}
		/// <summary>
		/// Check if any of the specified keys just started being pressed
		/// </summary>
		/// <param name="keys">Keys to be checked</param>
		/// <returns></returns>
		public bool AnyKeyPressed(params Keys[] keys) {
			bool returnValue = false;
			foreach (Keys k in keys) {
				returnValue |= IsKeyPressed(k);
			}
			return returnValue;
		}
		/// <summary>
		/// Check if specified key was released
		/// </summary>
		/// <param name="key">Key to be checked</param>
		/// <returns></returns>
		public bool IsKeyReleased(Keys key) {
			return (WasKeyDown(key) && !IsKeyDown(key));
		}
		/// <summary>
		/// Check if any of the specified keys were released
		/// </summary>
		/// <param name="keys">Keys to be checked</param>
		/// <returns></returns>
		public bool AnyKeyReleased(params Keys[] keys) {
			bool returnValue = false;
			foreach (Keys k in keys) {
				returnValue |= IsKeyReleased(k);
			}
			return returnValue;
		}
		/// <summary>
		/// Check if any keys are being pressed
		/// </summary>
		/// <returns></returns>
		public bool HasPressedKeys() {
			return Keyboard.GetState().GetPressedKeys().Length != 0;
		}

		public Keys[] GetPressedKeys() {
			return Keyboard.GetState().GetPressedKeys();
		}

		/// <summary>
		/// Short labels for on-screen prompts. Any key not listed falls back to its enum name.
		/// </summary>
		public string KeyToText(Keys key) {
			switch (key) {
			case Keys.Insert:
				return "Ins";
			case Keys.PageUp:
				return "PgUp";
			case Keys.PageDown:
				return "PgDn";
			case Keys.Delete:
				return "Del";
			case Keys.Escape:
				return "Esc";
			case Keys.LeftShift:
				return "LShift";
			case Keys.RightShift:
				return "RShift";
			case Keys.LeftAlt:
				return "LAlt";
			case Keys.RightAlt:
				return "RAlt";
			case Keys.LeftControl:
				return "LCtrl";
			case Keys.RightControl:
				return "RCtrl";
			case Keys.Multiply:
				return "*";
			case Keys.Divide:
				return "/";
			case Keys.Add:
				return "+";
			case Keys.Subtract:
				return "-";

			default:
				string s = key.ToString();
				// Number row keys are named like "D5", so this returns "5". Only two-character
				// names that start with D are changed.
				if (s.Length == 2 && s.StartsWith("D")) {
					return s.Replace("D", "");
				}
				// For example, "NumPad7" becomes "Num7".
				return s.Replace("NumPad", "Num");
			}
		}
		/// <summary>
		/// Taken when the object is built, so the first frame's edges are measured against the
		/// state at creation time.
		/// </summary>
		KeyboardState previous = Keyboard.GetState();
	}

	/// <summary>
	/// Mouse wrapper. Positions are in canvas units, not in screen pixels.
	/// </summary>
	public class MouseDevice
	{

		/// <summary>
		/// Returns mouse position relative to the game window or virtual canvas
		/// </summary>
		/// <returns></returns>
		public Point Position {
			get {
				if (!OptionsManager.IsFullscreen)
					return new Point(OptionsManager.ToPixelsInverse(Mouse.GetState().Position.X), OptionsManager.ToPixelsInverse(Mouse.GetState().Position.Y));

				// In fullscreen the canvas is centred on the screen. The margin, half the screen
				// size minus the canvas half-size in pixels, is taken off before scaling back to
				// canvas units.
				return new Point(OptionsManager.ToPixelsInverse(Mouse.GetState().Position.X - (WindowHost.SystemResolution.Width / 2 - OptionsManager.ToPixels(WindowHost.Center))),
				                 OptionsManager.ToPixelsInverse(Mouse.GetState().Position.Y - (WindowHost.SystemResolution.Height / 2 - OptionsManager.ToPixels(WindowHost.Middle))));
			}
			private set { }
		}

		/// <summary>
		/// Check if mouse is within specified rectangle
		/// </summary>
		/// <param name="rect">Rectangle to be checked against (relative to the game window or virtual canvas)</param>
		/// <returns></returns>
		public bool ContainsCursor(Rectangle rect) {
			return rect.Contains(Position);
		}
		/// <summary>
		/// Check if mouse is hovering over game screen
		/// </summary>
		/// <returns></returns>
		public bool IsOnScreen {
			get { return ContainsCursor(new Rectangle(0, 0, WindowHost.Width, WindowHost.Height)); }
		}

		public bool CursorLocked {
			get { return cursorLocked; }
			set { cursorLocked = value; }
		}
		bool cursorLocked;

		/// <summary>
		/// The mouse is in use on the title screen only; every other screen locks it away.
		/// </summary>
		public bool IsActive {
			get { return !CursorLocked; }
		}

		public void Reset(bool titleScreen) {
			CursorLocked = !titleScreen;
		}

		/// <summary>
		/// Call this after all input checks have been made
		/// </summary>
		public void Update() {
			// A click or any movement switches prompts back to keyboard and mouse labels.
			if (InputManager.Gamepad.InputUsed) {
				if (AnyButtonPressed() || HasMoved())
					InputManager.Gamepad.InputUsed = false;
			}

			previous = Mouse.GetState();
		}

		/// <summary>
		/// Check if specified mouse button is being pressed
		/// </summary>
		/// <param name="button">Button to be checked</param>
		/// <returns></returns>
		public bool IsButtonDown(MouseButton button) {
			return CheckButton(Mouse.GetState(), button);
		}
		bool WasButtonDown(MouseButton button) {
			return CheckButton(previous, button);
		}
		bool CheckButton(MouseState state, MouseButton button) {
			//IF (Left button WANTED) AND (Left button pressed)
			if (button == MouseButton.Left && state.LeftButton == ButtonState.Pressed) return true;

			//IF (Right button WANTED) AND (Right button pressed)
			else if (button == MouseButton.Right && state.RightButton == ButtonState.Pressed) return true;

			//IF (Middle button WANTED) AND (Middle button pressed)
			else if (button == MouseButton.Middle && state.MiddleButton == ButtonState.Pressed) return true;

			//IF (Extra1 button WANTED) AND (Extra1 button pressed)
			else if (button == MouseButton.Extra1 && state.XButton1 == ButtonState.Pressed) return true;

			//IF (Extra2 button WANTED) AND (Extra2 button pressed)
			else if (button == MouseButton.Extra2 && state.XButton2 == ButtonState.Pressed) return true;

			//IF (WheelUp button WANTED) AND (we have scrolled forward)
			else if (button == MouseButton.WheelUp && Mouse.GetState().ScrollWheelValue > previous.ScrollWheelValue) return true;

			//IF (WheelDown button WANTED) AND (we have scrolled backward)
			else if (button == MouseButton.WheelDown && Mouse.GetState().ScrollWheelValue < previous.ScrollWheelValue) return true;
			else return false;
		}

		/// <summary>
		/// Check if specified mouse button just started being pressed
		/// </summary>
		/// <param name="button">Button to be checked</param>
		/// <returns></returns>
		public bool IsButtonPressed(MouseButton button) {
			//Scrolling wheel is special, it pretend's to be time where it's in middle range (not max nor zero ever)
			if (button == MouseButton.WheelUp || button == MouseButton.WheelDown) button = MouseButton.Middle;

			return (!WasButtonDown(button) && IsButtonDown(button));
		}


		/// <summary>
		/// Check if any of specified mouse buttons just started being pressed
		/// </summary>
		/// <param name="buttons">Buttons to be checked</param>
		/// <returns></returns>
		public bool AnyOfPressed(params MouseButton[] buttons) {
			bool returnValue = false;
			foreach (MouseButton button in buttons) {
				returnValue |= IsButtonPressed(button);
			}
			return returnValue;
		}
		/// <summary>
		/// Check if specified mouse button was released
		/// </summary>
		/// <param name="button">Button to be checked</param>
		/// <returns></returns>
		public bool IsButtonReleased(MouseButton button) {
			//Scrolling wheel is special, it pretend's to be true where it's in middle range (not max nor zero ever)
			if (button == MouseButton.WheelUp || button == MouseButton.WheelDown) button = MouseButton.Middle;

			return (WasButtonDown(button) && !IsButtonDown(button));
		}
		/// <summary>
		/// Check if any of specified buttons were released
		/// </summary>
		/// <param name="buttons">Buttons to be checked</param>
		/// <returns></returns>
		public bool AnyOfReleased(params MouseButton[] buttons) {
			bool returnValue = false;
			foreach (MouseButton button in buttons) {
				returnValue |= IsButtonReleased(button);
			}
			return returnValue;
		}
		/// <summary>
		/// Check if mouse position changed since previous input check
		/// </summary>
		/// <returns></returns>
		public bool HasMoved() {
			return (Mouse.GetState().Position != previous.Position);
		}

		/// <summary>
		/// Set mouse position relative to the game window or virtual canvas (if aspect ratio is wide)
		/// </summary>
		/// <param name="x">X coordinate of destination</param>
		/// <param name="y">Y coordinate of destination</param>
		public void MoveCursor(int x, int y) {
			// Moving the cursor would make HasMoved true on the next Update and clear
			// Gamepad.InputUsed, so the cursor is left alone while the gamepad is in use.
			if (InputManager.Gamepad.InputUsed) return;

			// This is the reverse of Position: the canvas coordinate is scaled to pixels, then
			// shifted by the margin that centres the canvas on the screen.
			if (OptionsManager.IsFullscreen)
				Mouse.SetPosition(
				    OptionsManager.ToPixels(x) + WindowHost.SystemResolution.Width / 2 - OptionsManager.ToPixels(WindowHost.Width) / 2,
				    OptionsManager.ToPixels(y) + WindowHost.SystemResolution.Height / 2 - OptionsManager.ToPixels(WindowHost.Height) / 2);
			else
				Mouse.SetPosition(OptionsManager.ToPixels(x), OptionsManager.ToPixels(y));
		}

		/// <summary>
		/// Check if any mouse buttons are being pressed
		/// </summary>
		/// <returns></returns>
		public bool AnyButtonPressed() {
			foreach (MouseButton button in Enum.GetValues(typeof(MouseButton))) {
				if (IsButtonPressed(button)) return true;
			}
			return false;
		}
		/// <summary>
		/// If no button is down this returns Left, which looks the same to the caller as a real
		/// left press.
		/// </summary>
		public MouseButton GetPressedButton() {
			foreach (MouseButton button in Enum.GetValues(typeof(MouseButton))) {
				if (IsButtonDown(button)) return button;
			}
			return MouseButton.Left;
		}

		public string ButtonName(MouseButton button) {

			switch (button) {
			case MouseButton.Left:
				return "Left mouse button";
			case MouseButton.Right:
				return "Right mouse button";
			case MouseButton.Middle:
				return "Middle mouse button";
			case MouseButton.WheelUp:
				return "Mouse wheel up";
			case MouseButton.WheelDown:
				return "Mouse wheel down";
			case MouseButton.Extra1:
				return "Extra mouse button 1";
			case MouseButton.Extra2:
				return "Extra mouse button 2";
			default:
				return "UNKNOWN MOUSE BUTTON";
			}
		}

		/// <summary>
		/// Reverse of ButtonName for the physical buttons only. The wheel names and any unknown
		/// text give MouseButton.None.
		/// </summary>
		public MouseButton ParseButton(string s) {

			switch (s) {
			case "Left mouse button":
				return MouseButton.Left;
			case "Right mouse button":
				return MouseButton.Right;
			case "Middle mouse button":
				return MouseButton.Middle;
			case "Extra mouse button 1":
				return MouseButton.Extra1;
			case "Extra mouse button 2":
				return MouseButton.Extra2;
			default:
				return MouseButton.None;
			}
		}
		/// <summary>
		/// Like the keyboard snapshot, this is first taken at creation and then refreshed by
		/// Update.
		/// </summary>
		MouseState previous = Mouse.GetState();
	}
}
