namespace Arcade {
    /// <summary>
    /// Popup that the menu screen drives each frame until IsDone.
    /// </summary>
    public interface IPopup {
        bool IsDone { get; }

        void Initialize();
    }
}
