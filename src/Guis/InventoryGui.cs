/*
 * Builds a static inventory view of the ship held by the inventory screen, all in the constructor.
 * The ship's inventory sprite and each mount-point outline are placed around a fixed offset. Text
 * labels hold formatted ship statistics and the names of active weapons, equipment and installed
 * software. Each occupied mount point with a sprite gets a button, plus an orange ammo count for
 * ammo weapons. Values are read once, so they change only when a new instance is built. Draw
 * paints the ship and outlines first, then the controls over them.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewPew.Resources;
using PewPew.Screens;
using PewEngine.Ships;

namespace PewPew.Guis {
	/// <summary>
	/// Handling of the inventory-gui.
	/// </summary>
	public class InventoryGui : GraphicalUI, IContextUpdatable {
		/// <summary>
		/// Screen position of the ship picture; mount offsets are scaled by 10 and added to it, so
		/// an offset of (2, -3) lands at (745, 245).
		/// </summary>
		private const int ShipXOffset = 725;
		private const int ShipYOffset = 275;

		private InventoryScreen screen;
		private Sprite shipSprite;
		private List<Sprite> mountPointSprites; 

		/// <summary>
		/// Placeholders {0} to {13} are filled in order by the one string.Format call in the
		/// constructor, with arguments already formatted as strings.
		/// </summary>
		private readonly string shipStats = string.Concat(new string[] {
			"{0}", System.Environment.NewLine,
			System.Environment.NewLine,
			"Mass: {1}", System.Environment.NewLine,
			"Hull: {2:}%", System.Environment.NewLine,
			"Fuel: {3} / {4}", System.Environment.NewLine,
			"Cargo: {5} / {6}", System.Environment.NewLine,
			"Total Thrust: {7}", System.Environment.NewLine,
			"Range: {8}ly", System.Environment.NewLine,
			"Rot. Thrusters: {9}", System.Environment.NewLine,
			"Max Power: {10}", System.Environment.NewLine,
			"Power Recharge: {11}/s", System.Environment.NewLine,
			"Max Shield(s): {12}", System.Environment.NewLine,
			"Shield(s) recharge: {13}/s"
		});

		/// <summary>
		/// Heading, a blank line, then the newline-separated list passed as {0}; the equipment and
		/// software templates below follow the same shape.
		/// </summary>
		private readonly string weaponNames = string.Concat(new string[] {
			"Weapons", System.Environment.NewLine,
			System.Environment.NewLine,
			"{0}"
		});

		private readonly string equipmentNames = string.Concat(new string[] {
			"Equipment", System.Environment.NewLine,
			System.Environment.NewLine,
			"{0}"
		});

		private readonly string softwareNames = string.Concat(new string[] {
			"Software", System.Environment.NewLine,
			System.Environment.NewLine,
			"{0}"
		});

		public InventoryGui(SessionContext context, InventoryScreen screen)
			: base(context) {
			this.screen = screen;
			this.Enabled = true;

			Ship ship = this.screen.Ship;
			// Positions a clone of the inventory sprite rather than the asset container's own
			// object.
			shipSprite = ship.InventorySprite.AssetContainer.Clone() as Sprite;
			shipSprite.Position = new Vector2(ShipXOffset, ShipYOffset);

			this.mountPointSprites = new List<Sprite>();

			foreach(MountPoint mountPoint in screen.Ship.MountPoints) {
				Sprite mpSprite = mountPoint.MountPointOutline;
				mpSprite.Position = mountPoint.MountPointOffset * 10f + new Vector2(ShipXOffset, ShipYOffset);
				mountPointSprites.Add(mpSprite);
			}

			Viewport viewport = this.screen.SessionContext.DrawContext.GraphicsDevice.Viewport;
			int leftSide = 16;
			// The software label starts half the viewport across minus the 16-pixel margin: 624 on
			// a 1280-wide viewport.
			int rightSide = viewport.Width / 2 - 16;
			int topSide = 100;
			int bottomSide = 450;
			int middleSide = 600;

			var shipLabel = new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Visible = true,
				Name = "Ship label",
				Position = new Vector2(leftSide, topSide)
			};

			// The arguments line up with placeholders 0 to 13; the last three sum over active
			// generators and shields, so a ship with none shows 0 for them.
			shipLabel.Text = string.Format(shipStats, ship.Name, ship.MassTotal.ToString("0,0"), (ship.HullRemaining / ship.HullMax * 100f).ToString(",0"),
					ship.FuelCapacityAvailable.ToString(",0"), ship.FuelCapacityTotal.ToString(",0"), ship.CargoCapacityAvailable.ToString(",0"),
					ship.CargoCapacityTotal.ToString(",0"), ship.TotalThrusterPower.ToString("0,0"), ship.JumpRange.ToString("0.00"), ship.RotationSpeed.ToString(",0.00"), 
					ship.PowerMax.ToString("0,0"), ship.GetActiveModules<Generator>().Sum(x => x.PowerRechargeRate).ToString(",0"),
					ship.GetActiveModules<Shield>().Sum(x => x.HealthMax).ToString(",0"), 
					ship.GetActiveModules<Shield>().Sum(x => x.HealthRechargeRate).ToString(",0"));

			var weaponLabel = new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Visible = true,
				Name = "Weapons and Shields label",
				Position = new Vector2(leftSide, bottomSide)
			};
			
			var weaponNames = "";
			var weapons = ship.GetActiveModules<Weapon>();
			foreach (Weapon weapon in weapons) {
				weaponNames = weaponNames + weapon.Name + System.Environment.NewLine;
			}

			// this.weaponNames is the format template field; the unqualified weaponNames is the
			// local list built just above.
			weaponLabel.Text = string.Format(this.weaponNames, weaponNames);

			var eqLabel = new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Visible = true,
				Name = "Equipment Label",
				Position = new Vector2(leftSide, middleSide)
			};

			var eqNames = "";
			List<Equipment> equips = ship.GetActiveModules<Equipment>();
			foreach(Equipment equipment in equips) {
				eqNames = eqNames + equipment.Name + System.Environment.NewLine;
			}

			eqLabel.Text = string.Format(this.equipmentNames, eqNames);

			var softLabel = new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Visible = true,
				Name = "Software Label",
				Position = new Vector2(rightSide, middleSide)
			};

			var softNames = "";
			// DefaultIfEmpty(null) adds one null to an empty sequence and OfType<Software> drops
			// nulls, so with nothing installed no names are added and the label shows only its
			// heading.
			IEnumerable<Software> softs = ship.Computer.GetInstalledSoftware().DefaultIfEmpty(null).OfType<Software>();
			foreach(Software software in softs) {
				softNames = softNames + software.Name + System.Environment.NewLine;
			}

			softLabel.Text = string.Format(this.softwareNames, softNames);
			
			// Running index that gives each ammo label a distinct Name: AmmoRemaining-0,
			// AmmoRemaining-1 and so on, in mount order.
			int ammoCount = 0;
			foreach(MountPoint mp in this.screen.Ship.MountPoints) {
				// Free mounts and modules without a sprite get no button, but their outline from
				// the list above is still drawn.
				if (!mp.IsOccupied || mp.Module.Sprite == null) continue;
				// Clone the module's graphics
				Sprite mountPointSprite = mp.Module.Sprite.Clone() as Sprite;
				// Shows the module unrotated, whatever rotation its sprite had.
				mountPointSprite.Rotation = 0;
				// The button carries its MountPoint in Tag and sits at the same scaled position as
				// that mount's outline.
				Button mountPointButton = new Button(mountPointSprite) {
					Font = SessionContext.Fonts[Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = "",
					Visible = true,
					Name = "Blank",
					Position = (mp.MountPointOffset * 10f) + new Vector2(ShipXOffset, ShipYOffset),
					Tag = mp
				};

				if (mp.Module is AmmoWeapon) {
					AmmoWeapon ammoWeapon = mp.Module as AmmoWeapon;
					string ammoText = string.Format("{0}/{1}", ammoWeapon.AmmoLoaded, ammoWeapon.AmmoCapacity);

					SpriteFont font = SessionContext.Fonts[Main.Font_Small_Name];
					// Centred horizontally over the mount and set above the module sprite: a 30x12
					// text over a 40-pixel-high sprite moves 15 left and 20 + 12 = 32 up.
					Label ammoLabel = new Label() {
						Font = SessionContext.Fonts[Main.Font_Small_Name],
						BackColor = Color.Black,
						ForeColor = Color.Orange,
						Text = ammoText,
						Position = ammoWeapon.ParentMount.MountPointOffset * 10f + new Vector2(ShipXOffset - font.MeasureString(ammoText).X / 2, ShipYOffset - ammoWeapon.Sprite.Bounds.Height / 2 - font.MeasureString(ammoText).Y),
						Visible = true,
						Name = "AmmoRemaining-" + (ammoCount++).ToString()
					};

					this.VisibleControls.Add(ammoLabel);
				}

				this.VisibleControls.Add(mountPointButton);
			}

			this.VisibleControls.Add(shipLabel);
			this.VisibleControls.Add(weaponLabel);
			this.VisibleControls.Add(eqLabel);
			this.VisibleControls.Add(softLabel);
		}

		public override void Draw(DrawContext context) {
			// Drawn before base.Draw so the module buttons and labels appear on top of the ship
			// and its outlines.
			shipSprite.Draw(context);
			mountPointSprites.ForEach(mp => mp.Draw(context));

			base.Draw(context);
		}
	}
}
