/*
 * Checks how OptionsManager reads the settings file beside the program and writes it back. Each
 * case writes or deletes that file, resets the bindings, loads, and then checks volume, fullscreen
 * and bindings through Host.Get. Volume and bindings are shared static state, so a test sets them
 * before loading and does not rely on what another test left behind.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Arcade.Tests
{
    public class SettingsTests
    {
        private static readonly string file = Host.BesideProgram("Settings");

        /// <summary>
        /// Null deletes the file, so the missing-file case can be tested. ResetBindings runs before
        /// every Load, so keys bound by an earlier load do not carry into the next one.
        /// </summary>
        private static void Load(string text)
        {
            Host.Do(() =>
            {
                if (text == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, text);
                OptionsManager.ResetBindings();
                OptionsManager.Load();
            });
        }

        [Fact]
        public void TheSettingsFileIsReadSectionBySectionAndWrittenBack()
        {
            // A known volume is set first, so the 30 read below can only come from the file.
            Host.Do(() => OptionsManager.MasterVolume = 0.5f);
            // No window section: fullscreen stays as it is. An unknown key name leaves the action unbound.
            Load("<Settings><sound volume=\"30\" /><input type=\"Keyboard\"><bind action=\"Up\" button=\"W\" />" +
                 "<bind action=\"Shoot\" button=\"NoSuchKey\" /></input><input type=\"Gamepad\"><bind action=\"Shoot\" button=\"B\" /></input></Settings>");
            Assert.Equal(30, Host.Get(() => (int)OptionsManager.MasterVolumePercent));
            Assert.False(Host.Get(() => OptionsManager.IsFullscreen));
            Assert.Equal(Keys.W, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));
            Assert.Equal(Keys.None, Host.Get(() => OptionsManager.keyboard[ControlAction.Shoot]));
            Assert.Equal(GamepadButton.B, Host.Get(() => OptionsManager.gamepad[ControlAction.Shoot]));
            Host.Do(() => OptionsManager.Save());
            string saved = File.ReadAllText(file);
            Assert.Contains("<sound volume=\"30\" />", saved);
            // An action left unbound is not written back as a None binding.
            Assert.DoesNotContain("action=\"Shoot\" button=\"None\"", saved);

            // An out-of-range volume of 250 comes back as 100. A file with no input section leaves
            // Up at its reset default.
            Load("<Settings><sound volume=\"250\" /></Settings>");
            Assert.Equal(100, Host.Get(() => (int)OptionsManager.MasterVolumePercent));
            Assert.Equal(Keys.Up, Host.Get(() => OptionsManager.keyboard[ControlAction.Up]));

            // With no file, the volume comes out at 50 and a file holding that value is written.
            Load(null);
            Assert.Equal(50, Host.Get(() => (int)OptionsManager.MasterVolumePercent));
            Assert.Contains("<sound volume=\"50\" />", File.ReadAllText(file));
        }

        [Fact]
        public void AnUnreadableFileIsDeletedRewrittenAndReported()
        {
            string log = Host.BesideProgram(AppDomain.CurrentDomain.FriendlyName + ".error.log");
            // The log's earlier length lets the check below pass only if this Load appended to it.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            bool reported = Host.Get(() =>
            {
                File.WriteAllText(file, "not a settings file");
                OptionsManager.ResetBindings();
                OptionsManager.MasterVolume = 0.5f;
                OptionsManager.Load();
                bool flagged = (bool)Host.Field(typeof(MainGame), "criticalError");
                // The report would close this shared game at its next update.
                Host.SetField(typeof(MainGame), "criticalError", false);
                return flagged;
            });
            Assert.True(reported);
            Assert.True(new FileInfo(log).Length > before);
            Assert.Contains("<sound volume=\"50\" />", File.ReadAllText(file));
        }
    }
}
