/*
 * Shows the given ship's inventory GUI as a popup over the screen below, darkening that screen
 * with a translucent black rectangle. Pressing Escape closes it.
 */
using Ralvero.Common;
using Ralvero.Common.Screen;
using PewEngine.Ships;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PewPew.Guis;

namespace PewPew.Screens
{
    public class InventoryScreen : GameScreen
    {
        #region Properties
        public Ship Ship { get; private set; }
        #endregion

        #region Fields
        private Texture2D shadedBackground;

        private InventoryGui gui;
        #endregion

        #region Constructor
        public InventoryScreen(SessionContext context, Ship playerShip)
            : base(context)
        {
            // As a popup, the screen beneath stays drawn, and this one draws over it.
            IsPopup = true;

            Ship = playerShip;

            gui = new InventoryGui(context, this);
        }
        #endregion

        #region LoadContent
        public override void LoadContent(SessionContext context)
        {
            base.LoadContent(context);

            // The blank texture is tinted and stretched over the viewport in Draw to shade the
            // screen behind.
            shadedBackground = context.Content.Load<Texture2D>("Assets\\Backgrounds\\blank");
        }
        #endregion

        #region Draw
        public override void Draw(DrawContext context)
        {
            base.Draw(context);

            context.SpriteBatch.Begin();
            // Alpha 200 of 255 leaves the covered screen faintly visible; the GUI is drawn inside
            // the same batch, after the shading.
            context.SpriteBatch.Draw(shadedBackground, context.GraphicsDevice.Viewport.Bounds, Color.FromNonPremultiplied(
                0, 0, 0, 200));

            gui.Draw(context);

            context.SpriteBatch.End();
        }
        #endregion

        #region Update
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            gui.Update(context);

            KeyboardState currentState = context.CurrentKeyboardState;

            // Exits only on the frame Escape goes down, so a held key closes the screen once and
            // does nothing more.
            if (currentState.IsKeyDown(Keys.Escape) & !context.LastKeyboardState.IsKeyDown(Keys.Escape))
            {
                ExitScreen();
            }
        }
        #endregion
    }
}
