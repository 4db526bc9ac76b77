/*
 * Drives the game from an SDL virtual controller instead of a real gamepad. VirtualPad binds SDL's
 * virtual-joystick functions from the library MonoGame has loaded and calls them on the game
 * thread. Each change to a button or axis is followed by a few frames, so the game's update sees
 * it. The test plays the title menu, a stage and the Gamepad controls page. It puts the bindings
 * back to their defaults and saves them before the pad is detached, so later tests start from the
 * default controls.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Arcade.Tests
{
    /// <summary>
    /// Stand-in gamepad: an SDL virtual game controller attached in this process to the SDL that
    /// MonoGame loaded, which MonoGame's GamePad then reads like a real pad.
    /// </summary>
    internal sealed class VirtualPad : IDisposable
    {
        /// <summary>
        /// Each delegate mirrors the native signature of one SDL function, so a looked-up export
        /// can be called as a C# method.
        /// </summary>
        private delegate int Attach(int type, int axes, int buttons, int hats);
        private delegate int Detach(int index);
        private delegate IntPtr Open(int index);
        private delegate int SetButton(IntPtr joystick, int button, byte value);
        private delegate int SetAxis(IntPtr joystick, int axis, short value);

        // SDL's game controller button order.
        public const int A = 0, B = 1, Back = 4, Start = 6, DUp = 11, DDown = 12, DLeft = 13, DRight = 14;

        private readonly int index;
        private readonly IntPtr joystick;

        /// <summary>
        /// Reads the handle of the loaded SDL library from MonoGame's internal Sdl class, finds the
        /// export "SDL_" + name and wraps it as T. The lookup is repeated on every call.
        /// </summary>
        private static T Sdl<T>(string name)
        {
            var library = (IntPtr)Host.Field(typeof(Game).Assembly.GetType("Sdl"), "NativeLibrary");
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, "SDL_" + name));
        }

        public VirtualPad()
        {
            // Attaches a virtual device with six axes, fifteen buttons (enough for index 14,
            // DRight) and no hats, then opens it. Both calls run on the game thread.
            index = Host.Get(() => Sdl<Attach>("JoystickAttachVirtual")(1, 6, 15, 0));
            joystick = Host.Get(() => Sdl<Open>("JoystickOpen")(index));
            // Waits until MonoGame reports a pad as player one, so no test starts before the pad
            // is seen.
            Host.WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsConnected);
        }

        public void Hold(int button, bool down = true)
        {
            // Button values are 1 for down and 0 for up. Three frames then let the game read the
            // new state.
            Host.Do(() => Sdl<SetButton>("JoystickSetVirtualButton")(joystick, button, (byte)(down ? 1 : 0)));
            Host.Frames(3);
        }

        /// <summary>
        /// A press is a hold of about three frames followed by a release of three frames.
        /// </summary>
        public void Press(int button)
        {
            Hold(button);
            Hold(button, false);
        }

        public void Stick(short x)
        {
            // Axis 0 is the first axis. short.MinValue pushes it fully to one end, and 0 centres
            // it.
            Host.Do(() => Sdl<SetAxis>("JoystickSetVirtualAxis")(joystick, 0, x));
            Host.Frames(3);
        }

        public void Dispose()
        {
            // Detaches the device and waits for the disconnect, so no later test still sees a pad
            // as player one.
            Host.Do(() => Sdl<Detach>("JoystickDetachVirtual")(index));
            Host.WaitUntil(() => !GamePad.GetState(PlayerIndex.One).IsConnected);
        }
    }

    public class GamepadTests
    {
        [Fact]
        public void TheGameIsPlayedFromPadOneWithPadPromptsWhileItIsInUse()
        {
            // The using block detaches the pad even when an assertion inside it fails.
            using (var pad = new VirtualPad())
            {
                MenuScreen menu = Host.Title();
                // A pad press marks the pad as the input in use. The Shoot prompt then shows the
                // pad's A button after the button character instead of a key.
                pad.Press(VirtualPad.DDown);
                Assert.True(Host.Get(() => InputManager.Gamepad.InputUsed));
                Assert.Equal(TextRenderer.buttonChar + "A", Host.Get(() => InputManager.ButtonLabel(ControlAction.Shoot)));
                // DUp returns to the first row, and A confirms it, which starts a stage.
                pad.Press(VirtualPad.DUp);
                pad.Press(VirtualPad.A);
                Host.WaitUntil(() => Host.Screen is GameScreen && !Host.Screen.IsLoadingContent);
                var stage = (GameScreen)Host.Get(() => Host.Screen);
                // Waits just over a second before Start closes the stage dialog, the same pause
                // CloseDialog takes before its key.
                Host.Frames(Program.FPS + 2);
                pad.Press(VirtualPad.Start);
                Host.WaitUntil(() => Host.Field(stage, "message") == null);

                Host.Frames(12);
                float x = Host.Get(() => stage.Leader.GetWorldPosition().X);
                // Holding DLeft for about seven frames in all must carry the leader more than 10
                // units left.
                pad.Hold(VirtualPad.DLeft);
                Host.Frames(4);
                pad.Hold(VirtualPad.DLeft, false);
                Assert.True(Host.Get(() => stage.Leader.GetWorldPosition().X) < x - 10);
                // The entity list is emptied first, so any spray found afterwards comes from this
                // A press.
                Host.Do(() => PlayTests.Entities(stage).Clear());
                pad.Press(VirtualPad.A);
                Assert.Contains(Host.Get(() => PlayTests.Entities(stage)), e => e is BlossomSpray);

                // Bound to the left stick, the stick moves the leader instead.
                Host.Do(() => OptionsManager.gamepad[ControlAction.Move] = GamepadButton.LS);
                pad.Stick(short.MinValue);
                // With Move bound to the left stick, pushing axis 0 to its minimum counts as
                // holding Left.
                Assert.True(Host.Get(() => InputManager.IsHeld(ControlAction.Left)));
                // The stick is centred and the bindings are reset before leaving the stage, so no
                // held direction or changed binding carries on.
                pad.Stick(0);
                Host.Do(() => OptionsManager.ResetBindings());

                pad.Press(VirtualPad.Back);
                Host.WaitUntil(() => Host.Screen is MenuScreen);

                // The Shoot binding waits for one pad button; a move button is refused.
                menu = MenuTests.ControlsPage(OptionItem.Gamepad);
                MenuTests.Select(menu, OptionItem.BtnShoot);
                // A opens the capture popup for Shoot. DDown is then refused, so the popup stays
                // open. B is taken, which closes the popup and binds Shoot to B.
                pad.Press(VirtualPad.A);
                Assert.NotNull(Host.Get(() => Host.Field(menu, "popup")));
                pad.Press(VirtualPad.DDown);
                Assert.NotNull(Host.Get(() => Host.Field(menu, "popup")));
                pad.Press(VirtualPad.B);
                Host.WaitUntil(() => Host.Field(menu, "popup") == null);
                Assert.Equal(GamepadButton.B, Host.Get(() => OptionsManager.gamepad[ControlAction.Shoot]));
                // Saving the defaults also rewrites the Settings file, so the B binding does not
                // last beyond this test.
                Host.Do(() => { OptionsManager.ResetBindings(); OptionsManager.Save(); });
            }
            Host.Press(Keys.Escape);
        }
    }
}
