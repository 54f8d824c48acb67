/*
 * Runs the live game: it builds the star-system scene around the player ship, fills the level's
 * actor pools, and each frame updates and draws the level and its GUI. The constructor reads
 * Galaxy.Level.PlayerShip, so the player ship must already be set, which MainScreen does before
 * creating this screen. Update also spawns pooled ships on a random timer and, once the player
 * ship is disabled, counts down three seconds before loading the main menu again.
 */
#region

using System.Collections.Generic;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewPew.Controls;
using PewPew.Guis;

#endregion

namespace PewPew.Screens
{
    public class GameplayScreen : GameScreen
    {
        #region fields
        /// <summary>
        /// Pool sizes for continuous and semi-trigger projectiles; NormalProjectiles is also reused
        /// as a count of 1000 for other pools, timers and spawn bounds.
        /// </summary>
        private const int NormalProjectiles = 1000;
        private const int LimitedProjectiles = 30;

        public bool pause;
        public Vector2 gameoverCameraPosition;

        /// <summary>
        /// Milliseconds left before the main menu is loaded once the player ship is disabled.
        /// </summary>
        public int gameOverCountdown = 3000;
        /// <summary>
        /// Starts at 1000 ms, so the first spawn comes about a second in; later waits are drawn
        /// between 5000 and 30000 ms.
        /// </summary>
        public int spawnCountdown = NormalProjectiles;

        public List<IContextUpdatable> updateableObjects;
        public List<IContextDrawable> drawableObjects;
        #endregion

        #region Properties
        public GameplayScreenControls KeyBindings { get; set; }

        public bool IsGameOver { get; set; }
        #endregion

        #region Constructor
        public GameplayScreen(SessionContext context) : base(context)
        {
            updateableObjects = new List<IContextUpdatable>();
            drawableObjects = new List<IContextDrawable>();

            GameplayGui gui = new GameplayGui(context, this) { Enabled = true, Visible = true };
            updateableObjects.Add(gui);
            drawableObjects.Add(gui);

            KeyBindings = new GameplayScreenControls(this);
            IsGameOver = false;

            // Needs the player ship's Location, so Level.PlayerShip must be set before this screen
            // is constructed.
            PewEngine.Galaxy.Level.Scene = new PewEngine.Scenery.StarSystemScene(context, PewEngine.Galaxy.Level.PlayerShip.Location);
        }
        #endregion

        public override void LoadContent(SessionContext context)
        {
            base.LoadContent(context);

            // Pool size depends on the weapon's trigger; a trigger other than the two checked adds
            // no pool entries for its projectiles.
            foreach (Weapon weapon in StoreItems.GetByType<Weapon>().Values)
            {
                foreach (Asset<Projectile> projectile in weapon.Projectile)
                {
                    if (weapon.Trigger == WeaponTrigger.Contious)
                    {
                        PewEngine.Galaxy.Level.ProjectilePool.AddActorToPool(projectile.AssetContainer, NormalProjectiles);
                    }
                    else if (weapon.Trigger == WeaponTrigger.Semi)
                    {
                        PewEngine.Galaxy.Level.ProjectilePool.AddActorToPool(projectile.AssetContainer, LimitedProjectiles);
                    }
                }
            }

            // Builds a single Banshee template with a weapon, shield, generator, engine and
            // scanner and an AI controller, starting disabled and hidden, then registers it with
            // the ship pool with a count of 10.
            for (int i = 0; i < 1; i++)
            {
                PewEngine.Ships.Ship enemyShip = StoreItems.GetByName<PewEngine.Ships.Ship>("Banshee Mk I");
                enemyShip.Initialize();
                enemyShip.Enabled = false;
                enemyShip.Visible = false;
                enemyShip.Angle = SessionContext.RandomObject.Next(0, 6);
                enemyShip.MountPoints[0].InstallModule(StoreItems.GetByName<Weapon>("Plasma Cannon"));
                enemyShip.MountPoints[3].InstallModule(StoreItems.GetByName<PewEngine.Modules.Equipment.Shield>("Generic shield"));
                enemyShip.MountPoints[4].InstallModule(StoreItems.GetByName<PewEngine.Modules.Equipment.Generator>("Small generator"));
                enemyShip.MountPoints[6].InstallModule(StoreItems.GetByName<PewEngine.Modules.Engines.Engine>("Small engine"));
                enemyShip.Computer.InstallSoftware(StoreItems.GetByName<PewEngine.Computers.Scanner>("Medium Range Scanner"));
                enemyShip.AttachAIController();

                PewEngine.Galaxy.Level.ShipPool.AddActorToPool(enemyShip, 10);
            }
            // Places the pool's enabled ships at a random x from -1500 to 1500 and a y starting at
            // 1000, the value of NormalProjectiles.
            PewEngine.Galaxy.Level.ShipPool.GetEnabledActors<PewEngine.Ships.Ship>().ForEach(e => e.Position = new Vector2(SessionContext.RandomObject.Next(
                -1500, 1500),
                SessionContext.RandomObject.Next(NormalProjectiles, 2000)));

            var explosion = context.Content.Load<ReusableAnimatedActor>("Game\\Effects\\Explosion");
            PewEngine.Galaxy.Level.EffectsPool.AddActorToPool(explosion, 200);

            var smoke = context.Content.Load<ReusableAnimatedActor>("Game\\Effects\\Smoke");
            PewEngine.Galaxy.Level.EffectsPool.AddActorToPool(smoke, NormalProjectiles);

            var cargoContainer = context.Content.Load<PewEngine.Universe.Economy.CargoContainer>("Game\\Economy\\CargoContainer");
            PewEngine.Galaxy.Level.CargoContainerPool.AddActorToPool(cargoContainer, 500);

            var jumpPoint = context.Content.Load<PewEngine.Universe.JumpPoint>("Game\\Effects\\JumpPoint");
            PewEngine.Galaxy.Level.JumpPointPool.AddActorToPool(jumpPoint, 10);
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // Returning here skips the game-over and spawn countdowns, so both timers pause while
            // another screen covers this one.
            if (CoveredByOtherScreen)
            {
                return;
            }

            if (!PewEngine.Galaxy.Level.PlayerShip.Enabled)
            {
                IsGameOver = true;
                // Counts down from 3000 by each frame's elapsed milliseconds; once it goes below
                // zero, the main menu is loaded behind a loading screen.
                gameOverCountdown -= context.GameTime.ElapsedGameTime.Milliseconds;
                if (gameOverCountdown < 0)
                {
                    LoadingScreen.Load(SessionContext, ScreenManager, true, SessionContext.Fonts[Resources.Main.Font_Medium_Name],
                        new BackgroundScreen(SessionContext), new MainScreen(SessionContext));
                }
            }
            else
            {
                context.Camera.LookAt(PewEngine.Galaxy.Level.PlayerShip.Position);
            }
            
            // Only enabled objects are updated; the GUI is the one added by the constructor.
            updateableObjects.FindAll(item => item.Enabled).ForEach(item => item.Update(context));
            
            PewEngine.Galaxy.Level.Update(context);

            KeyBindings.ForEach(bindings => bindings.HandleInput(context));

            // The timer keeps falling while the player ship is disabled, but it is only reset on a
            // frame where the player ship is enabled.
            spawnCountdown -= context.GameTime.ElapsedGameTime.Milliseconds;
            if (spawnCountdown < 0 && PewEngine.Galaxy.Level.PlayerShip.Enabled)
            {
                // If every pooled ship is in use, nothing spawns this round, but the countdown
                // below is still reset to a new random wait.
                PewEngine.Ships.Ship ship = PewEngine.Galaxy.Level.ShipPool.GetFirstAvailableActor<PewEngine.Ships.Ship>();
                if (ship != null)
                {
                    ship.Initialize();
                    // Alloys are loaded twice, so each spawned ship carries six cargo loads.
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.Alloys));
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.Alloys));
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.Livestock));
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.PreciousMetals));
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.Rubber));
                    ship.LoadCargo(PewEngine.Universe.Economy.TradeGoods.GetGoodsByName(Resources.TradeGoods.Robotics));
                    ship.Position = new Vector2(SessionContext.RandomObject.Next(
                        -1500, 1500),
                        SessionContext.RandomObject.Next(NormalProjectiles, 2000));
                }
                spawnCountdown = SessionContext.RandomObject.Next(5000, 30000);
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);

            // The level is drawn first; the GUI then draws in its own batch, which puts it over
            // the level.
            PewEngine.Galaxy.Level.Draw(context);

            context.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            drawableObjects.FindAll(item => item.Visible).ForEach(item => item.Draw(context));
            context.SpriteBatch.End();
        }
    }
}
