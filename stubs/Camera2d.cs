// Ralvero.Common replacement: a 2D camera whose Position is the world point at the top left of
// the view.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Camera
{
    public class Camera2d
    {
        public Camera2d(Viewport viewport)
        {
            Viewport = viewport;
        }

        public Vector2 Position { get; set; }

        public Viewport Viewport { get; private set; }

        /// <summary>
        /// Centres the view on the given world point.
        /// </summary>
        public void LookAt(Vector2 point)
        {
            Position = point - new Vector2(Viewport.Width / 2f, Viewport.Height / 2f);
        }

        /// <summary>
        /// A layer with parallax p moves p times as fast as the camera.
        /// </summary>
        public Matrix GetViewMatrix(Vector2 parallax)
        {
            return Matrix.CreateTranslation(new Vector3(-Position * parallax, 0f));
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition, Vector2 parallax)
        {
            return Vector2.Transform(screenPosition, Matrix.Invert(GetViewMatrix(parallax)));
        }
    }
}
