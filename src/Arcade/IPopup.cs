/*
 * Contract for a modal overlay that is updated and drawn until it reports it is done.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Arcade {
    public interface IPopup {
        bool IsDone();

        void Update();

        void Draw(SpriteBatch spriteBatch);
    }
}
