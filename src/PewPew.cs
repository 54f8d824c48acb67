using Ralvero.Common;
using Ralvero.Common.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PewPew.Screens;

namespace PewPew
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PewPewGame : Game
    {
        GraphicsDeviceManager graphics;
		private SessionContext sessionContext;
        private ScreenManager screenManager;

        public PewPewGame()
        {
			// Switch to the reference device when the adapter lacks HiDef. This must be set before
			// the GraphicsDeviceManager below creates the device.
			if( !GraphicsAdapter.DefaultAdapter.IsProfileSupported(GraphicsProfile.HiDef) ) {
				GraphicsAdapter.UseReferenceDevice = true;
			}

            this.graphics = new GraphicsDeviceManager(this);
			// Requested back buffer is 1024x768. The dust cells in StarSystemScene are sized from
			// the viewport, so this also sets their size.
			this.graphics.PreferredBackBufferWidth = 1024;
			this.graphics.PreferredBackBufferHeight = 768;
            this.Content.RootDirectory = "Content";
			this.sessionContext = new SessionContext(this);
			this.screenManager = new ScreenManager(this, this.sessionContext);

			// Both are game components, so base.Initialize, Update and Draw drive them without
			// explicit calls here.
			Components.Add(this.sessionContext);
			Components.Add(this.screenManager);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // In XNA, base.Initialize also calls LoadContent. Fonts and economy data are therefore
            // loaded before the screens below are created.
            base.Initialize();
			SessionContext.MasterLevelMusic = 0.8f;
			SessionContext.MasterLevelVolume = 1.0f;

			InitializeGalaxy.Initialize();

			this.screenManager.AddScreen(new BackgroundScreen(sessionContext));
			this.screenManager.AddScreen(new MainScreen(sessionContext));

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() 
        {
            base.LoadContent();

			SessionContext.Fonts.Add(Resources.Main.Font_Default_Name, this.Content.Load<SpriteFont>(Resources.Main.Font_Default_Location));
			SessionContext.Fonts.Add(Resources.Main.Font_Large_Name, this.Content.Load<SpriteFont>(Resources.Main.Font_Large_Location));
			SessionContext.Fonts.Add(Resources.Main.Font_Medium_Name, this.Content.Load<SpriteFont>(Resources.Main.Font_Medium_Location));
			SessionContext.Fonts.Add(Resources.Main.Font_Small_Name, this.Content.Load<SpriteFont>(Resources.Main.Font_Small_Location));

			// Uses the session context's content manager rather than this.Content.
			InitializeEconomy.Initialize(sessionContext.Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clear first so everything the components draw lands on black.
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
