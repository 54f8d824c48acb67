/*
 * Maps keyboard input to flight, weapons and system toggles for one ship. Handlers are first
 * declared as typed delegates, KeyBinding.OnPress, OnHold and OnRelease, and are then passed to
 * KeyBinding in that order. A binding's second, third and fourth arguments therefore run on press,
 * on every held tick and on release. Keys that move the ship sideways pair a thruster with bank
 * animations, a start clip and then a bank clip on press and an end clip on release. Every handler
 * closes over the given ship.
 */
using System.Collections.Generic;
using System.Linq;
using PewEngine.Ships;
using Microsoft.Xna.Framework.Input;
using Ralvero.Common;
using Microsoft.Xna.Framework;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Modules;
using PewEngine.Modules.Engines;

namespace PewPew.Controls
{
	public class PlayerShipControls : List<KeyBinding>
	{
		public PlayerShipControls(Ship ship)
			: base()
		{
			#region Key press actions
			KeyBinding.OnHold PlayerShipMoveForward =
				() => ship.FireThrusters(ThrustDirection.Forward);

			// Queues the bank start clip and then the bank clip after it, so the start plays
			// first.
			KeyBinding.OnPress PlayerShipSpriteSetForward =
				() =>
				{
					ship.Sprites.AssetContainer.QueueAnimation("BankLeftStart", true);
					ship.Sprites.AssetContainer.QueueAnimation("BankLeft");
				};
			KeyBinding.OnRelease PlayerShipSpriteResetForward =
				() => ship.Sprites.AssetContainer.QueueAnimation("BankLeftEnd", true);

			KeyBinding.OnPress PlayerShipSpriteSetBackward =
				() =>
				{
					ship.Sprites.AssetContainer.QueueAnimation("BankLeftStart", true);
					ship.Sprites.AssetContainer.QueueAnimation("BankLeft");
				};
			KeyBinding.OnRelease PlayerShipSpriteResetBackward =
				() => ship.Sprites.AssetContainer.QueueAnimation("BankLeftEnd", true);
			KeyBinding.OnHold PlayerShipMoveBackward =
				() => ship.FireThrusters(ThrustDirection.Backward);
			// This delegate fires ThrustDirection.Left, and Q binds it together with the BankLeft
			// animations.
			KeyBinding.OnHold PlayerShipMoveRight =
				() => ship.FireThrusters(ThrustDirection.Left);

			KeyBinding.OnPress PlayerShipSpriteSetRight =
				() =>
				{
					ship.Sprites.AssetContainer.QueueAnimation("BankRightStart", true);
					ship.Sprites.AssetContainer.QueueAnimation("BankRight");
				};
			KeyBinding.OnRelease PlayerShipSpriteResetRight =
				() => ship.Sprites.AssetContainer.QueueAnimation("BankRightEnd", true);

			KeyBinding.OnPress PlayerShipSpriteSetLeft =
				() =>
				{
					ship.Sprites.AssetContainer.QueueAnimation("BankRightStart", true);
					ship.Sprites.AssetContainer.QueueAnimation("BankRight");
				};
			KeyBinding.OnRelease PlayerShipSpriteResetLeft =
				() => ship.Sprites.AssetContainer.QueueAnimation("BankRightEnd", true);
			KeyBinding.OnHold PlayerShipMoveLeft =
				() => ship.FireThrusters(ThrustDirection.Right);

			// The empty handlers keep both fire bindings in the same press, hold and release
			// shape. Primary weapons fire on every held tick, while secondary weapons fire once,
			// on release.
			KeyBinding.OnPress PlayerShipPrimaryFireStart =
				() => { };
			KeyBinding.OnHold PlayerShipPrimaryFireFire =
				() => ship.FirePrimaryWeapons();
			KeyBinding.OnRelease PlayerShipPrimaryFireEnd =
				() => { };

			KeyBinding.OnPress PlayerShipSecondaryFireStart =
				() => { };
			KeyBinding.OnHold PlayerShipSecondaryFireHeld =
				() => { };
			KeyBinding.OnRelease PlayerShipSecondaryFireEnd =
				() => ship.FireSecondaryWeapons();
			#endregion

			// Thrust runs on every held tick, and on release all active Engine modules are hidden.
			Add(new KeyBinding(Keys.Up, null, PlayerShipMoveForward,
				() => ship.GetActiveModules<Engine>().ForEach(e => e.Visible = false)));

			Add(new KeyBinding(Keys.Down, null, PlayerShipMoveBackward, null));

			// Rotates by RotationSpeed on each held tick, lowering Angle for Left and raising it
			// for Right.
			Add(new KeyBinding(Keys.Left, PlayerShipSpriteSetForward,
				() => ship.Angle -= ship.RotationSpeed,
				PlayerShipSpriteResetForward));

			// Q and W move the ship sideways with bank animations, while Left and Right only
			// rotate it.
			Add(new KeyBinding(Keys.Q, PlayerShipSpriteSetBackward, 
				PlayerShipMoveRight, 
				PlayerShipSpriteResetBackward));

			Add(new KeyBinding(Keys.Right, PlayerShipSpriteSetRight,
				() => ship.Angle += ship.RotationSpeed,
				PlayerShipSpriteResetRight));

			Add(new KeyBinding(Keys.W, PlayerShipSpriteSetLeft,
				PlayerShipMoveLeft,
				PlayerShipSpriteResetLeft));

			Add(new KeyBinding(Keys.LeftShift, PlayerShipPrimaryFireStart, PlayerShipPrimaryFireFire, PlayerShipPrimaryFireEnd));
			Add(new KeyBinding(Keys.LeftControl, PlayerShipSecondaryFireStart, PlayerShipSecondaryFireHeld, PlayerShipSecondaryFireEnd));

			Add(new KeyBinding(Keys.C, null, null, () => 
			{
				// Flips Enabled on each occupied cooling-system mount separately, so if some are
				// on and others off, each one swaps state instead of all being set alike.
				ship.MountPoints.FindAll(x => x.IsOccupied && x.Module is ICoolingSystem).ForEach(y => y.Module.Enabled = !y.Module.Enabled);
			}));

			Add(new KeyBinding(Keys.N, null, null, () => 
			{
				ship.Computer.GetInstalledSoftwareOfType<NavigationalAid>().ForEach(x => x.ShowStartportLabelsAtEdges = !x.ShowStartportLabelsAtEdges); 
			}));

			Add(new KeyBinding(Keys.Tab, null, null, () =>
			{
				// DefaultIfEmpty(null) together with FirstOrDefault gives null when no
				// NavigationalAid is installed. Only the first one is toggled, unlike the N key,
				// which updates every installed aid.
				var nav = ship.Computer.GetInstalledSoftwareOfType<NavigationalAid>().DefaultIfEmpty(null).FirstOrDefault();

				if (nav != null)
				{
					nav.Enabled = !nav.Enabled;
					nav.Visible = !nav.Visible;
				}
			}));

			Add(new KeyBinding(Keys.R, null, null, () => 
			{
				ship.MountPoints.FindAll(x => x.IsOccupied && x.Module is HullRepairSystem).ForEach(y => y.Module.Enabled = !y.Module.Enabled);
			}));

			Add(new KeyBinding(Keys.X, null, null, () =>
			{
				// Calls Activate on each occupied jammer mount. Unlike C and R, this key triggers
				// the module instead of toggling it.
				ship.MountPoints.FindAll(x => x.IsOccupied && x.Module is Jammer).ForEach(y => (y.Module as Jammer).Activate());
			}));

			Add(new KeyBinding(Keys.Z, null, null, () =>
			{
				ship.MountPoints.FindAll(x => x.IsOccupied && x.Module is ElectronicCounterMeasure).ForEach(y => (y.Module as ElectronicCounterMeasure).Activate());
			}));

			Add(new KeyBinding(Keys.S, null, null, () =>
			{
				var scanners = ship.Computer.GetInstalledSoftwareOfType<Scanner>();

				foreach (var scanner in scanners)
				{
					scanner.Enabled = !scanner.Enabled;
					scanner.Visible = !scanner.Visible;
				}
			}));

			Add(new KeyBinding(Keys.D, null, null, () =>
			{
				ship.Computer.GetInstalledSoftwareOfType<InertialDampener>().ForEach(x => x.Enabled = !x.Enabled);
			}));
		}
	}
}
