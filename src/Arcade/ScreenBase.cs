/*
 * Base for screens that render into their own window-sized render target and load content on a
 * background thread. Initialize creates the sprite batch and starts LoadContent on that thread.
 * Subclasses override LoadContent and call the base last, which clears IsLoadingContent.
 */
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    abstract class ScreenBase : RenderTarget2D {
        private bool loadingContent;
        protected MainGame engine;
        protected SpriteBatch spriteBatch;
        protected Thread backgroundThread;

        public bool IsLoadingContent {
            get {
                return loadingContent;
            }
            private set {
                loadingContent = value;
            }
        }

        public ScreenBase(MainGame engine) : base(engine.GraphicsDevice, WindowHost.Width, WindowHost.Height) {
            this.engine = engine;
            Name = "screen";
        }

        protected virtual void LoadContent() {
            // A fixed pause before reporting that loading is done; with integer math, an FPS of 60
            // would give 1000 / 60 = 16, times 5 = 80 ms.
            Thread.Sleep(1000 / Program.FPS * 5);
            IsLoadingContent = false;
        }

        public virtual void Initialize() {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            backgroundThread = new Thread(LoadContent) { IsBackground = true };
            // Set while loading and cleared by LoadContent when it finishes.
            IsLoadingContent = true;
            backgroundThread.Start();
        }

        public virtual void Update() {
        }

        public virtual void Draw() {
        }
    }
}
