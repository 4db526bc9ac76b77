/*
 * Holds the game window and the fixed logical resolution of 720 by 576 together with its
 * half-width and half-height. Initialize must run before the other methods, since they use the
 * stored window. CenterWindow centers the window on the desktop, scaling the half-sizes through
 * OptionsManager.ToPixels.
 */
using System;
using System.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
	internal static class WindowHost
	{
		private static GameWindow gameWindow;

		/// <summary>
		/// Read once, when the type is initialized, from the default adapter's current display
		/// mode.
		/// </summary>
		public static readonly Size SystemResolution = new Size(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);

		public static readonly int Width = 720;

		public static readonly int Height = 576;

		public static readonly int Center = Width / 2;

		public static readonly int Middle = Height / 2;

		public static void Initialize(GameWindow window)
		{
			gameWindow = window;
			window.Title = "The Powerpuff Girls in Mojo for Mayor";
		}

		public static void CenterWindow()
		{
			// E.g. a 1920-wide desktop with ToPixels(360) returning 720 gives x 240; each axis is
			// clamped at 0 so the window never starts off-screen.
			gameWindow.Position = new Microsoft.Xna.Framework.Point(Math.Max(0, SystemResolution.Width / 2 - OptionsManager.ToPixels(Center)), Math.Max(0, SystemResolution.Height / 2 - OptionsManager.ToPixels(Middle)));
		}

		public static void SetBorderless(bool borderless)
		{
			gameWindow.IsBorderless = borderless;
		}
	}
}
