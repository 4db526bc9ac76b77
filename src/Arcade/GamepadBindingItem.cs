/*
 * Menu row that captures a gamepad button for one action. While reading, each TryCapture call
 * checks input. Escape or a right click stops reading with no change, and a newly pressed button
 * is accepted only if it is the current binding, or if it is neither bound in
 * OptionsManager.gamepad nor a move button. Commit writes the result to the options, and the label
 * shows the button or "..." while reading.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace Arcade
{
    class GamepadBindingItem : CaptureMenuItem
    {
        private GamepadButton currentGamepadButton;
        
        public GamepadBindingItem(OptionItem id, string text, Action onPress):base(id, text, onPress)
        {
        }

        public void SetGamepadButton(GamepadButton button)
        {
            currentGamepadButton = button;
        }

        protected override bool TryCapture()
        {
            if (InputManager.Keyboard.IsKeyPressed(Keys.Escape) || InputManager.Mouse.IsButtonPressed(MouseButton.Right))
            {
                reading = false;
                return reading;
            }
            else if (InputManager.Gamepad.HasAnyJustPressed())
            {
                GamepadButton button = InputManager.Gamepad.GetPressedButton();
                // Buttons bound to another action or used for movement are ignored, and reading
                // continues.
                if (button == currentGamepadButton || (!OptionsManager.gamepad.ContainsValue(button) && !GamePadInput.IsMoveButton(button)))
                {
                    // Back, Start and None end reading but leave the current binding as it was.
                    if (button != GamepadButton.Back && button != GamepadButton.Start && button != GamepadButton.None)
                        currentGamepadButton = button;
                    reading = false;
                }
            }
            return reading;
        }

        protected override void Commit()
        {
            // Stores the captured button under the action this row's id maps to.
            OptionsManager.gamepad[InputManager.ActionFromKey(GetId())] = currentGamepadButton;
        }

        protected override string GetLabel(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, int y)
        {
            string label;
            // Outside capture the label is the button-glyph prefix followed by the enum name.
            if (!reading)
                label = TextRenderer.buttonChar + currentGamepadButton.ToString();
            else
                label = "...";
            return " " + label;
        }
    }
}
