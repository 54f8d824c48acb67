/*
 * Builds the gameplay screen's key bindings as a list of KeyBinding entries, each acting only on
 * key release. Every action reaches the current ship through the static Level brought in from
 * Galaxy, and actions that open menus push new screens onto the gameplay screen's ScreenManager.
 */
using System.Collections.Generic;
using PewEngine.Ships;
using PewPew.Screens;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using static PewEngine.Galaxy;
using PewEngine.Universe;

namespace PewPew.Controls
{
	public class GameplayScreenControls : List<KeyBinding>
	{
		public GameplayScreenControls(GameplayScreen screen)
			: base()
		{
			// The CoveredByOtherScreen check means the inventory opens only while the gameplay
			// screen is on top.
			Add(new KeyBinding(Keys.I, null, null,
				() =>
				{
					if (!screen.CoveredByOtherScreen)
						screen.ScreenManager.AddScreen(new InventoryScreen(screen.SessionContext, Level.PlayerShip));
				}
			));
			// Plays the ship's explosion cluster from the shared effects pool and deals 5 damage
			// on each release.
			Add(new KeyBinding(Keys.D1, null, null, () =>
			{
				Level.PlayerShip.ExplosionCluster.Activate<ReusableAnimatedActor>(Level.EffectsPool, Level.PlayerShip);
				Level.PlayerShip.TakeDamage(5);
			}));
			// Installs only into mount point 0 and only while it is empty, so D2 and D3 do nothing
			// once any module occupies that mount.
			Add(new KeyBinding(Keys.D2, null, null, () => { if (!Level.PlayerShip.MountPoints[0].IsOccupied) Level.PlayerShip.MountPoints[0].InstallModule(StoreItems.GetByName<PewEngine.Modules.Weapons.Weapon>("Plasma Cannon")); }));
			Add(new KeyBinding(Keys.D3, null, null, () => { if (!Level.PlayerShip.MountPoints[0].IsOccupied) Level.PlayerShip.MountPoints[0].InstallModule(StoreItems.GetByName<PewEngine.Modules.Weapons.Weapon>("Arrow Missile")); }));
			Add(new KeyBinding(Keys.D4, null, null, () => { Level.PlayerShip.MountPoints.FindAll(mp => mp.AllowableType == PewEngine.Modules.Slot.External).ForEach(mp => mp.UninstallModule()); }));
			Add(new KeyBinding(Keys.M, null, null,
				() =>
				{
					if (!screen.CoveredByOtherScreen)
						screen.ScreenManager.AddScreen(new StarmapScreen(screen.SessionContext, Level.PlayerShip));
				}
			));
			Add(new KeyBinding(Keys.L, null, null, () =>
				{
					Vector2 dummy; //We need a out param, but we don't really need it
					var planets = Level.Scene.PlanetLayer.GetEnabledItems();
					// Picks the first enabled planet with a population above zero whose bounding
					// box overlaps the ship, and the starport opens only when such a planet is
					// found.
					var planet = planets.Find(p => (p as Planet).Population > 0 && (p as Planet).CollidesWith(Level.PlayerShip, CollisionAccuracy.AABB, out dummy)) as Planet;
					if (planet != null)
						screen.ScreenManager.AddScreen(new StarportScreen(screen.SessionContext, Level.PlayerShip));
				}
			));
		}
	}
}
