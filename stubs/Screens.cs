// Ralvero.Common replacement: game screens and the screen manager that stacks them.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Screen
{
    public abstract class GameScreen
    {
        protected GameScreen(SessionContext context)
        {
            SessionContext = context;
        }

        public SessionContext SessionContext { get; private set; }
        public ScreenManager ScreenManager { get; internal set; }
        public bool IsPopup { get; set; }
        public bool CoveredByOtherScreen { get; set; }
        public bool IsExiting { get; private set; }
        public TimeSpan TransitionOnTime { get; set; }
        public TimeSpan TransitionOffTime { get; set; }

        internal TimeSpan ExitTimeLeft;

        public virtual void LoadContent(SessionContext context)
        {
        }

        public virtual void Update(UpdateContext context)
        {
        }

        public virtual void Draw(DrawContext context)
        {
        }

        /// <summary>
        /// The screen stops taking updates and is removed once TransitionOffTime has passed.
        /// </summary>
        public void ExitScreen()
        {
            IsExiting = true;
            ExitTimeLeft = TransitionOffTime;
        }
    }

    /// <summary>
    /// A stack of screens: all are updated, the top one uncovered; drawing starts at the topmost
    /// screen that is not a popup.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        private readonly SessionContext sessionContext;
        private readonly List<GameScreen> screens = new List<GameScreen>();

        public ScreenManager(Game game, SessionContext context)
            : base(game)
        {
            sessionContext = context;
        }

        public List<GameScreen> GetScreens()
        {
            return screens.ToList();
        }

        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            screen.LoadContent(sessionContext);
            screens.Add(screen);
        }

        public override void Update(GameTime gameTime)
        {
            List<GameScreen> current = screens.ToList();
            List<GameScreen> active = current.FindAll(screen => !screen.IsExiting);
            foreach (GameScreen screen in current)
            {
                if (screen.IsExiting)
                {
                    screen.ExitTimeLeft -= gameTime.ElapsedGameTime;
                    if (screen.ExitTimeLeft <= TimeSpan.Zero) screens.Remove(screen);
                    continue;
                }
                screen.CoveredByOtherScreen = active.IndexOf(screen) < active.Count - 1;
                screen.Update(sessionContext.UpdateContext);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            List<GameScreen> current = screens.ToList();
            int first = current.FindLastIndex(screen => !screen.IsPopup);
            for (int i = Math.Max(first, 0); i < current.Count; i++)
            {
                current[i].Draw(sessionContext.DrawContext);
            }
        }
    }

    public class BackgroundScreen : GameScreen
    {
        public BackgroundScreen(SessionContext context)
            : base(context)
        {
        }

        public override void Draw(DrawContext context)
        {
            context.GraphicsDevice.Clear(Color.Black);
        }
    }

    /// <summary>
    /// Exits every screen, shows "Loading..." until they are gone, then adds the given screens.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        private readonly SpriteFont font;
        private readonly GameScreen[] screensToLoad;
        private bool drawn;

        private LoadingScreen(SessionContext context, SpriteFont font, GameScreen[] screensToLoad)
            : base(context)
        {
            this.font = font;
            this.screensToLoad = screensToLoad;
        }

        public static void Load(SessionContext context, ScreenManager screenManager, bool loadingIsSlow, SpriteFont font, params GameScreen[] screensToLoad)
        {
            screenManager.GetScreens().ForEach(screen => screen.ExitScreen());
            screenManager.AddScreen(new LoadingScreen(context, font, screensToLoad));
        }

        public override void Update(UpdateContext context)
        {
            if (drawn && ScreenManager.GetScreens().Count == 1)
            {
                ExitScreen();
                foreach (GameScreen screen in screensToLoad)
                {
                    ScreenManager.AddScreen(screen);
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            const string message = "Loading...";
            Viewport viewport = context.GraphicsDevice.Viewport;
            context.GraphicsDevice.Clear(Color.Black);
            context.SpriteBatch.Begin();
            context.SpriteBatch.DrawString(font, message, (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2f, Color.White);
            context.SpriteBatch.End();
            drawn = true;
        }
    }
}
