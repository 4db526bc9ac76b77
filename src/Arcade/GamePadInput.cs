/*
 * Tracks the first player's gamepad and turns its buttons, triggers and stick directions into one
 * set of named buttons that can be asked whether they are held, just pressed or released. Held
 * checks read the live pad state on every call. Just-pressed and released checks compare the live
 * state with the snapshot taken by the last Update, so a query only sees a change if it runs
 * before the next Update. Static helpers turn configured control actions into concrete buttons,
 * and a movement binding of a stick or the directional pad becomes its four directions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace Arcade
{
    public class GamePadInput
    {
        /// <summary>
        /// Becomes true the first time Update sees any button go down, and Update never clears it;
        /// only the public setter can reset it.
        /// </summary>
        private bool inputUsed;

        /// <summary>
        /// Snapshot from the last Update, or from construction. WasPressed and both stick
        /// properties read this rather than the live state.
        /// </summary>
        private GamePadState previous = GamePad.GetState(gamepadIndex);

        /// <summary>
        /// Dead zone for treating stick axes as buttons: an axis must go beyond plus or minus 0.2
        /// to count, so 0.15 is centred and -0.3 is pressed.
        /// </summary>
        public const float sensitivity = 0.2f;

        private const PlayerIndex gamepadIndex = PlayerIndex.One;

        public bool InputUsed
        {
            get
            {
                return this.inputUsed;
            }
            set
            {
                this.inputUsed = value;
            }
        }

        /// <summary>
        /// Comes from the last Update's snapshot, so it can lag the live state that IsPressed reads
        /// by one update.
        /// </summary>
        public Vector2 LeftStick
        {
            get
            {
                return this.previous.ThumbSticks.Left;
            }
        }

        public Vector2 RightStick
        {
            get
            {
                return this.previous.ThumbSticks.Right;
            }
        }

        public GamePadInput()
        {
        }

        public void Update()
        {
            // The edge test has to run before previous is overwritten; once previous is
            // overwritten it matches the current state and no press looks new.
            if (!this.InputUsed && this.HasAnyJustPressed())
            {
                this.InputUsed = true;
            }
            this.previous = GamePad.GetState(gamepadIndex);
        }

        /// <summary>
        /// Reads a fresh pad state on each call, so two calls in one frame can disagree if the pad
        /// changes between them.
        /// </summary>
        public bool IsPressed(GamepadButton button)
        {
            return this.IsPressed(button, GamePad.GetState(gamepadIndex));
        }

        private bool WasPressed(GamepadButton button)
        {
            return this.IsPressed(button, this.previous);
        }

        /// <summary>
        /// Face buttons, shoulders, stick clicks, Back, Start and the directional pad map to their
        /// ButtonState. Triggers count as pressed only past half travel, so 0.6 is pressed and 0.5
        /// is not.
        /// </summary>
        private bool IsPressed(GamepadButton button, GamePadState state)
        {
            switch (button)
            {
                case GamepadButton.DLeft:
                    return state.DPad.Left == ButtonState.Pressed;

                case GamepadButton.DRight:
                    return state.DPad.Right == ButtonState.Pressed;

                case GamepadButton.DUp:
                    return state.DPad.Up == ButtonState.Pressed;

                case GamepadButton.DDown:
                    return state.DPad.Down == ButtonState.Pressed;

                case GamepadButton.A:
                    return state.Buttons.A == ButtonState.Pressed;

                case GamepadButton.B:
                    return state.Buttons.B == ButtonState.Pressed;

                case GamepadButton.X:
                    return state.Buttons.X == ButtonState.Pressed;

                case GamepadButton.Y:
                    return state.Buttons.Y == ButtonState.Pressed;

                case GamepadButton.LB:
                    return state.Buttons.LeftShoulder == ButtonState.Pressed;

                case GamepadButton.RB:
                    return state.Buttons.RightShoulder == ButtonState.Pressed;

                case GamepadButton.LT:
                    return state.Triggers.Left > 0.5;

                case GamepadButton.RT:
                    return state.Triggers.Right > 0.5;

                case GamepadButton.LS:
                    return state.Buttons.LeftStick == ButtonState.Pressed;

                case GamepadButton.RS:
                    return state.Buttons.RightStick == ButtonState.Pressed;

                case GamepadButton.Back:
                    return state.Buttons.Back == ButtonState.Pressed;

                case GamepadButton.Start:
                    return state.Buttons.Start == ButtonState.Pressed;
            }
            // Any other value is treated as a stick direction and matches when it equals the
            // direction an axis currently resolves to. A left stick at (0.5, 0.5) holds both
            // LSRight and LSUp. A centred axis resolves to None, so asking for None returns true
            // whenever a stick rests; the scanning methods below skip None for that reason.
            return button == this.GetLeftStickHorizontal(state.ThumbSticks.Left)
                || button == this.GetRightStickHorizontal(state.ThumbSticks.Right)
                || button == this.GetLeftStickVertical(state.ThumbSticks.Left)
                || button == this.GetRightStickVertical(state.ThumbSticks.Right);
        }

        /// <summary>
        /// True only on the change from up in the snapshot to down now.
        /// </summary>
        public bool IsJustPressed(GamepadButton button)
        {
            return !this.WasPressed(button) && this.IsPressed(button);
        }

        /// <summary>
        /// Uses |= so every listed button is tested with no short-circuit; an empty list gives
        /// false.
        /// </summary>
        public bool IsAnyJustPressed(params GamepadButton[] buttons)
        {
            bool result = false;
            foreach (GamepadButton button in buttons)
            {
                result |= this.IsJustPressed(button);
            }
            return result;
        }

        /// <summary>
        /// True only on the change from down in the snapshot to up now.
        /// </summary>
        public bool IsReleased(GamepadButton button)
        {
            return this.WasPressed(button) && !this.IsPressed(button);
        }

        public bool IsAnyReleased(params GamepadButton[] buttons)
        {
            bool result = false;
            foreach (GamepadButton button in buttons)
            {
                result |= this.IsReleased(button);
            }
            return result;
        }

        /// <summary>
        /// Scans every enum value except None (see IsPressed) and stops at the first new press.
        /// </summary>
        public bool HasAnyJustPressed()
        {
            foreach (GamepadButton button in Enum.GetValues(typeof(GamepadButton)))
            {
                if (button != GamepadButton.None && this.IsJustPressed(button))
                {
                    return true;
                }
            }
            return false;
        }

        public GamePadCapabilities GetCapabilities()
        {
            return GamePad.GetCapabilities(gamepadIndex);
        }

        public void SetVibration(float leftMotor, float rightMotor)
        {
            GamePad.SetVibration(gamepadIndex, leftMotor, rightMotor);
        }

        /// <summary>
        /// Negative X beyond the dead zone is left, positive X is right, and anything inside the
        /// dead zone is None.
        /// </summary>
        private GamepadButton GetLeftStickHorizontal(Vector2 stick)
        {
            if (stick.X < -sensitivity)
            {
                return GamepadButton.LSLeft;
            }
            if (stick.X > sensitivity)
            {
                return GamepadButton.LSRight;
            }
            return GamepadButton.None;
        }

        private GamepadButton GetRightStickHorizontal(Vector2 stick)
        {
            if (stick.X < -sensitivity)
            {
                return GamepadButton.RSLeft;
            }
            if (stick.X > sensitivity)
            {
                return GamepadButton.RSRight;
            }
            return GamepadButton.None;
        }

        /// <summary>
        /// On the vertical axes a positive Y resolves to up and a negative Y to down.
        /// </summary>
        private GamepadButton GetLeftStickVertical(Vector2 stick)
        {
            if (stick.Y < -sensitivity)
            {
                return GamepadButton.LSDown;
            }
            if (stick.Y > sensitivity)
            {
                return GamepadButton.LSUp;
            }
            return GamepadButton.None;
        }

        private GamepadButton GetRightStickVertical(Vector2 stick)
        {
            if (stick.Y < -sensitivity)
            {
                return GamepadButton.RSDown;
            }
            if (stick.Y > sensitivity)
            {
                return GamepadButton.RSUp;
            }
            return GamepadButton.None;
        }

        /// <summary>
        /// Returns the first held button in enum value order, so the lowest value wins when several
        /// are held. None means nothing is held.
        /// </summary>
        public GamepadButton GetPressedButton()
        {
            foreach (GamepadButton button in Enum.GetValues(typeof(GamepadButton)))
            {
                if (button != GamepadButton.None && this.IsPressed(button))
                {
                    return button;
                }
            }
            return GamepadButton.None;
        }

        /// <summary>
        /// For the four direction actions the result follows the Move binding: with Move on RS, Up
        /// gives RSUp; with Move on DPad, Up gives DUp. If Move holds any other button, the
        /// direction action's own binding is returned, just as for every other action.
        /// </summary>
        public static GamepadButton GetBoundButton(ControlAction action)
        {
            switch (action)
            {
                case ControlAction.Left:
                    switch (OptionsManager.gamepad[ControlAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSLeft;

                        case GamepadButton.RS:
                            return GamepadButton.RSLeft;

                        case GamepadButton.DPad:
                            return GamepadButton.DLeft;
                    }
                    break;

                case ControlAction.Right:
                    switch (OptionsManager.gamepad[ControlAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSRight;

                        case GamepadButton.RS:
                            return GamepadButton.RSRight;

                        case GamepadButton.DPad:
                            return GamepadButton.DRight;
                    }
                    break;

                case ControlAction.Up:
                    switch (OptionsManager.gamepad[ControlAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSUp;

                        case GamepadButton.RS:
                            return GamepadButton.RSUp;

                        case GamepadButton.DPad:
                            return GamepadButton.DUp;
                    }
                    break;

                case ControlAction.Down:
                    switch (OptionsManager.gamepad[ControlAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSDown;

                        case GamepadButton.RS:
                            return GamepadButton.RSDown;

                        case GamepadButton.DPad:
                            return GamepadButton.DDown;
                    }
                    break;
            }
            return OptionsManager.gamepad[action];
        }

        /// <summary>
        /// Compares against the four directions derived from the current Move binding, so the
        /// answer changes when Move is rebound.
        /// </summary>
        public static bool IsMoveButton(GamepadButton button)
        {
            return button == GamePadInput.GetBoundButton(ControlAction.Left) || button == GamePadInput.GetBoundButton(ControlAction.Right) || button == GamePadInput.GetBoundButton(ControlAction.Up) || button == GamePadInput.GetBoundButton(ControlAction.Down);
        }

        /// <summary>
        /// With Move on LS, a Shoot binding of LSUp counts as a move button, but LS itself, the
        /// stick click, does not.
        /// </summary>
        public static bool IsShootOnMoveButton()
        {
            return GamePadInput.IsMoveButton(OptionsManager.gamepad[ControlAction.Shoot]);
        }

        /// <summary>
        /// LS, RS and DPad get the button marker in front, so TextRenderer's markup drawing shows
        /// them as icons. Every other button comes back as its plain enum name.
        /// </summary>
        public string GetButtonLabel(GamepadButton button)
        {
            if (button == GamepadButton.LS)
            {
                return TextRenderer.buttonChar + "LS";
            }
            if (button == GamepadButton.RS)
            {
                return TextRenderer.buttonChar + "RS";
            }
            if (button == GamepadButton.DPad)
            {
                return TextRenderer.buttonChar + "DPad";
            }
            return button.ToString();
        }
    }
}
