/*
 * Runs the game loop. The constructor and Initialize set up the window, graphics, input, text and
 * options. LoadContent starts a background thread for the remaining resources and opens the menu
 * screen. Update and Draw then show only the loading screen until that thread and the current
 * screen both report they are done. Screens change through ScreenSwitch, and a static flag lets
 * any code request an exit, which the next Update carries out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System;
using System.Threading;

namespace Arcade
{
    public class MainGame : Game
    {
        public HelpDialog Help;

        SpriteBatch spriteBatch;
        private LoadingScreen loadingScreen;
        private ScreenBase screen;
        private Thread backgroundThread;
        private bool isLoading;

        /// <summary>
        /// This is static so FlagCriticalError can set it without a MainGame reference; Update
        /// checks it before anything else.
        /// </summary>
        private static bool criticalError = false;

        public static GraphicsDeviceManager GraphicsManager { get; private set; }

        public MainGame() : base()
        {
            WindowHost.Initialize(Window);
            GraphicsManager = new GraphicsDeviceManager(this);
            GraphicsManager.HardwareModeSwitch = false;

            // A rate other than 60 replaces the frame step; for example, 30 FPS gives 1/30 s,
            // about 33.3 ms per Update.
            if (Program.FPS != 60)
                TargetElapsedTime = TimeSpan.FromSeconds(1d / Program.FPS);

            ContentLoader.Initialize(this);
            Rng.Reseed();

            InputManager.Initialize();
            TextRenderer.Initialize();
        }

        /// <summary>
        /// Options are reset, loaded and applied before base.Initialize, which in MonoGame goes on
        /// to call LoadContent, so display settings are in place when content loads.
        /// </summary>
        protected override void Initialize()
        {
            OptionsManager.ResetBindings();
            OptionsManager.Load();
            OptionsManager.ApplyDisplay();

            base.Initialize();
        }

        /// <summary>
        /// This runs on the background thread started in LoadContent. Clearing isLoading is what
        /// lets Update and Draw move from the loading screen to the current screen; if any step
        /// throws, the error is reported and isLoading stays true.
        /// </summary>
        private void LoadThread()
        {
            try
            {
                if (!loadingScreen.IsLoading)
                {
                    Thread.Sleep(500);
                    loadingScreen.BeginLoading();
                }

                // ShapeDrawing needs its pixel texture before any line, outline or fill is drawn,
                // so it is created here, before loading is marked finished.
                ShapeDrawing.LoadPixel();

                Help = new HelpDialog();
                isLoading = false;
                loadingScreen.StartShade();
            }
            catch (Exception e)
            {
                ErrorLog.Report(e, false);
            }
        }



        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            loadingScreen = new LoadingScreen(this);
            loadingScreen.Initialize();
            TextRenderer.LoadFonts();

            // isLoading is set before Start so the thread's own reset to false cannot be
            // overwritten afterwards; as a background thread, it does not keep the process alive
            // on exit.
            backgroundThread = new Thread(LoadThread) { IsBackground = true };
            isLoading = true;
            backgroundThread.Start();

            // ShowIntro installs a MenuScreen, and the cast on the next line depends on that.
            ShowIntro();
            (screen as MenuScreen).ShowWelcomeMessage();
        }

        public static void FlagCriticalError()
        {
            criticalError = true;
        }

        protected override void UnloadContent()
        {
            if (screen != null)
            {
                ContentLoader.Unload(false);
            }
        }

        /// <summary>
        /// The order is: reset the mouse, shade the view, unload content, dispose the previous
        /// screen (null only on the first switch), then install and initialize the new one. The
        /// flag only reaches Mouse.Reset; content is unloaded on every switch.
        /// </summary>
        private void ScreenSwitch(ScreenBase screen, bool unloadScreenContent = false)
        {
            InputManager.Mouse.Reset(unloadScreenContent);
	        loadingScreen.StartShade();
            UnloadContent();
	        this.screen?.Dispose();
            this.screen = screen;
            screen.Initialize();
        }

        public void ShowGame()
        {
            ScreenSwitch(new GameScreen(this));
        }

        public void ShowGame(PlayerState stats)
        {
            ScreenSwitch(new GameScreen(this, stats));
        }

        public void ShowSummary(PlayerState stats)
        {
            ScreenSwitch(new SummaryScreen(this, stats));
        }

        public void ShowIntro()
        {
            ScreenSwitch(new MenuScreen(this), true);
        }

        protected override void Update(GameTime gameTime)
        {
            if (criticalError)
            {
                Exit();
                return;
            }

            // Screen and input advance only once the screen has loaded its content and the
            // background load has finished; otherwise only the loading screen moves, and only
            // while it is fully shaded.
            if (!screen.IsLoadingContent && !isLoading)
            {
                loadingScreen.Update();
                screen.Update();

                InputManager.Update();

                // The cursor shows only while the mouse is active and the gamepad was not the
                // input used.
                IsMouseVisible = (!InputManager.Gamepad.InputUsed && InputManager.Mouse.IsActive);
            }
            else if(loadingScreen.IsFullyShaded)
            {
                loadingScreen.Update();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // In fullscreen the scaled game area is centred in the system resolution; for example,
            // a 1920-wide display and a 1280-pixel game width give x = 960 - 640 = 320.
            Vector2 pos = new Vector2(WindowHost.SystemResolution.Width / 2 - OptionsManager.ToPixels(WindowHost.Width) / 2, WindowHost.SystemResolution.Height / 2 - OptionsManager.ToPixels(WindowHost.Height) / 2);
            if (!OptionsManager.IsFullscreen)
                pos = Vector2.Zero;

            // A fully shaded loading screen covers everything, so nothing else is drawn that
            // frame.
            if (loadingScreen.IsFullyShaded)
            {
                loadingScreen.DrawLoading(spriteBatch, pos);
                return;
            }

            if (screen.IsLoadingContent || isLoading)
            {
                loadingScreen.Draw();

                // Point sampling keeps pixels sharp when UiScale enlarges the rendered texture.
                spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp);
                spriteBatch.DrawTexture(loadingScreen, pos, scale: OptionsManager.UiScale);
                spriteBatch.End();
            }
            else
            {
                screen.Draw();

                spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp);
                spriteBatch.DrawTexture(screen, pos, scale: OptionsManager.UiScale);
                spriteBatch.End();

                // A shade still in progress is drawn over the finished screen.
                if(loadingScreen.HasShade)
                    loadingScreen.DrawLoading(spriteBatch, pos);
            }
        }
    }
}
