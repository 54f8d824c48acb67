/*
 * Runs the main menu, where the player picks one of two ready-built ships. LoadContent preloads
 * every store item, replaces Galaxy.Level with a fresh Level, builds both ships and binds keys 1
 * and 2. Releasing either key makes that ship the level's player ship and then loads a
 * GameplayScreen, whose constructor reads that ship. Each frame the menu GUI is drawn in one batch
 * and the two ships in a second batch.
 */
#region

using System;
using System.Collections.Generic;
using Ralvero.Common;
using Ralvero.Common.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PewPew.Controls;
using PewPew.Guis;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Modules.Engines;
using Generator = PewEngine.Modules.Equipment.Generator;
using Shield = PewEngine.Modules.Equipment.Shield;

#endregion

namespace PewPew.Screens
{
    public class MainScreen : GameScreen
    {
        #region Fields
        private MainMenuGui gui;
        private readonly List<KeyBinding> keyBindings;
        private Ship shipOption1, shipOption2;
        #endregion

        #region Constructor
        public MainScreen(SessionContext context)
            : base(context)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            keyBindings = new List<KeyBinding>();
        }
        #endregion

        #region LoadContent
        public override void LoadContent(SessionContext context)
        {
            base.LoadContent(context);

            // Store items must be loaded before CreateShip1 and CreateShip2 fetch ships and
            // modules from the store by name.
            StoreItems.PreLoadAll(context.Content);

            // A new Level replaces any earlier one, so returning here after a game over starts
            // from an empty level.
            PewEngine.Galaxy.Level = new PewEngine.Level();

            gui = new MainMenuGui(context, this);

            shipOption1 = CreateShip1(context);
            shipOption2 = CreateShip2(context);
            // Ships sit at one third and two thirds of the viewport width, half its height; on
            // 1280 by 720 the integer division gives x = 426 and x = (1280 / 3) * 2 = 852, y =
            // 360.
            shipOption1.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 3, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            shipOption2.Position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width / 3) * 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);

            keyBindings.Add(new KeyBinding(
                    Keys.D1,
                    onRelease: () =>
                                   {
                                       // SetPlayerShip must run before the GameplayScreen is
                                       // built, since its constructor reads the player ship's
                                       // Location.
                                       PewEngine.Galaxy.Level.SetPlayerShip(shipOption1);
                                       LoadingScreen.Load(SessionContext, ScreenManager, true, SessionContext.Fonts[Resources.Main.Font_Medium_Name],
                                              new GameplayScreen(SessionContext));
                                   }));

            keyBindings.Add(new KeyBinding(Keys.D2,
                    onRelease: () =>
                                   {
                                       PewEngine.Galaxy.Level.SetPlayerShip(shipOption2);
                                       LoadingScreen.Load(SessionContext, ScreenManager, true, SessionContext.Fonts[Resources.Main.Font_Medium_Name],
                                              new GameplayScreen(SessionContext));
                                   }));
        }
        #endregion

        #region Update
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            gui.Update(context);

            keyBindings.ForEach(binding => binding.HandleInput(context));
        }
        #endregion

        #region Draw
        public override void Draw(DrawContext context)
        {
            base.Draw(context);

            context.SpriteBatch.Begin();
            gui.Draw(context);
            context.SpriteBatch.End();

            context.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            shipOption1.Draw(context);
            shipOption2.Draw(context);
            context.SpriteBatch.End();
        }
        #endregion

        private Ship CreateShip1(SessionContext context)
        {
            // Both candidate ships start at the same system location.
            SystemLocation location = new SystemLocation(new Point(1952, 2081), 4);

            Ship playerShip = StoreItems.GetByName<Ship>("Eagle Mk I");
            playerShip.Initialize();
            playerShip.AttachHumanController(new PlayerShipControls(playerShip));
            playerShip.Location = location;

            // Mounts the weapon, two generators, shield and engine at slots 0 to 4, then adds
            // three pieces of software.
            playerShip.MountPoints[0].InstallModule(StoreItems.GetByName<Weapon>("Plasma Cannon"));
            playerShip.MountPoints[1].InstallModule(StoreItems.GetByName<Generator>("Small generator"));
            playerShip.MountPoints[2].InstallModule(StoreItems.GetByName<Generator>("Small generator"));
            playerShip.MountPoints[3].InstallModule(StoreItems.GetByName<Shield>("Generic shield"));
            playerShip.MountPoints[4].InstallModule(StoreItems.GetByName<Engine>("Small engine"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<Scanner>("Long Range Scanner"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<NavigationalAid>("Navigational Aid System"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<InertialDampener>("Automatic Inertial Dampener"));

            return playerShip;
        }

        private Ship CreateShip2(SessionContext context)
        {
            SystemLocation location = new SystemLocation(new Point(1952, 2081), 4);

            Ship playerShip = StoreItems.GetByName<Ship>("Banshee Mk I");
            playerShip.Initialize();
            playerShip.AttachHumanController(new PlayerShipControls(playerShip));
            playerShip.Location = location;

            AmmoWeapon vulcan = StoreItems.GetByName<AmmoWeapon>("Vulcan Mk I");
            playerShip.MountPoints[0].InstallModule(vulcan);

            // Keeps loading rounds until AmmoAvailable is zero, so the loop ends only once
            // LoadAmmo has brought that count down to zero.
            while (vulcan.AmmoAvailable > 0)
            {
                vulcan.LoadAmmo(StoreItems.GetByName<AmmoProjectile>("Standard Round (AP)"));
            }
            
            AmmoWeapon missileRack1 = StoreItems.GetByName<AmmoWeapon>("Standard Missile Rack");
            AmmoWeapon missileRack2 = StoreItems.GetByName<AmmoWeapon>("Standard Missile Rack");
            playerShip.MountPoints[1].InstallModule(missileRack1);
            playerShip.MountPoints[2].InstallModule(missileRack2);

            // Only missileRack1 is checked, and both racks get one missile per pass, so they
            // receive the same number of loads.
            while (missileRack1.AmmoAvailable > 0)
            {
                missileRack1.LoadAmmo(StoreItems.GetByName<AntiRadiationMissile>("Mosquito AR"));
                missileRack2.LoadAmmo(StoreItems.GetByName<AntiRadiationMissile>("Mosquito AR"));
            }

            playerShip.MountPoints[3].InstallModule(StoreItems.GetByName<Shield>("Generic shield"));
            playerShip.MountPoints[4].InstallModule(StoreItems.GetByName<Generator>("Small generator"));
            playerShip.MountPoints[5].InstallModule(StoreItems.GetByName<HullRepairSystem>("Hull Repair System"));
            playerShip.MountPoints[6].InstallModule(StoreItems.GetByName<Engine>("Small engine"));

            playerShip.Computer.InstallSoftware(StoreItems.GetByName<Scanner>("Medium Range Scanner"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<NavigationalAid>("Navigational Aid System"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<MissileWarningSystem>("Missile Early Oncoming Warning System"));
            playerShip.Computer.InstallSoftware(StoreItems.GetByName<InertialDampener>("Automatic Inertial Dampener"));

            return playerShip;
        }
    }
}
