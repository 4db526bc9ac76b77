// Test helpers. The game runs on a thread of its own, as Program.Main runs it, and every call
// a test makes into it runs on that thread between two of its frames. Keys and the mouse reach
// it through the X server with xdotool, the way a player's do; the tests run under Xvfb.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Arcade.Tests
{
    internal sealed class TestGame : MainGame
    {
        public readonly ConcurrentQueue<Action> Work = new ConcurrentQueue<Action>();
        public long Frame;

        protected override void Update(GameTime gameTime)
        {
            Frame++;
            while (Work.TryDequeue(out Action action))
                action();
            base.Update(gameTime);
        }
    }

    internal static class Host
    {
        private static TestGame game;
        private static string window;
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static TestGame Game
        {
            get
            {
                if (game == null)
                    Start();
                return game;
            }
        }

        public static ScreenBase Screen => (ScreenBase)Field(game, "screen");

        private static void Start()
        {
            var ready = new ManualResetEventSlim();
            new Thread(() => { game = new TestGame(); ready.Set(); game.Run(); }) { IsBackground = true }.Start();
            ready.Wait();
            WaitUntil(() => Screen is MenuScreen && !Screen.IsLoadingContent, 60);
            window = Run("xdotool", "search --sync --pid " + Environment.ProcessId).Trim().Split('\n')[^1];
            Run("xdotool", "windowfocus --sync " + window);
            WaitUntil(() => game.IsActive);
        }

        public static T Get<T>(Func<T> query)
        {
            var done = new TaskCompletionSource<T>();
            Game.Work.Enqueue(() =>
            {
                try { done.SetResult(query()); }
                catch (Exception e) { done.SetException(e); }
            });
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)), "the game ran no frame");
            return done.Task.Result;
        }

        public static void Do(Action action)
        {
            Get(() => { action(); return 0; });
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
                Assert.True(DateTime.Now < end, "timed out waiting for the game");
        }

        public static void Frames(int count)
        {
            long until = Get(() => game.Frame) + count;
            WaitUntil(() => game.Frame >= until);
        }

        /// <summary>
        /// Switches to a screen on the game thread and waits until it has loaded. The switch waits
        /// for the current screen to finish loading, as the game itself never switches during a
        /// load: the switch unloads the content that the loader is using.
        /// </summary>
        public static T Show<T>(Action<MainGame> show) where T : ScreenBase
        {
            Run("xdotool", "windowfocus --sync " + window);
            WaitUntil(() =>
            {
                if (Screen.IsLoadingContent)
                    return false;
                show(game);
                return true;
            });
            WaitUntil(() => Screen is T && !Screen.IsLoadingContent && game.IsActive);
            Frames(10);
            return (T)Get(() => Screen);
        }

        /// <summary>
        /// Opens the title screen and closes its welcome dialog.
        /// </summary>
        public static MenuScreen Title()
        {
            MenuScreen menu = Show<MenuScreen>(g => g.ShowIntro());
            if (Get(() => Field(menu, "textBox")) != null)
                CloseDialog(menu, "textBox");
            return menu;
        }

        /// <summary>
        /// Opens a stage at level and closes its stage dialog.
        /// </summary>
        public static GameScreen Stage(int level, int lives = 5)
        {
            GameScreen stage = Show<GameScreen>(g => g.ShowGame(new PlayerState(level, 0, 1, lives, true)));
            CloseDialog(stage, "message");
            return stage;
        }

        public static void CloseDialog(object owner, string field)
        {
            Frames(Program.FPS + 2);
            Press(Keys.Enter);
            WaitUntil(() => Field(owner, field) == null || Screen != owner);
        }

        public static string XName(Keys key)
        {
            switch (key)
            {
                case Keys.Enter: return "Return";
                case Keys.Space: return "space";
                case Keys.Back: return "BackSpace";
                case Keys.LeftAlt: return "Alt_L";
                default: return key.ToString().Length == 1 ? key.ToString().ToLower() : key.ToString();
            }
        }

        public static void KeyDown(Keys key)
        {
            Run("xdotool", "keydown " + XName(key));
            WaitUntil(() => Keyboard.GetState().IsKeyDown(key));
        }

        public static void KeyUp(Keys key)
        {
            Run("xdotool", "keyup " + XName(key));
            WaitUntil(() => Keyboard.GetState().IsKeyUp(key));
            Frames(1);
        }

        public static void Press(Keys key, int frames = 2)
        {
            KeyDown(key);
            Frames(frames);
            KeyUp(key);
        }

        /// <summary>
        /// Moves the pointer to a point of the 720x576 picture (the window is not scaled).
        /// </summary>
        public static void MoveMouse(int x, int y)
        {
            // A relative move goes through XTest, whose motion SDL follows; it does not see a warp.
            Match at = Regex.Match(Run("xdotool", "getwindowgeometry " + window), @"Position: (\d+),(\d+)");
            Match now = Regex.Match(Run("xdotool", "getmouselocation"), @"x:(\d+) y:(\d+)");
            int dx = int.Parse(at.Groups[1].Value) + x - int.Parse(now.Groups[1].Value);
            int dy = int.Parse(at.Groups[2].Value) + y - int.Parse(now.Groups[2].Value);
            Run("xdotool", $"mousemove_relative -- {dx} {dy}");
            Frames(2);
        }

        public static void Click(int button = 1)
        {
            Run("xdotool", "mousedown " + button);
            Frames(2);
            Run("xdotool", "mouseup " + button);
            Frames(2);
        }

        public static object Field(object owner, string name)
        {
            return FieldInfo(owner is Type t ? t : owner.GetType(), name).GetValue(owner is Type ? null : owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            FieldInfo(owner is Type t ? t : owner.GetType(), name).SetValue(owner is Type ? null : owner, value);
        }

        private static FieldInfo FieldInfo(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, All);
                if (field != null)
                    return field;
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, All | BindingFlags.DeclaredOnly);
                if (method != null)
                    return method.Invoke(owner, args);
            }
        }

        public static string Run(string file, string args)
        {
            var start = new ProcessStartInfo(file, args) { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// The folder the program and its Settings file are built from: "&lt;folder&gt;\Settings"
        /// one level up.
        /// </summary>
        public static string BesideProgram(string name)
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + name;
        }
    }
}
