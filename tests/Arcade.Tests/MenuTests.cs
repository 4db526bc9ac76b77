/*
 * Drives the title menu, Help, the Options page and the two controls pages with real key presses
 * and pointer moves. The tests then read the menu's private fields on the game thread to check the
 * highlighted row, the selected item and any popup. Select, Options and ControlsPage build on each
 * other to reach a page from the title screen, and GamepadTests also uses them. Tests that change
 * bindings reset and save them at the end, because the settings are written to a file that
 * outlasts the test.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Arcade.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Returns the index of the highlighted title button, or -1 when none is highlighted.
        /// </summary>
        private static int Highlighted(MenuScreen menu)
        {
            var buttons = (MenuButton[])Host.Field(Host.Field(menu, "mainMenu"), "buttons");
            return Array.FindIndex(buttons, b => b.IsHighlighted());
        }

        internal static MenuPage Page(MenuScreen menu) => (MenuPage)Host.Field(menu, "currentPage");

        private static OptionItem Selected(MenuScreen menu) => Page(menu).GetSelectedId();

        /// <summary>
        /// Presses Down at most eight times, stopping once the item is selected. An item not
        /// reached by then fails the assertion.
        /// </summary>
        internal static void Select(MenuScreen menu, OptionItem item)
        {
            for (int i = 0; i < 8 && Host.Get(() => Selected(menu)) != item; i++)
                Host.Press(Keys.Down);
            Assert.Equal(item, Host.Get(() => Selected(menu)));
        }

        /// <summary>
        /// One Down from the first title row and then Enter opens the options, which sets the
        /// menu's isOptions flag.
        /// </summary>
        internal static MenuScreen Options()
        {
            MenuScreen menu = Host.Title();
            Host.Press(Keys.Down);
            Host.Press(Keys.Enter);
            Host.WaitUntil(() => (bool)Host.Field(menu, "isOptions"));
            return menu;
        }

        /// <summary>
        /// OPTIONS, then Controls, then the Keyboard or Gamepad page.
        /// </summary>
        internal static MenuScreen ControlsPage(OptionItem page)
        {
            // Each Enter opens the item selected just before it: first Controls, then the chosen
            // page.
            MenuScreen menu = Options();
            Select(menu, OptionItem.Controls);
            Host.Press(Keys.Enter);
            Select(menu, page);
            Host.Press(Keys.Enter);
            return menu;
        }

        [Fact]
        public void TheTitleMenuMovesWithKeysAndTheMouseAndConfirmPressesTheButton()
        {
            MenuScreen menu = Host.Title();
            // The music starts about a second after the title screen.
            Host.WaitUntil(() => MediaPlayer.State == MediaState.Playing, 5);
            // The first row starts highlighted. Down and S each move the highlight one row down,
            // and Up and W each move it one row up.
            Assert.Equal(0, Host.Get(() => Highlighted(menu)));
            Host.Press(Keys.Down);
            Host.Press(Keys.S);
            Assert.Equal(2, Host.Get(() => Highlighted(menu)));
            // Row 2 is the last row, so Down there leaves the highlight where it is.
            Host.Press(Keys.Down);
            Assert.Equal(2, Host.Get(() => Highlighted(menu)));
            Host.Press(Keys.W);
            Host.Press(Keys.Up);
            Assert.Equal(0, Host.Get(() => Highlighted(menu)));

            // The mouse highlights the row under it and a click presses it: HELP.
            Host.MoveMouse((int)MenuButton.StartPosition.X + 70, (int)MenuButton.StartPosition.Y + 2 * 40 + 20);
            Assert.Equal(2, Host.Get(() => Highlighted(menu)));
            Host.Click();
            Host.WaitUntil(() => Host.Field(menu, "textBox") == Host.Game.Help);
            Host.CloseDialog(menu, "textBox");
            // Moves the pointer off the menu before the keys take over again.
            Host.MoveMouse(5, 5);

            // Two presses of Up go from HELP back to row 0, and Enter there starts a stage.
            Host.Press(Keys.Up);
            Host.Press(Keys.Up);
            Host.Press(Keys.Enter);
            Host.WaitUntil(() => Host.Screen is GameScreen);
        }

        [Fact]
        public void HelpOpensWithF1OnTheTitleAndInAStageAndShowsTheVersion()
        {
            MenuScreen menu = Host.Title();
            Host.Press(Keys.F1);
            Assert.Same(Host.Game.Help, Host.Get(() => Host.Field(menu, "textBox")));
            // The help text must include the program's version on one of its lines.
            Assert.Contains(((string[])Host.Field(Host.Game.Help, "message")), line => line.Contains(Program.Version));
            // The widest help line fits the Menu font's dialog inside the window's left edge.
            Assert.InRange(((Vector2)Host.Field(Host.Game.Help, "center")).X - (int)Host.Field(Host.Game.Help, "width") / 2, 0, 720);
            Host.CloseDialog(menu, "textBox");

            // F1 works inside a stage as well, where Help becomes the stage's message.
            GameScreen stage = Host.Stage(1);
            Host.Press(Keys.F1);
            Assert.Same(Host.Game.Help, Host.Get(() => Host.Field(stage, "message")));
            Host.CloseDialog(stage, "message");
        }

        [Fact]
        public void OptionsSetTheVolumeByKeysAndDragAndConfirmOnFullscreenSwitchesAndSaves()
        {
            MenuScreen menu = Options();
            // Sets the volume to 50% and refreshes the menu's values, so the slider starts from a
            // known point.
            Host.Do(() => { OptionsManager.MasterVolume = 0.5f; menu.BindMenuValues(); });
            Select(menu, OptionItem.Volume);
            // Right raises the volume by 10, from 50 to 60 percent. MediaPlayer follows at 0.6.
            Host.Press(Keys.Right);
            Assert.Equal(60, Host.Get(() => (int)OptionsManager.MasterVolumePercent));
            Assert.Equal(0.6f, Host.Get(() => MediaPlayer.Volume), 3);

            // Both pointer positions use this Y, so the drag stays on one row and is purely
            // horizontal.
            int row = MenuScreen.StartPosition.Y + 25 + 10;
            Host.MoveMouse(MenuScreen.StartPosition.X + 31, row);
            // The button goes down and up through xdotool directly, not through Click, so it stays
            // held during the move. The 40-pixel drag ends with the volume at 70.
            Host.Run("xdotool", "mousedown 1");
            Host.Frames(3);
            Host.MoveMouse(MenuScreen.StartPosition.X + 71, row);
            Host.Run("xdotool", "mouseup 1");
            Host.Frames(3);
            Assert.Equal(70, Host.Get(() => (int)OptionsManager.MasterVolumePercent));
            Host.MoveMouse(5, 5);

            Select(menu, OptionItem.Fullscreen);
            // Enter on Fullscreen turns fullscreen on, writes it to Settings at once and shows the
            // toggle as on.
            Host.Press(Keys.Enter);
            Assert.True(Host.Get(() => OptionsManager.IsFullscreen));
            Assert.Contains("fullscreen=\"true\"", File.ReadAllText(Host.BesideProgram("Settings")));
            Assert.True(Host.Get(() => Page(menu).GetItem<ToggleMenuItem>(OptionItem.Fullscreen).IsOn()));
            // F11 turns fullscreen off from the menu, and the toggle follows it.
            Host.Press(Keys.F11);
            Assert.False(Host.Get(() => OptionsManager.IsFullscreen));
            Assert.False(Host.Get(() => Page(menu).GetItem<ToggleMenuItem>(OptionItem.Fullscreen).IsOn()));

            Select(menu, OptionItem.Back);
            Host.Press(Keys.Enter);
            Host.WaitUntil(() => !(bool)Host.Field(menu, "isOptions"));
            // Once the options are closed, the Settings file holds the dragged volume of 70.
            Assert.Contains("volume=\"70\"", File.ReadAllText(Host.BesideProgram("Settings")));
        }

        [Fact]
        public void ControlsRebindKeysRefusingExcludedAndTakenOnesAndResetRestoresTheDefaults()
        {
            MenuScreen menu = ControlsPage(OptionItem.Keyboard);
            Select(menu, OptionItem.KeyUp);
            // While KeyUp is selected, the gamepadSky picture is shown and points at (51, 76).
            var picture = Host.Get(() => Host.Field(menu, "gamepadSky"));
            Assert.True(Host.Get(() => (bool)Host.Field(picture, "show")));
            Assert.Equal(new Vector2(51, 76), Host.Get(() => (Vector2)Host.Field(picture, "current")));

            // Enter opens a capture popup. F1 and Down do not close it and do not change the
            // binding, but W does both.
            Host.Press(Keys.Enter);
            Assert.NotNull(Host.Get(() => Host.Field(menu, "popup")));
            Host.Press(Keys.F1);
            Host.Press(Keys.Down);
            Assert.NotNull(Host.Get(() => Host.Field(menu, "popup")));
            Assert.Equal(Keys.Up, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));
            Host.Press(Keys.W);
            Host.WaitUntil(() => Host.Field(menu, "popup") == null);
            Assert.Equal(Keys.W, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));
            // The new binding is saved to Settings as soon as it is captured.
            Assert.Contains("action=\"Up\" button=\"W\"", File.ReadAllText(Host.BesideProgram("Settings")));
            // A closing bracket before a key's opening one is drawn as text.
            Host.Do(() =>
            {
                // Only checks that drawing markup with a ] before any [ does not throw. Nothing is
                // asserted about the result.
                var batch = new SpriteBatch(Host.Game.GraphicsDevice);
                batch.Begin();
                batch.DrawMarkupText(TextStyle.TextRole.Menu, "a] [W]", Vector2.Zero);
                batch.End();
            });

            // Esc cancels a capture and keeps the key.
            Host.Press(Keys.Enter);
            Host.Press(Keys.Escape);
            Host.WaitUntil(() => Host.Field(menu, "popup") == null);
            Assert.Equal(Keys.W, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));

            // A second Escape leaves the Keyboard page for the Options page and hides the picture.
            Host.Press(Keys.Escape);
            Host.WaitUntil(() => Page(menu) is OptionsPage);
            Assert.False(Host.Get(() => (bool)Host.Field(picture, "show")));
            // Confirming DefaultControls restores the keyboard bindings and opens a popup that
            // says so. Enter then closes that popup.
            Select(menu, OptionItem.DefaultControls);
            Host.Press(Keys.Enter);
            Assert.Equal("Controls reset to default.", Host.Get(() => Host.Field(Host.Field(menu, "popup"), "message")));
            Assert.Equal(Keys.Up, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));
            Host.Press(Keys.Enter);
            Host.WaitUntil(() => Host.Field(menu, "popup") == null);
        }

        [Fact]
        public void TheGamepadMoveChoiceCyclesPastAChoiceThatClashesWithShoot()
        {
            // One Right on BtnMove changes Move to LS, and the change is saved to Settings at
            // once.
            MenuScreen menu = ControlsPage(OptionItem.Gamepad);
            Select(menu, OptionItem.BtnMove);
            Host.Press(Keys.Right);
            Assert.Equal(GamepadButton.LS, Host.Get(() => OptionsManager.gamepad[ControlAction.Move]));
            Assert.Contains("action=\"Move\" button=\"LS\"", File.ReadAllText(Host.BesideProgram("Settings")));

            // Shoot is put on DUp, and the menu values are refreshed so the page shows that
            // binding.
            Host.Do(() => { OptionsManager.gamepad[ControlAction.Shoot] = GamepadButton.DUp; menu.BindMenuValues(); });
            // With Shoot on DUp, the next two presses give RS and then LS again, so the cycle
            // passes over the choice that clashes.
            Host.Press(Keys.Right);
            Assert.Equal(GamepadButton.RS, Host.Get(() => OptionsManager.gamepad[ControlAction.Move]));
            Host.Press(Keys.Right);
            Assert.Equal(GamepadButton.LS, Host.Get(() => OptionsManager.gamepad[ControlAction.Move]));
            // Restores and saves the default bindings, so the Settings file is left with the
            // defaults.
            Host.Do(() => { OptionsManager.ResetBindings(); OptionsManager.Save(); });
        }
    }
}
