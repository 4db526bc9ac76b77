/*
 * Holds display, volume and key settings, and loads game assets. OptionsManager reads and writes
 * an XML settings file next to the executable, keeps the fullscreen flag and the UI scale that
 * ToPixels applies, and pushes them to the graphics device. The keyboard and gamepad maps must be
 * filled by ResetBindings before Load overlays saved bindings onto them. ContentLoader splits
 * assets between a manager cleared by Unload() and a permanent one cleared by Unload(true),
 * renaming song files from .dat to .mp3 while loaded. MusicPlayer loads the looping music once and
 * restarts it when it stops.
 */
namespace Arcade
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using XMLData;

	internal static class OptionsManager
	{
		/// <summary>
		/// The settings file is named Settings and sits in the entry assembly's folder.
		/// </summary>
		private static readonly string file = Path.GetDirectoryName(System.Reflection.Assembly
			.GetEntryAssembly().Location) + "\\Settings";

		private static bool fullscreen = false;

		private static float scale = 1f;

		private static readonly Dictionary<ControlAction, Keys> defaultKeyboard
			= new Dictionary<ControlAction, Keys>
		{
			{ ControlAction.Up, Keys.Up },
			{ ControlAction.Down, Keys.Down },
			{ ControlAction.Left, Keys.Left },
			{ ControlAction.Right, Keys.Right },
			{ ControlAction.Shoot, Keys.Space },
		};

		private static readonly Dictionary<ControlAction, GamepadButton> defaultGamepad
			= new Dictionary<ControlAction, GamepadButton>
		{
			{ ControlAction.Move, GamepadButton.DPad },
			{ ControlAction.Shoot, GamepadButton.A },
		};

		public static Dictionary<ControlAction, Keys> keyboard;

		public static Dictionary<ControlAction, GamepadButton> gamepad;

		public static float MasterVolume
		{
			get { return SoundEffect.MasterVolume; }
			set
			{
				SoundEffect.MasterVolume = value;
				MediaPlayer.Volume = value;
			}
		}

		/// <summary>
		/// Volume as a whole percentage, e.g. 0.5 gives 50; Save writes this form.
		/// </summary>
		public static byte MasterVolumePercent
		{ get { return (byte)Math.Round(MasterVolume * 100); } }

		public static bool IsFullscreen
		{
			get { return fullscreen; }
			private set { fullscreen = value; }
		}

		public static float UiScale
		{
			get { return scale; }
			private set { scale = value; }
		}

		/// <summary>
		/// True for non-integer scales such as 1.5.
		/// </summary>
		public static bool HasFractionalScale
		{ get { return UiScale - (int)UiScale > 0; } }

		/// Scale X pixels to the current system resolution.
		public static int ToPixels(decimal x)
		{ return (int)Math.Round((float)x * UiScale); }

		/// Descale X pixels to the current system resolution.
		public static int ToPixelsInverse(decimal x)
		{ return (int)Math.Round((float)x / UiScale); }

		private static void SetSystemScale()
		{
			// In fullscreen the scale fits the window height to the screen height, e.g. a
			// 1080-pixel screen over a 270-pixel window gives 4; windowed, the scale is 1.
			UiScale = IsFullscreen
				? (float)WindowHost.SystemResolution.Height / WindowHost.Height : 1f;
		}

		public static void Load()
		{
			try
			{
				// When the file is missing, volume defaults to half and the current settings are
				// written out.
				if (File.Exists(file))
				{
					Settings settings;
					using (TextReader reader = new StreamReader(file))
						settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);

					if (settings.window != null)
					{
						IsFullscreen = settings.window.fullscreen;
						SetSystemScale();
					}

					if (settings.sound != null)
					{ MasterVolume = (settings.sound.volume > 100 ? 100 : settings.sound.volume) / 100f; }

					if (settings.input != null)
					{
						foreach (var input in settings.input)
						{
							if (input.type == "Keyboard")
							{
								foreach (var bind in input.bind)
								{
									try
									{
										Keys key;
										// An unparsable key name leaves Keys.None (value 0) in the
										// map, and Save skips zero keys, so such a binding
										// vanishes on the next save.
										Enum.TryParse(bind.button, out key);
										// A bad action name, or a map not yet filled by
										// ResetBindings, throws here and skips just this binding.
										keyboard[InputManager.ParseAction(bind.action)] = key;
									}
									catch
									{ }
								}
							}

							if (input.type == "Gamepad")
							{
								foreach (var bind in input.bind)
								{
									try
									{
										GamepadButton key;
										// An unparsable gamepad name stores
										// default(GamepadButton), which Save still writes.
										Enum.TryParse(bind.button, out key);
										gamepad[InputManager.ParseAction(bind.action)] = key;
									}
									catch
									{ }
								}
							}
						}
					}
				}
				else
				{
					MasterVolume = 0.5f;
					Save();
				}
			}
			catch (Exception e)
			{
				// Any failure while loading deletes the file and writes the current settings
				// fresh. Errors in this recovery are ignored, and the original error is reported
				// either way.
				try
				{
					if (File.Exists(file))
					{
						File.Delete(file);
						Save();
					}
				}
				catch
				{
					//DO NOTHING
				}

				ErrorLog.Report(e, false);
			}
		}

		public static void Save()
		{
			try
			{
				var settings = new Settings();

				settings.window = new Window();
				settings.window.fullscreen = IsFullscreen;

				settings.sound = new Sound();
				settings.sound.volume = MasterVolumePercent;

				var keyboardInput = new Input();
				keyboardInput.type = "Keyboard";
				keyboardInput.bind = new List<Bind>();
				foreach (var key in keyboard)
				{
					// Skips unbound keys (value 0), including ones Load failed to parse.
					if (key.Value == 0)
					{ continue; }

					keyboardInput.bind.Add(
						new Bind()
						{		action = key.Key.ToString(),		button = key.Value.ToString(), });
				}

				var gamepadInput = new Input();
				gamepadInput.type = "Gamepad";
				gamepadInput.bind = new List<Bind>();
				foreach (var key in gamepad)
				{
					gamepadInput.bind.Add(
						new Bind()
						{		action = key.Key.ToString(),		button = key.Value.ToString(), });
				}

				settings.input = new List<Input>();
				settings.input.Add(keyboardInput);
				settings.input.Add(gamepadInput);

				using (var stream = new StreamWriter(file))
				using (var writer = XmlWriter.Create(stream, new XmlWriterSettings
					{		Indent = true,		OmitXmlDeclaration = true,	}))
				{
					var serializer = new XmlSerializer(typeof(Settings));
					// Passing only the empty qualified name keeps the default xmlns attributes off
					// the root element.
					serializer.Serialize(writer, settings, new XmlSerializerNamespaces(
						new[] { XmlQualifiedName.Empty }));
				}
			}
			catch (Exception e)
			{
				ErrorLog.Report(e, false);
			}
		}

		/// Updates fullscreen settings, and windowbox logic.
		public static void ApplyDisplay()
		{
			// Infers the previous mode: a back buffer that differs from the scaled window size is
			// taken as fullscreen.
			bool wasFullscreen = MainGame.GraphicsManager.PreferredBackBufferWidth != ToPixels(WindowHost.Width) ||
				MainGame.GraphicsManager.PreferredBackBufferHeight != ToPixels(WindowHost.Height);
			MainGame.GraphicsManager.PreferredBackBufferWidth = IsFullscreen
				? WindowHost.SystemResolution.Width : ToPixels(WindowHost.Width);
			MainGame.GraphicsManager.PreferredBackBufferHeight = IsFullscreen
				? WindowHost.SystemResolution.Height : ToPixels(WindowHost.Height);
			MainGame.GraphicsManager.IsFullScreen = IsFullscreen;
			MainGame.GraphicsManager.ApplyChanges();
			WindowHost.SetBorderless(IsFullscreen);
			MainGame.GraphicsManager.ApplyChanges();
			// The window is recentred only when leaving fullscreen.
			if (wasFullscreen && !IsFullscreen) { WindowHost.CenterWindow(); }
		}

		public static void ResetBindings() {
			// Copies the defaults, so edits to the live maps leave the defaults intact.
			keyboard = defaultKeyboard.ToDictionary(x => x.Key, x => x.Value);
			gamepad = defaultGamepad.ToDictionary(x => x.Key, x => x.Value);
		}

		public static void ToggleFullscreen()
		{
			// The scale is updated before ApplyDisplay, so ToPixels there uses the new value.
			IsFullscreen = !IsFullscreen;
			SetSystemScale();
			Save();
			ApplyDisplay();
		}
	}

	internal static class ContentLoader
	{
		private static ContentManager permanentContent;

		private static ContentManager content;

		/// <summary>
		/// Song asset names loaded so far, which Unload(true) renames back.
		/// </summary>
		private static List<string> songs;        // Keep track of songs.

		public static void Initialize(MainGame engine)
		{
			content = engine.Content;
			content.RootDirectory = "Content";
			permanentContent = new ContentManager(engine.Services, "Content");
			songs = new List<string>();
		}

		public static T Load<T>(string assetName, bool permanent = false)
		{
			// Songs are stored as .dat. Loading renames one to .mp3, or deletes the stale .dat
			// when both exist, before the manager reads it.
			if (typeof(T).Equals(typeof(Song)))
			{
				if (File.Exists(content.RootDirectory + "/" + assetName + ".mp3")
					&& File.Exists(content.RootDirectory + "/" + assetName + ".dat"))
				{ File.Delete(content.RootDirectory + "/" + assetName + ".dat"); }
				else if (!File.Exists(content.RootDirectory + "/" + assetName + ".mp3")
					&& File.Exists(content.RootDirectory + "/" + assetName + ".dat"))
				{	File.Move(content.RootDirectory
						+ "/" + assetName + ".dat", content.RootDirectory + "/" + assetName + ".mp3"); }

				songs.Add(assetName);
			}

			try
			{
				return permanent
					? permanentContent.Load<T>(assetName)
					: content.Load<T>(assetName);
			}
			catch (ContentLoadException f)
			{
				// A content load failure is reported twice, the second time with the asset name,
				// and the caller gets default(T), which is null for reference types.
				ErrorLog.Report(f, true);
				ErrorLog.Report(new ContentLoadException(f.Message
					+ Environment.NewLine + assetName, f.InnerException), false);
			}
			catch (Exception e)
			{
				ErrorLog.Report(e, false);
			}

			return default(T);
		}

		public static T LoadIfExists<T>(string assetName)
		{
			// Checks only for the .xnb file, and unlike Load it does not catch load errors.
			return File.Exists(content.RootDirectory + "/" + assetName + ".xnb")
				? content.Load<T>(assetName)
				: default(T);
		}

		public static bool Exists(string file, string extension = "xnb")
		{
			return File.Exists(content.RootDirectory + "/" + file + "." + extension);
		}

		public static FileStream OpenStream(string file)
		{
			try
			{
				return new FileStream(content.RootDirectory + "/"
					+ file, FileMode.Open);
			}
			catch (Exception e)
			{
				ErrorLog.Report(e, false);
			}
			// Returns null when the file cannot be opened.
			return null;
		}

		/// Method for unloading content.
		public static void Unload(bool permanent = false)
		{
			if (permanent)
			{
				// A permanent unload also restores song files: an .mp3 becomes .dat, or is deleted
				// if a .dat already exists.
				permanentContent.Unload();
				foreach (var song in songs)
				{
					if (File.Exists(content.RootDirectory + "/" + song + ".mp3")
						&& !File.Exists(content.RootDirectory + "/" + song + ".dat"))
					{ File.Move( content.RootDirectory + "/" + song + ".mp3",
						content.RootDirectory + "/" + song + ".dat"); }

					if (File.Exists(content.RootDirectory + "/" + song + ".mp3")
						&& File.Exists(content.RootDirectory + "/" + song + ".dat"))
					{ File.Delete(content.RootDirectory + "/" + song + ".mp3"); }
				}
				
				songs.Clear();
			}
			else
			{
				// A non-permanent unload also disposes all sprite sheets.
				content.Unload();
				SpriteSheet.DisposeAll();
			}
		}
	}
	
	/// Class for playing level music.
	public static class MusicPlayer
	{
		private static Song music;

		public static void Start()
		{
			// Loads only once, into permanent content, and sets the music to repeat.
			if (music == null)
			{
				// Load music.
				music = ContentLoader.Load<Song>("Sounds/Music", true);
				MediaPlayer.IsRepeating = true;
			}
		}

		/// Set the background music.
		public static void Resume()
		{
			// Does nothing before Start or while the music is already playing.
			if (music != null && MediaPlayer.State != MediaState.Playing)
			{ MediaPlayer.Play(music); }
		}
	}
}
