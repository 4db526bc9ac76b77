/*
 * A menu page holds an ordered list of rows plus a selected index, where -1 means nothing is
 * selected. Row i is drawn, and hit-tested by the mouse, at MenuScreen.StartPosition.Y plus i
 * times MenuItem.Height. Keyboard movement wraps around and skips rows whose HasAction is false.
 * Subclasses add their rows in the constructor, then call SetParentPage, or SelectById, to start
 * on Back. The file also holds the concrete option, control and sound pages, along with the main
 * menu, which delays a button's action by a short press animation driven by a Timer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
	internal abstract class MenuPage
	{
		protected MainGame engine;

		protected MenuScreen menu;

		private MenuPageId parentId;

		/// <summary>
		/// Row order on screen equals list order; selectedIndex indexes this list.
		/// </summary>
		private List<MenuItem> items;

		/// <summary>
		/// Either -1 for no selection or a valid index into items.
		/// </summary>
		private int selectedIndex;

		public MenuPageId GetParentId()
		{
			return parentId;
		}

		private void SetParentId(MenuPageId id)
		{
			parentId = id;
		}

		public int GetSelectedIndex()
		{
			return selectedIndex;
		}

		private void SetSelectedIndex(int index)
		{
			selectedIndex = index;
		}

		public bool HasNoSelection()
		{
			return GetSelectedIndex() == -1;
		}

		public int GetItemCount()
		{
			return items.Count;
		}

		public MenuPage(MainGame game, MenuScreen menuScreen)
		{
			engine = game;
			menu = menuScreen;
			items = new List<MenuItem>();
			SetSelectedIndex(0);
		}

		/// <summary>
		/// Must run after the rows are added, because it selects Back; without an actionable Back
		/// row the selection becomes -1.
		/// </summary>
		protected void SetParentPage(MenuPageId id)
		{
			SetParentId(id);
			SelectById(OptionItem.Back);
		}

		protected void AddItem(MenuItem item)
		{
			items.Add(item);
		}

		/// <summary>
		/// Returns the first row with this id that is also of type T; rows with the id but another
		/// type are skipped, and null comes back if none match.
		/// </summary>
		public T GetItem<T>(OptionItem id) where T : MenuItem
		{
			foreach (MenuItem item in items)
			{
				if (item.GetId() == id)
				{
					T val = item as T;
					if (val != null)
					{
						return val;
					}
				}
			}
			return null;
		}

		protected bool IsSelected(OptionItem id)
		{
			// False when nothing is selected or the selected row has no action, so subclasses only
			// intercept actionable rows.
			if (GetSelectedIndex() != -1 && items[GetSelectedIndex()].HasAction())
			{
				return items[GetSelectedIndex()].GetId() == id;
			}
			return false;
		}

		/// <summary>
		/// Unlike IsSelected, this returns the id even for a row without an action.
		/// </summary>
		public OptionItem GetSelectedId()
		{
			if (GetSelectedIndex() != -1)
			{
				return items[GetSelectedIndex()].GetId();
			}
			return OptionItem.None;
		}

		/// <summary>
		/// Puts the found item into reading mode so it can be handed straight to the menu as a
		/// popup; returns null if the id is not a KeyBindingItem.
		/// </summary>
		protected KeyBindingItem GetKeyItem(OptionItem id)
		{
			KeyBindingItem item = this.GetItem<KeyBindingItem>(id);
			item?.StartReading();
			return item;
		}

		protected GamepadBindingItem GetButtonItem(OptionItem id)
		{
			GamepadBindingItem item = this.GetItem<GamepadBindingItem>(id);
			item?.StartReading();
			return item;
		}

		public void MoveDown()
		{
			// Past the last row it wraps to 0, e.g. with 5 rows index 4 goes to 0.
			if (GetSelectedIndex() < items.Count - 1)
			{
				SetSelectedIndex(GetSelectedIndex() + 1);
			}
			else
			{
				SetSelectedIndex(0);
			}
			// Recurses until it lands on a row with an action, so spacer rows are stepped over.
			if (!items[GetSelectedIndex()].HasAction())
			{
				MoveDown();
			}
		}

		public void MoveUp()
		{
			if (GetSelectedIndex() > 0)
			{
				SetSelectedIndex(GetSelectedIndex() - 1);
			}
			else
			{
				// Wraps upward from row 0 to the last row, then skips action-less rows the same
				// way as MoveDown.
				SetSelectedIndex(items.Count - 1);
			}
			if (!items[GetSelectedIndex()].HasAction())
			{
				MoveUp();
			}
		}

		public void SelectIndex(int index)
		{
			// Passing -1, or the index of a row without an action, clears the selection.
			if (index > -1 && items[index].HasAction())
			{
				SetSelectedIndex(index);
			}
			else
			{
				SetSelectedIndex(-1);
			}
		}

		public void SelectById(OptionItem id)
		{
			// Cleared first, so a missing id leaves no selection; if several rows match, the last
			// one wins.
			SetSelectedIndex(-1);
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].GetId() == id && items[i].HasAction())
				{
					SetSelectedIndex(i);
				}
			}
		}

		public void SelectByMouse()
		{
			// Only acts while the cursor is horizontally inside the window; otherwise the old
			// selection stays.
			if (InputManager.Mouse.Position.X > 0 && InputManager.Mouse.Position.X < WindowHost.Width)
			{
				SetSelectedIndex(-1);
				for (int i = 0; i < items.Count; i++)
				{
					// Row bounds are exclusive, e.g. with StartPosition.Y 100 and Height 20, Y 125
					// picks row 1, while Y 120 on a border or an action-less row leaves -1.
					if (items[i].HasAction() && InputManager.Mouse.Position.Y > MenuScreen.StartPosition.Y + i * MenuItem.Height && InputManager.Mouse.Position.Y < MenuScreen.StartPosition.Y + (i + 1) * MenuItem.Height)
					{
						SetSelectedIndex(i);
					}
				}
			}
		}

		public void Back()
		{
			// Moves the selection to Back before activating it, so the page remembers Back as
			// selected.
			SelectById(OptionItem.Back);
			if (GetSelectedIndex() != -1)
			{
				items[GetSelectedIndex()].Activate();
			}
		}

		public void Activate()
		{
			if (GetSelectedIndex() != -1)
			{
				items[GetSelectedIndex()].Activate();
			}
		}

		/// <summary>
		/// Left/right go to the selected row's MoveNext and MovePrevious unless a subclass
		/// intercepts them first.
		/// </summary>
		public virtual void Increase()
		{
			if (GetSelectedIndex() != -1)
			{
				items[GetSelectedIndex()].MoveNext();
			}
		}

		public virtual void Decrease()
		{
			if (GetSelectedIndex() != -1)
			{
				items[GetSelectedIndex()].MovePrevious();
			}
		}

		public void DrawItems(SpriteBatch spriteBatch)
		{
			for (int i = 0; i < items.Count; i++)
			{
				// The highlight flag comes from comparing with the selection, so -1 draws every
				// row plain.
				items[i].Draw(spriteBatch, MenuScreen.StartPosition.Y + i * MenuItem.Height, i == GetSelectedIndex());
			}
		}
	}
	/// <summary>
	/// Controls hub that links to the keyboard and gamepad binding pages and offers a reset; the
	/// id-None row is a blank spacer.
	/// </summary>
	internal class OptionsPage : MenuPage
	{
		public OptionsPage(MainGame game, MenuScreen menuScreen)
			: base(game, menuScreen)
		{
			AddItem(new MenuItem(OptionItem.Keyboard, "Keyboard", OpenKeyboard));
			AddItem(new MenuItem(OptionItem.Gamepad, "Gamepad", OpenGamepad));
			AddItem(new MenuItem(OptionItem.None));
			AddItem(new MenuItem(OptionItem.DefaultControls, "Reset", ResetControls));
			AddItem(new MenuItem(OptionItem.Back, "Back", menuScreen.ReturnToOptions));
			SetParentPage(MenuPageId.Options);
		}

		private void OpenKeyboard()
		{
			menu.SetCurrentPage(MenuPageId.Keyboard, "KEYBOARD", true);
		}

		private void OpenGamepad()
		{
			menu.SetCurrentPage(MenuPageId.Gamepad, "GAMEPAD", true);
		}

		private void ResetControls()
		{
			// Saves right away, then refreshes the menu's displayed values before showing the
			// confirmation popup.
			OptionsManager.ResetBindings();
			OptionsManager.Save();
			menu.BindMenuValues();
			menu.SetPopup(new MessagePopup(OptionItem.Controls, "Controls reset to default."));
		}
	}
	/// <summary>
	/// Gamepad bindings, with a choice of move input among the LS, RS and DPad labels and a
	/// captured button for shoot.
	/// </summary>
	internal class ControlsPage : MenuPage
	{
		public ControlsPage(MainGame game, MenuScreen menuScreen)
			: base(game, menuScreen)
		{
			AddItem(new ChoiceMenuItem(OptionItem.BtnMove, "Move", new string[3]
			{
				InputManager.Gamepad.GetButtonLabel(GamepadButton.LS),
				InputManager.Gamepad.GetButtonLabel(GamepadButton.RS),
				InputManager.Gamepad.GetButtonLabel(GamepadButton.DPad)
			}, OnMoveChanged));
			AddItem(new GamepadBindingItem(OptionItem.BtnShoot, "Shoot", BindShoot));
			AddItem(new MenuItem(OptionItem.None));
			AddItem(new MenuItem(OptionItem.Back, "Back", menuScreen.ShowControls));
			SetParentPage(MenuPageId.Controls);
		}

		private void OnMoveChanged()
		{
			CycleMove();
		}

		private GamepadButton GetMoveButton()
		{
			// Maps the displayed label back to a button by comparing labels; any other label
			// counts as LS.
			if (this.GetItem<ChoiceMenuItem>(OptionItem.BtnMove).SelectedItem() == InputManager.Gamepad.GetButtonLabel(GamepadButton.RS))
			{
				return GamepadButton.RS;
			}
			if (this.GetItem<ChoiceMenuItem>(OptionItem.BtnMove).SelectedItem() == InputManager.Gamepad.GetButtonLabel(GamepadButton.DPad))
			{
				return GamepadButton.DPad;
			}
			return GamepadButton.LS;
		}

		private void CycleMove(bool forward = true)
		{
			// Keeps cycling while shoot is bound to a move direction, and each step is written to
			// the gamepad Move binding.
			do
			{
				if (forward)
				{
					this.GetItem<ChoiceMenuItem>(OptionItem.BtnMove).NextItem();
				}
				else
				{
					this.GetItem<ChoiceMenuItem>(OptionItem.BtnMove).PreviousItem();
				}
				OptionsManager.gamepad[ControlAction.Move] = GetMoveButton();
			}
			while (GamePadInput.IsShootOnMoveButton());
			// Saved once, after the loop has settled on a binding.
			OptionsManager.Save();
		}

		private void StartButtonBinding(OptionItem id)
		{
			// The item is already in reading mode from GetButtonItem when the menu takes it as the
			// popup.
			menu.SetPopup(GetButtonItem(id));
		}

		private void BindShoot()
		{
			StartButtonBinding(OptionItem.BtnShoot);
		}

		public override void Increase()
		{
			// On the Move row, left and right cycle the binding directly, so the change is written
			// and saved instead of going through the item's own MoveNext.
			if (IsSelected(OptionItem.BtnMove))
			{
				CycleMove();
				return;
			}
			base.Increase();
		}

		public override void Decrease()
		{
			if (IsSelected(OptionItem.BtnMove))
			{
				CycleMove(forward: false);
				return;
			}
			base.Decrease();
		}
	}
	/// <summary>
	/// Keyboard bindings for four directions and shoot; each row's action opens that same row as a
	/// key-capture popup.
	/// </summary>
	internal class KeyboardControlsPage : MenuPage
	{
		public KeyboardControlsPage(MainGame game, MenuScreen menuScreen)
			: base(game, menuScreen)
		{
			AddItem(new KeyBindingItem(OptionItem.KeyUp, "Up", BindUp));
			AddItem(new KeyBindingItem(OptionItem.KeyDown, "Down", BindDown));
			AddItem(new KeyBindingItem(OptionItem.KeyLeft, "Left", BindLeft));
			AddItem(new KeyBindingItem(OptionItem.KeyRight, "Right", BindRight));
			AddItem(new KeyBindingItem(OptionItem.KeyShoot, "Shoot", BindShoot));
			AddItem(new MenuItem(OptionItem.None));
			AddItem(new MenuItem(OptionItem.Back, "Back", menuScreen.ShowControls));
			SetParentPage(MenuPageId.Controls);
		}

		private void BindUp()
		{
			StartKeyBinding(OptionItem.KeyUp);
		}

		private void BindDown()
		{
			StartKeyBinding(OptionItem.KeyDown);
		}

		private void BindLeft()
		{
			StartKeyBinding(OptionItem.KeyLeft);
		}

		private void BindRight()
		{
			StartKeyBinding(OptionItem.KeyRight);
		}

		private void StartKeyBinding(OptionItem id)
		{
			menu.SetPopup(GetKeyItem(id));
		}

		private void BindShoot()
		{
			StartKeyBinding(OptionItem.KeyShoot);
		}
	}
	/// <summary>
	/// Main menu with three stacked buttons that are highlighted by mouse hover or by up/down.
	/// Confirm marks the highlighted button as pressed and starts timerPressed. When the timer
	/// fires, that button's action runs. While the timer is running, all input except cancel is
	/// ignored.
	/// </summary>
	internal class MainMenuScreen
	{
		protected MainGame engine;

		protected MenuScreen menu;

		private MenuButton[] buttons;

		private Timer timerPressed;

		private Rectangle frame;

		public MainMenuScreen(MainGame game, MenuScreen menuScreen)
		{
			engine = game;
			menu = menuScreen;
			// A Timer built with a callback starts at once, so it is stopped here until a press;
			// it runs Program.FPS / 5 ticks, e.g. 12 at 60.
			timerPressed = new Timer(Program.FPS / 5, OnPressedTimeout);
			timerPressed.Stop();
		}

		public void Initialize()
		{
			buttons = new MenuButton[3];
			buttons[0] = new MenuButton("PLAY", Play);
			buttons[1] = new MenuButton("OPTIONS", OpenOptions);
			buttons[2] = new MenuButton("HELP", OpenHelp);
			// The first button starts highlighted so keyboard navigation has a starting point.
			buttons[0].SetActive();
			// The frame spans the whole button column and is used for both hover and click tests.
			frame = new Rectangle((int)MenuButton.StartPosition.X, (int)MenuButton.StartPosition.Y, (int)MenuButton.Size.X, buttons.Length * (int)MenuButton.Size.Y);
		}

		public void Update()
		{
			foreach (MenuButton button in buttons)
			{
				button.Animate();
			}
			timerPressed.Tick();
			if (!timerPressed.IsRunning())
			{
				if (InputManager.Mouse.HasMoved() && InputManager.Mouse.ContainsCursor(frame))
				{
					// Row is the offset divided by button height, e.g. height 40 and 90 px below
					// the start gives row 2; being inside the frame keeps it within range.
					int hovered = (InputManager.Mouse.Position.Y - (int)MenuButton.StartPosition.Y) / (int)MenuButton.Size.Y;
					for (int i = 0; i < buttons.Length; i++)
					{
						if (i == hovered)
						{
							buttons[i].SetActive();
						}
						else
						{
							buttons[i].SetInactive();
						}
					}
				}
				// Whether the cursor is over the buttons is passed in, so a click counts only
				// there.
				if (InputManager.IsConfirmPressed(InputManager.Mouse.ContainsCursor(frame)))
				{
					for (int i = 0; i < buttons.Length; i++)
					{
						if (buttons[i].IsHighlighted())
						{
							buttons[i].SetPressed();
							timerPressed.Start();
							break;
						}
					}
				}
				if (InputManager.IsDownPressed())
				{
					// The loop stops before the last button, so down does nothing at the bottom
					// and there is no wrap; up mirrors this at the top.
					for (int i = 0; i < buttons.Length - 1; i++)
					{
						if (buttons[i].IsHighlighted())
						{
							foreach (MenuButton other in buttons)
							{
								other.SetInactive();
							}
							buttons[i + 1].SetActive();
							break;
						}
					}
				}
				if (InputManager.IsUpPressed())
				{
					for (int i = 1; i < buttons.Length; i++)
					{
						if (buttons[i].IsHighlighted())
						{
							foreach (MenuButton other in buttons)
							{
								other.SetInactive();
							}
							buttons[i - 1].SetActive();
							break;
						}
					}
				}
			}
			// Checked outside the timer guard, so cancel exits even during a press animation.
			if (InputManager.IsCancelPressed())
			{
				engine.Exit();
			}
		}

		private void OnPressedTimeout()
		{
			// Stopped first, because a Timer with a callback would otherwise fire again every
			// interval.
			timerPressed.Stop();
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].IsHighlighted())
				{
					buttons[i].Activate();
					buttons[i].SetActive();
					break;
				}
			}
		}

		private void Play()
		{
			engine.ShowGame();
		}

		private void OpenOptions()
		{
			menu.EnableOptions();
		}

		private void OpenHelp()
		{
			menu.ShowHelp();
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Draw(spriteBatch, i);
			}
		}
	}
	/// <summary>
	/// Sound and display settings page with a volume slider, a fullscreen toggle, a link to
	/// controls and Back; options are saved whenever the page is left.
	/// </summary>
	internal class SoundOptionsPage : MenuPage
	{
		public SoundOptionsPage(MainGame game, MenuScreen menuScreen)
			: base(game, menuScreen)
		{
			AddItem(new MenuItem(OptionItem.None, "Music volume:"));
			AddItem(new SliderMenuItem(OptionItem.Volume, OnVolumePress, OnVolumeDrag));
			AddItem(new ToggleMenuItem(OptionItem.Fullscreen, "Fullscreen:", ToggleFullscreen));
			AddItem(new MenuItem(OptionItem.Controls, "Controls", OpenControls));
			AddItem(new MenuItem(OptionItem.None));
			AddItem(new MenuItem(OptionItem.Back, "Back", GoBack));
			SelectById(OptionItem.Back);
		}

		public void ToggleFullscreen()
		{
			// Flips the displayed toggle first, then applies the fullscreen change.
			this.GetItem<ToggleMenuItem>(OptionItem.Fullscreen).Toggle();
			OptionsManager.ToggleFullscreen();
		}

		private void OnVolumePress()
		{
			// Only a left-mouse press opens the slider as a drag popup; keyboard users change
			// volume through Increase and Decrease instead.
			if (InputManager.Mouse.IsButtonPressed(MouseButton.Left))
			{
				menu.SetPopup(this.GetItem<SliderMenuItem>(OptionItem.Volume));
			}
		}

		private void OnVolumeDrag()
		{
			// Maps 0 to 100 onto 0 to 1, e.g. 70 becomes 0.7.
			OptionsManager.MasterVolume = (int)this.GetItem<SliderMenuItem>(OptionItem.Volume).GetValue() / 100f;
		}

		private void OpenControls()
		{
			OptionsManager.Save();
			menu.SetCurrentPage(MenuPageId.Controls, "CONTROLS", false);
		}

		private void GoBack()
		{
			OptionsManager.Save();
			SelectById(OptionItem.Back);
			menu.DisableOptions();
		}

		public override void Increase()
		{
			// On the fullscreen row, both left and right simply toggle it.
			if (IsSelected(OptionItem.Fullscreen))
			{
				ToggleFullscreen();
				return;
			}
			base.Increase();
		}

		public override void Decrease()
		{
			if (IsSelected(OptionItem.Fullscreen))
			{
				ToggleFullscreen();
				return;
			}
			base.Decrease();
		}
	}
}
