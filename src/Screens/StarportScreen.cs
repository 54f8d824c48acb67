/*
 * Hosts the starport menus as a popup made of five GUIs created in a fixed order; index 0, the
 * starport GUI, acts as the main menu. Each frame only enabled GUIs are updated and drawn, over a
 * black backdrop, with the cursor drawn last. Escape pressed while the first GUI is visible exits
 * the screen. From any other state, Escape hides and disables every GUI and brings back only the
 * first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Ralvero.Common;
using Ralvero.Common.Screen;
using PewPew.Guis;
using Ralvero.Common.Asset;
using Ralvero.Common.UI;
using PewEngine;
using Ralvero.Common.Camera;
using PewEngine.Ships;
using PewEngine.Modules.Weapons;
using PewEngine.Modules;
using PewEngine.Store;

namespace PewPew.Screens
{
    public class StarportScreen : GameScreen
    {
        /// <summary>
        /// Order matters: Update treats guis[0] as the main menu that Escape returns to.
        /// </summary>
        internal List<GraphicalUI> guis = new List<GraphicalUI>();
        private Texture2D shadedBackground;
        private Cursor cursor;

        public StarportScreen(SessionContext context, Ship playerShip) : base(context)
        {
            this.IsPopup = true;
            guis.Add(new PlanetStartportGui(context, this));
            guis.Add(new PlanetModuleGui(context, this));
            guis.Add(new PlanetTradeGoodsGui(context, this));
            guis.Add(new PlanetConsumableGui(context, this));
            guis.Add(new PlanetShipyardGui(context, this));
            cursor = context.Content.Load<Cursor>("Game\\Cursor");
        }

        public override void LoadContent(SessionContext context)
        {
            base.LoadContent(context);
            shadedBackground = context.Content.Load<Texture2D>("Assets\\Backgrounds\\blank");
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);
            context.SpriteBatch.Begin();
            // FromNonPremultiplied(0,0,0,255) is opaque black, so nothing of the screens beneath
            // shows through.
            context.SpriteBatch.Draw(shadedBackground, context.GraphicsDevice.Viewport.Bounds, Color.FromNonPremultiplied(0,0,0,255));
            guis.FindAll(gui => gui.Enabled == true).ForEach(g => g.Draw(context));
            cursor.Draw(context);
            context.SpriteBatch.End();
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            guis.FindAll(gui => gui.Enabled == true).ForEach(g => g.Update(context));
            KeyboardState keyboardState = context.CurrentKeyboardState;
            // Reacts only on the frame the key goes down, so holding Escape triggers once rather
            // than every frame.
            if (keyboardState.IsKeyDown(Keys.Escape) && !context.LastKeyboardState.IsKeyDown(Keys.Escape))
            {
                // Only an open main menu leads to exit; any submenu first falls back to it.
                if (guis[0].Visible)
                {
                    base.ExitScreen();
                }
                else
                {
                    // Everything is cleared before index 0 is set back, since the reverse order
                    // would hide the main menu again.
                    guis.ForEach(g => g.Visible = false);
                    guis.ForEach(g => g.Enabled = false);
                    guis[0].Visible = true;
                    guis[0].Enabled = true;
                }
            }

            cursor.Update(context);
        }
    }
}
