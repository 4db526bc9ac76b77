/*
 * Runs the main menu and its options panel, drawing both into this screen's own render target.
 * Each Update gives input to a single layer in priority order: an open text box, then the main
 * menu while options are off, then a popup, and only after those the current options page.
 * SetCurrentPage and ReturnToOptions switch between pages, and BindMenuValues copies stored
 * settings into their items. The cursor and dialog are created in LoadContent, so methods that use
 * them need loading to have finished.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    class MenuScreen : ScreenBase {
        public static Point StartPosition;
        private Rectangle frame;
        private Texture2D background;
        private MenuPage currentPage;
        /// <summary>
        /// Cursor that follows the selected item on the Keyboard and Gamepad pages; SetCurrentPage
        /// shows it and ShowControls hides it.
        /// </summary>
        private SelectionCursor gamepadSky;
        /// <summary>
        /// When false, Update hands input to the main menu and Draw skips the options panel.
        /// </summary>
        private bool isOptions;
        private Timer musicDelay;
        private MainMenuScreen mainMenu;
        /// <summary>
        /// Keyed by page id so ReturnToOptions can swap to whichever page the current one reports
        /// as its parent through GetParentId.
        /// </summary>
        private Dictionary<MenuPageId, MenuPage> pages;
        private IPopup popup;
        private Dialog screenOptions;
        private ContinueDialog textBox;

        public MenuScreen(MainGame engine) : base(engine) {
            Name = "menu";
            pages = new Dictionary<MenuPageId, MenuPage>();
            pages[MenuPageId.Options] = new SoundOptionsPage(engine, this);
            pages[MenuPageId.Controls] = new OptionsPage(engine, this);
            pages[MenuPageId.Keyboard] = new KeyboardControlsPage(engine, this);
            pages[MenuPageId.Gamepad] = new ControlsPage(engine, this);
            StartPosition = new Point(157, 108);
            // BindMenuValues reads items from all four pages, so the pages must be built first.
            BindMenuValues();
            currentPage = pages[MenuPageId.Options];
            mainMenu = new MainMenuScreen(engine, this);
            // Calls PlayBackgroundMusic after Program.FPS ticks; only Update ticks it, and only
            // while the game window is active.
            musicDelay = new Timer(Program.FPS, PlayBackgroundMusic);
        }

        private void PlayBackgroundMusic() {
            musicDelay.Stop();
            MusicPlayer.Resume();
        }

        public void SetPopup(IPopup popup) {
            this.popup = popup;
        }

        public void ShowWelcomeMessage() {
            textBox = new ContinueDialog("Mojo Jojo for Mayor", "Mojo Jojo is up to his evil business again.\nHe has locked up the Mayor and taken\ncontrol of Townsville. Time for the\nPowerpuff Girls to save the day. Good\nluck girls!\n");
        }

        public void ShowHelp() {
            textBox = engine.Help;
        }

        /// <summary>
        /// Switches page and retitles the dialog; it uses objects created in LoadContent, so call
        /// it only after loading. The cursor is shown here but never hidden here.
        /// </summary>
        public void SetCurrentPage(MenuPageId pageId, string header, bool showGamepadSky = false) {
            currentPage = pages[pageId];
            if (showGamepadSky) {
                gamepadSky.Show();
            }

            screenOptions.SetTitle(header);
        }

        public void EnableOptions() {
            isOptions = true;
        }

        public void DisableOptions() {
            isOptions = false;
        }

        /// <summary>
        /// Copies stored settings and bindings from OptionsManager into the page items so the menu
        /// shows the current values.
        /// </summary>
        public void BindMenuValues() {
            pages[MenuPageId.Options].GetItem<ToggleMenuItem>(OptionItem.Fullscreen).SetValue(OptionsManager.IsFullscreen);
            pages[MenuPageId.Options].GetItem<SliderMenuItem>(OptionItem.Volume).SetValue((int)OptionsManager.MasterVolumePercent);
            pages[MenuPageId.Keyboard].GetItem<KeyBindingItem>(OptionItem.KeyUp).SetCurrentKey(OptionsManager.keyboard[ControlAction.Up]);
            pages[MenuPageId.Keyboard].GetItem<KeyBindingItem>(OptionItem.KeyDown).SetCurrentKey(OptionsManager.keyboard[ControlAction.Down]);
            pages[MenuPageId.Keyboard].GetItem<KeyBindingItem>(OptionItem.KeyLeft).SetCurrentKey(OptionsManager.keyboard[ControlAction.Left]);
            pages[MenuPageId.Keyboard].GetItem<KeyBindingItem>(OptionItem.KeyRight).SetCurrentKey(OptionsManager.keyboard[ControlAction.Right]);
            pages[MenuPageId.Keyboard].GetItem<KeyBindingItem>(OptionItem.KeyShoot).SetCurrentKey(OptionsManager.keyboard[ControlAction.Shoot]);
            // The move choice is selected by the bound button's display label, not by the button
            // value.
            pages[MenuPageId.Gamepad].GetItem<ChoiceMenuItem>(OptionItem.BtnMove).SelectItem(InputManager.Gamepad.GetButtonLabel(OptionsManager.gamepad[ControlAction.Move]));
            pages[MenuPageId.Gamepad].GetItem<GamepadBindingItem>(OptionItem.BtnShoot).SetGamepadButton(OptionsManager.gamepad[ControlAction.Shoot]);
        }

        protected override void LoadContent() {
            background = ContentLoader.Load<Texture2D>("Textures/Menu/Menu", false);
            // With StartPosition 157,108 this gives a 280 by 300 panel at 132,83.
            frame = new Rectangle(StartPosition.X - 25, StartPosition.Y - 25, 280, 300);
            gamepadSky = new SelectionCursor(ContentLoader.Load<Texture2D>("Textures/Menu/SkyGamepad", false));
            MusicPlayer.Start();
            mainMenu.Initialize();
            screenOptions = new Dialog(frame, "OPTIONS");
            // Called last so IsLoadingContent clears only after this screen's assets exist.
            base.LoadContent();
        }

        public override void Update() {
            if (!engine.IsActive) {
                return;
            }

            musicDelay.Tick();
            // Works even while a text box is open; the cast holds because the Options key stores a
            // SoundOptionsPage.
            if (InputManager.IsFullscreenToggled()) {
                (pages[MenuPageId.Options] as SoundOptionsPage).ToggleFullscreen();
            }

            if (popup == null && InputManager.IsHelpPressed()) {
                textBox = engine.Help;
            }

            // An open text box blocks every later input layer until ConsumeClosed reports it
            // closed.
            if (textBox != null) {
                textBox.Update();
                if (textBox.ConsumeClosed()) {
                    textBox = null;
                }

                return;
            }

            if (!isOptions) {
                mainMenu.Update();
                return;
            }

            if (popup != null) {
                popup.Update();
                // The page gets no input while a popup exists, including the frame in which the
                // popup finishes.
                if (popup.IsDone()) {
                    popup = null;
                    return;
                }
            } else {
                if (currentPage == pages[MenuPageId.Keyboard] ||
                    currentPage == pages[MenuPageId.Gamepad]) {
                    gamepadSky.MoveTo(currentPage.GetSelectedId());
                }

                // A click inside the panel selects the item under the cursor and activates it;
                // cancel and confirm are ignored that frame.
                if (InputManager.Mouse.IsButtonPressed(MouseButton.Left) && InputManager.Mouse.ContainsCursor(frame)) {
                    currentPage.SelectByMouse();
                    currentPage.Activate();
                } else if (InputManager.IsCancelPressed()) {
                    currentPage.Back();
                } else if (InputManager.IsConfirmPressed(false)) {
                    currentPage.Activate();
                }

                if (InputManager.IsDownPressed()) {
                    currentPage.MoveDown();
                }

                if (InputManager.IsUpPressed()) {
                    currentPage.MoveUp();
                }

                // With nothing selected, any key or just-pressed gamepad button selects the first
                // item.
                if (currentPage.HasNoSelection()) {
                    if (InputManager.Keyboard.HasPressedKeys() || InputManager.Gamepad.HasAnyJustPressed()) {
                        currentPage.SelectIndex(0);
                    }
                }

                if (InputManager.Mouse.HasMoved()) {
                    if (InputManager.Mouse.ContainsCursor(frame)) {
                        currentPage.SelectByMouse();
                    } else {
                        // Moving the mouse outside the panel passes -1, while keyboard or gamepad
                        // input can reselect item 0 above.
                        currentPage.SelectIndex(-1);
                    }
                }

                // Right and left are checked after moves and selection changes, so they act on the
                // item selected this frame.
                if (InputManager.IsRightPressed()) {
                    currentPage.Increase();
                }

                if (InputManager.IsLeftPressed()) {
                    currentPage.Decrease();
                }
            }
        }

        public override void Draw() {
            GraphicsDevice.SetRenderTarget(this);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null);
            // Layers draw in order: background, options panel, main menu, popup, then the text box
            // on top.
            spriteBatch.DrawTexture(background, null, SpriteEffects.None, null, null, 1f, 0f);
            if (isOptions) {
                screenOptions.Draw(spriteBatch);
                currentPage.DrawItems(spriteBatch);
                // The cursor is centered on the panel: x = 132 + 280 / 2 = 272 with the default
                // start position.
                gamepadSky.Draw(spriteBatch, frame.X + frame.Width / 2);
            }

            mainMenu.Draw(spriteBatch);
            popup?.Draw(spriteBatch);
            textBox?.Draw(spriteBatch);
            spriteBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// The title is set after ReturnToOptions, which would otherwise leave it as OPTIONS.
        /// </summary>
        public void ShowControls() {
            gamepadSky.Hide();
            ReturnToOptions();
            screenOptions.SetTitle("CONTROLS");
        }

        /// <summary>
        /// Reloads stored options and rebinds the items, then moves to the current page's parent
        /// page.
        /// </summary>
        public void ReturnToOptions() {
            OptionsManager.Load();
            BindMenuValues();
            currentPage = pages[currentPage.GetParentId()];
            screenOptions.SetTitle("OPTIONS");
        }
    }
}
