/*
 * Shows a popup with details of one star system, which is handed to a GUI built in LoadContent.
 * LoadContent must therefore run before the first Update or Draw, since the GUI, cursor and
 * background are only created there. Each Update drives the GUI, the cursor and the key bindings
 * in turn. Escape only sets a flag, and the screen exits at the end of that same Update. Draw
 * paints a black backdrop in one sprite batch, then the visible drawables and the cursor in a
 * second.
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
using PewEngine;
using Ralvero.Common.UI;
using PewEngine.Scenery;
using Ralvero.Common.Asset;
using PewEngine.Universe;
using PewPew.Guis;

namespace PewPew.Screens
{
    public class StarSystemInfoScreen : GameScreen, IKeyBindable
    {
        private StarSystem starSystem;
        private Texture2D background;
        private StarSystemInfoGui gui;
        private Cursor cursor;


        public List<KeyBinding> KeyBindings { get; set; }

        private List<IContextUpdatable> updateableObjects = new List<IContextUpdatable>();
        private List<IContextDrawable> drawableObjects = new List<IContextDrawable>();
        /// <summary>
        /// Set by the Escape binding and read after every binding has run, so the exit happens only
        /// once input handling is done.
        /// </summary>
        private bool exit;

        public StarSystemInfoScreen(SessionContext context, StarSystem system) : base(context)
        {
            this.IsPopup = true;
            this.starSystem = system;
            this.KeyBindings = new List<KeyBinding>();
            // Escape is ignored while another screen covers this one, so only an uncovered info
            // screen reacts to it.
            this.KeyBindings.Add(new KeyBinding(Keys.Escape, null, null, () => { if (!CoveredByOtherScreen) { exit = true; } }));
        }

        public override void LoadContent(SessionContext context)
        {
            base.LoadContent(context);
            gui = new StarSystemInfoGui(context, this.starSystem);
            drawableObjects.Add(gui);
            cursor = context.Content.Load<Cursor>("Game\\Cursor");
            background = context.Content.Load<Texture2D>("Assets\\Backgrounds\\blank");
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            gui.Update(context);
            cursor.Update(context);
            this.KeyBindings.ForEach(binding => binding.HandleInput(context));
            if (exit)
            {
                base.ExitScreen();
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);
            context.SpriteBatch.Begin();
            // Tinting the blank texture with Color.Black stretches a black fill over the whole
            // viewport behind the GUI.
            context.SpriteBatch.Draw(background, context.GraphicsDevice.Viewport.Bounds, Color.Black);
            context.SpriteBatch.End();
            // A second batch, begun only after the backdrop batch has ended, so the backdrop is
            // flushed before any GUI sprite.
            context.SpriteBatch.Begin();
            // Only items whose Visible is true are drawn, and the cursor is drawn after them so it
            // sits on top.
            drawableObjects.FindAll(item => item.Visible == true).ForEach(item => item.Draw(context));
            cursor.Draw(context);
            context.SpriteBatch.End();
        }
    }
}
