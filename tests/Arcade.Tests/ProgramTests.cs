using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Arcade.Tests
{
    /// <summary>
    /// The built program started as the README starts it, in a process of its own, and driven
    /// through its window.
    /// </summary>
    public class ProgramTests
    {
        private static readonly string folder = AppContext.BaseDirectory.TrimEnd('/');

        private static Process Launch(string from, string args, out string window)
        {
            var start = new ProcessStartInfo(Path.Combine(from, "Arcade"), args) { WorkingDirectory = from, UseShellExecute = false, RedirectStandardError = true };
            Process process = Process.Start(start);
            window = Host.Run("timeout", "60 xdotool search --sync --pid " + process.Id).Trim().Split('\n').Last();
            Assert.NotEqual("", window);
            return process;
        }

        private static void Key(string window, string key)
        {
            Host.Run("xdotool", "windowfocus --sync " + window);
            Host.Run("xdotool", "keydown " + key);
            Thread.Sleep(150);
            Host.Run("xdotool", "keyup " + key);
        }

        /// <summary>
        /// The colour of one pixel of the window, read off the window itself; empty while the
        /// window does not show yet.
        /// </summary>
        private static string Pixel(string window, int x, int y)
        {
            string text = Host.Run("import", $"-window {window} -crop 1x1+{x}+{y} txt:-");
            return Regex.Match(text, @"srgb\((\d+,\d+,\d+)").Groups[1].Value;
        }

        /// <summary>
        /// Confirms on the title (closing the welcome dialog, then pressing PLAY) until the stage
        /// colour shows. Until the program first draws, its window still holds the picture of the
        /// window under it, so a stage counts only after the program's own loading screen or title.
        /// </summary>
        private static string PlayUntilStage(string window)
        {
            string[] stages = { "68,84,49", "136,134,50", "34,36,36" };
            bool drawn = false;
            for (int i = 0; i < 30; i++)
            {
                string colour = Pixel(window, 30, 30);
                if (drawn && stages.Contains(colour))
                    return colour;
                drawn |= colour != "" && !stages.Contains(colour);
                Key(window, "Return");
                Thread.Sleep(1000);
            }
            return null;
        }

        [Fact]
        public void TheProgramOpensAt720x576AndALevelArgumentPicksTheStage()
        {
            using (Process game = Launch(folder, "-level3", out string window))
            {
                Assert.Equal("34,36,36", PlayUntilStage(window));
                Assert.Contains("Geometry: 720x576", Host.Run("xdotool", "getwindowgeometry " + window));
                game.Kill();
            }
            using (Process game = Launch(folder, "-levelX", out string window))
            {
                Assert.Equal("68,84,49", PlayUntilStage(window));
                game.Kill();
            }
        }

        [Fact]
        public void CancelOnTheTitleClosesTheProgram()
        {
            using (Process game = Launch(folder, "", out string window))
            {
                Thread.Sleep(4000);
                Key(window, "Return");
                for (int i = 0; i < 10 && !game.HasExited; i++)
                {
                    Thread.Sleep(1000);
                    Key(window, "Escape");
                }
                Assert.True(game.WaitForExit(10000));
                Assert.Equal(0, game.ExitCode);
            }
        }

        [Fact]
        public void AMissingAssetIsLoggedAndClosesTheGame()
        {
            string copy = Path.Combine(Path.GetTempPath(), "arcade-" + Guid.NewGuid().ToString("N"), "game");
            Host.Run("mkdir", "-p " + copy);
            Host.Run("cp", $"-r {folder}/. {copy}");
            File.Delete(Path.Combine(copy, "Content/Textures/HUD.xnb"));
            using (Process game = Launch(copy, "", out string window))
            {
                for (int i = 0; i < 20 && !game.HasExited; i++)
                {
                    Thread.Sleep(1000);
                    Key(window, "Return");
                }
                Assert.True(game.WaitForExit(10000));
                Assert.Contains("ERROR: ", game.StandardError.ReadToEnd());
            }
            string log = File.ReadAllText(copy + "\\Arcade.error.log");
            Assert.Contains("Textures/HUD", log);
            Assert.Contains(">Arcade.ContentLoader", log);
            Directory.Delete(Path.GetDirectoryName(copy), true);
        }
    }
}
