/*
 * Runs the starport ammo shop screen: a list of ammo the current system's tech level allows, a
 * picture of the player's ship with its mount points, a money readout and a description box. Reset
 * must run before the screen is drawn, because it builds the ship sprite, the list rows and one
 * button and one hidden count label for each occupied mount point. Clicking an ammo row once shows
 * its stats, and clicking the same row again buys a group of that ammo into the first matching
 * weapon. Update refreshes the loaded/capacity labels and the money text each frame, and Draw
 * paints the ship, outlines and empty-slot letters under the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.UI;
using Microsoft.Xna.Framework;
using IStoreItem = PewEngine.Store.IStoreItem;
using static PewEngine.Galaxy;
using PewEngine.Modules;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewPew.Resources;
using PewPew.Screens;

namespace PewPew.Guis
{
	using Microsoft.Xna.Framework.Graphics;

	public class PlanetConsumableGui : GraphicalUI, IContextUpdatable
	{
		#region Fields

		/// <summary>
		/// Starport screen that owns this GUI.
		/// </summary>
		private StarportScreen screen;
		private ListControl listControl;
		private SessionContext sessionContext;
		private Label moniesLabel;
		private WrapLabel descriptionLabel;
		private Sprite shipSprite;
		/// <summary>
		/// Mount point outlines placed by Reset and drawn each frame by Draw.
		/// </summary>
		private List<Sprite> mountPointSprites;
		readonly string DefaultDescriptionText = "Welcome to AmmoMart!" + Environment.NewLine
									   + "You can buy some ammo here if you'd like!";
		/// <summary>
		/// Button from the last click on an ammo row or mount point; a click on an ammo row buys
		/// only when it matches this.
		/// </summary>
		private Button lastClickedButton = null;

		/// <summary>
		/// Two-letter tags Draw writes beside empty mount points, one for each slot type the mount
		/// accepts.
		/// </summary>
		readonly string WeaponSlot = "Wp";
		readonly string EquipmentSlot = "Eq";
		readonly string ShieldSlot = "Sh";
		readonly string EngineSlot = "En";

		/// <summary>
		/// Screen position of the ship picture; every mount point position is its offset times 10
		/// plus this origin.
		/// </summary>
		const int ShipXOffset = 768;
		const int ShipYOffset = 275;

		#endregion

		#region Constructors and Destructor

		public PlanetConsumableGui(SessionContext context, StarportScreen screen) : base(context)
		{
			this.sessionContext = context;
			this.screen = screen;
			// Starts hidden and inactive until something resets and shows it.
			this.Enabled = false;
			this.Visible = false;
			var upSprites = new[]
			{
				@"Sprites\UI\ButtonScrollUp"
			};

			var downSprites = new[]
			{
				@"Sprites\UI\ButtonScrollDown"
			};

			int height = sessionContext.Game.GraphicsDevice.Viewport.Height;
			// The list takes the left half of the screen, and the labels start 50 pixels into the
			// right half.
			int width = sessionContext.Game.GraphicsDevice.Viewport.Width / 2;


			// Starts 50 pixels in, so the list is half the viewport wide less 50.
			this.listControl = new ListControl(new Vector2(50, 0), 60, 0, context.Content, upSprites, downSprites, width - 50, height, true);
			this.listControl.Visible = true;
			this.listControl.Enabled = true;
			this.listControl.HasHeader = true;

			this.listControl.AddColumn(50, HoritontalAlignment.Left, VerticalAlignment.Top);
			// The middle column gets what is left after the 50 icon and 100 price columns; with a
			// 1280 wide viewport that is 640 - 200 = 440.
			this.listControl.AddColumn(width - 50 - 50 - 100, HoritontalAlignment.Left, VerticalAlignment.Center);
			this.listControl.AddColumn(100, HoritontalAlignment.Left, VerticalAlignment.Bottom);

			this.moniesLabel = new Label
			{
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Monies: " + Level.PlayerShip.Controller.Monies.ToString(),
				Visible = true,
				Name = "Monies",
				Position = new Vector2(sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50,
					sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 32),
			};

			// Wraps at 420 and sits 250 pixels above the bottom, above the money label at 32.
			this.descriptionLabel = new WrapLabel(420)
			{
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = DefaultDescriptionText,
				Visible = true,
				Name = "Description",
				Position = new Vector2(sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50,
					sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 250)
			};
		}

		#endregion

		#region Methods

		public override void Reset()
		{
			// Cloned so that moving this copy to the ship origin leaves the ship's own inventory
			// sprite where it was.
			shipSprite = Level.PlayerShip.InventorySprite.AssetContainer.Clone() as Sprite;
			shipSprite.Position = new Vector2(ShipXOffset, ShipYOffset);
			mountPointSprites = new List<Sprite>();
			foreach (var mountPoint in Level.PlayerShip.MountPoints)
			{
				var sprite = mountPoint.MountPointOutline;
				// Example: offset (2, -3) gives (20, -30) + (768, 275) = (788, 245).
				sprite.Position = (mountPoint.MountPointOffset * 10) + new Vector2(ShipXOffset, ShipYOffset);
				mountPointSprites.Add(sprite);
			}

			// Cleared so repeated calls do not pile up mount point buttons and count labels from
			// earlier visits.
			this.VisibleControls.Clear();

			this.descriptionLabel.Text = DefaultDescriptionText;

			this.VisibleControls.Add(moniesLabel);
			this.VisibleControls.Add(listControl);
			this.VisibleControls.Add(descriptionLabel);

			this.listControl.ClearRows();

			// Header row; the icon column header is kept but hidden.
			Label lblBlank = new Label
			{
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Icon",
				Visible = false,
				Name = "Blank"
			};
			Label lblName = new Label
			{
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Name",
				Visible = true,
				Name = "ItemName"
			};
			Label lblPrice = new Label
			{
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Price",
				Visible = true,
				Name = "ItemPrice"
			};

			this.listControl.AddRow(lblBlank, lblName, lblPrice);

			var availableAmmo = new Dictionary<string, IStoreItem>();

			// Only ammo whose tech level is at or below that of the player's current star system
			// is offered.
			foreach (var item in StoreItems.GetByType<AmmoProjectile>().Where(x => x.Value.TechLevel <= Level.PlayerShip.Location.System.TechLevel))
				availableAmmo.Add(item.Key, item.Value);

			foreach (var item in availableAmmo)
			{
				var ammo = item.Value as AmmoProjectile;
				var sprite = ammo.Sprite.Clone() as Sprite;
				// The ammo is kept in Tag so the click handler can read its price, group size and
				// stats.
				var button = new Button(sprite)
				{
					Font = SessionContext.Fonts[Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = "",
					Visible = true,
					Name = "Button" + ammo.Name,
					Tag = ammo
				};

				button.OnClicked += itemIcon_OnClicked;
			
				var lblContent = new Label
				{
					Font = SessionContext.Fonts[Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = string.Format("{0} {1}", ammo.SoldInGroupsOf, ammo.Name),
					Visible = true,
					Name = "Item" + ammo.Name
				};

				var lblPriceValue = new Label
				{
					Font = SessionContext.Fonts[Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = ammo.Price.ToString("N0"),
					Visible = true,
					Name = "Item" + ammo.Price
				};

				this.listControl.AddRow(button, lblContent, lblPriceValue);

			}

			
			// Counter that only advances when a label is made, so the count labels get distinct
			// names.
			int i = 0;
			foreach (var mountPoint in Level.PlayerShip.MountPoints)
			{
				// Empty mounts and modules without a sprite get no button or count label.
				if (mountPoint.IsOccupied && mountPoint.Module.Sprite != null)
				{
					var sprite = mountPoint.Module.Sprite.Clone() as Sprite;
					// Rotation is zeroed so the module icon shows upright.
					sprite.Rotation = 0f;
					var button = new Button(sprite)
					{
						Font = SessionContext.Fonts[Main.Font_Small_Name],
						BackColor = Color.Black,
						ForeColor = Color.White,
						Text = "",
						Visible = true,
						Name = "Blank",
						Position = mountPoint.MountPointOffset*10 + new Vector2(ShipXOffset, ShipYOffset),
						Tag = mountPoint
					};

					// Hidden until Update finds an ammo weapon on this mount; Update finds these
					// labels by the MountPoint Tag.
					var remaining = new Label
					{
						Font = SessionContext.Fonts[Main.Font_Small_Name],
						BackColor = Color.Black,
						ForeColor = Color.Orange,
						Text = string.Empty,
						Tag = mountPoint,
						Visible = false,
						Name = "AmmoRemaining-" + i++
					};

					this.VisibleControls.Add(remaining);
					button.OnClicked += mountPoint_OnClicked;
					this.VisibleControls.Add(button);
				}
			}
		}

		/// <summary>
		/// Shows the clicked module's stats.
		/// </summary>
		void mountPoint_OnClicked(object sender, EventArgs e)
		{
			var button = sender as Button;
			var mountPoint = button.Tag as MountPoint;
			var module = mountPoint.Module;

			this.descriptionLabel.SetText(module.StatsAndDescription);

			// Recording this button means a following ammo click counts as a first click and does
			// not buy.
			this.lastClickedButton = button;
		}

		/// <summary>
		/// A first click on an ammo row only shows its stats; a second click in a row on the same
		/// row buys.
		/// </summary>
		void itemIcon_OnClicked(object sender, EventArgs e)
		{
			var button = sender as Button;
			var projectile = button.Tag as AmmoProjectile;
			if (projectile == null) return;
			// The stats shown and the ammo loaded come from the Clone result, not the Tag object.
			projectile = projectile.Clone() as AmmoProjectile;
			this.descriptionLabel.SetText(projectile.StatsAndDescription);

			// The player must hold the full group price even though the charge is made per round.
			if (this.lastClickedButton != null && this.lastClickedButton == button && Level.PlayerShip.Controller.Monies >= projectile.Price)
			{
				var weapons = Level.PlayerShip.GetActiveModules<AmmoWeapon>();
				var availableWeapons =
					weapons.FindAll(wpn => wpn.AllowableAmmoTypes.Contains(projectile.Name));
				if (availableWeapons != null)
				{
					foreach (var wpn in availableWeapons)
					{
						// Only the first matching weapon with AmmoAvailable above zero is filled,
						// because of the break.
						if (wpn.AmmoAvailable > 0  && Level.PlayerShip.Controller.Monies >= projectile.Price)
						{
							// Example: price 100 and groups of 20 give 5 per round, so 20 good
							// loads cost 100. With a group size of zero the loop never runs.
							int soldInGroupsOf = projectile.SoldInGroupsOf;
							// The price is for the whole group, so each round costs its share.
							float roundPrice = (float) projectile.Price / soldInGroupsOf;
							// Up to SoldInGroupsOf loads are tried, each charged at the round
							// price. A failed load costs nothing but still uses up one unit of the
							// group.
							while (wpn.AmmoAvailable > 0  && soldInGroupsOf > 0 && Level.PlayerShip.Controller.Monies >= roundPrice)
							{
								if (wpn.LoadAmmo(projectile))
								{
									Level.PlayerShip.Controller.Monies -= roundPrice;
								}
								soldInGroupsOf--;
							}
						break;

						}
					}
				}
			}

			// Stays set after a purchase, so each further click on the same row tries to buy
			// another group.
			this.lastClickedButton = button;
		}

		public override void Update(UpdateContext context)
		{
			base.Update(context);

			// Picks out the per-mount count labels that Reset tagged with their MountPoint.
			var ammoLabels = this.VisibleControls.FindAll(c => c is Label && c.Tag is MountPoint);
			foreach (var label in ammoLabels.Cast<Label>())
			{
				var mp = label.Tag as MountPoint;
				if (mp != null && mp.Module is AmmoWeapon)
				{
					var weapon = mp.Module as AmmoWeapon;
					string ammoText = string.Format("{0}/{1}", weapon.AmmoLoaded, weapon.AmmoCapacity);
					label.Visible = true;
					label.Text = ammoText;

					// Centred on the mount and lifted by half the weapon sprite height plus the
					// text height; text 40 wide moves it 20 to the left.
					label.Position = (weapon.ParentMount.MountPointOffset * 10) +
					                 new Vector2(ShipXOffset - label.Font.MeasureString(ammoText).X/2,
					                     ShipYOffset - (weapon.Sprite.Bounds.Height/2) - label.Font.MeasureString(ammoText).Y);
				}
				else
				{
					// Text is cleared here but Visible keeps its last value.
					label.Text = string.Empty;
				}
			}

			this.listControl.Update(context);

			// Shown with N0, so fractional money left by per-round charges is rounded on screen.
			this.moniesLabel.Text = "Monies: " + Level.PlayerShip.Controller.Monies.ToString("N0");
		}

		public override void Draw(DrawContext context)
		{
			// Uses the sprites built in Reset, so Reset has to run before the first Draw.
			shipSprite.Draw(context);
			mountPointSprites.ForEach(mp =>
			{
				mp.Draw(context);
			});

			foreach (var mp in Level.PlayerShip.MountPoints)
			{
				if (!mp.IsOccupied)
				{
					// Each flag has its own corner around the mount: weapon top-left, equipment
					// top-right, shield bottom-left, engine bottom-right.
					if (mp.AllowableType.HasFlag(Slot.Weapon))
						context.SpriteBatch.DrawString(SessionContext.Fonts[Main.Font_Small_Name], WeaponSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * 10) + new Vector2(-24, -20), Color.White);
					if (mp.AllowableType.HasFlag(Slot.Equipment))
						context.SpriteBatch.DrawString(SessionContext.Fonts[Main.Font_Small_Name], EquipmentSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * 10) + new Vector2(0, -20), Color.White);

					if (mp.AllowableType.HasFlag(Slot.Shield))
						context.SpriteBatch.DrawString(SessionContext.Fonts[Main.Font_Small_Name], ShieldSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * 10) + new Vector2(-24, 4), Color.White);
					if (mp.AllowableType.HasFlag(Slot.Engine))
						context.SpriteBatch.DrawString(SessionContext.Fonts[Main.Font_Small_Name], EngineSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * 10) + new Vector2(0, 4), Color.White);
				}
			}
			// Drawn last so buttons and labels appear on top of the ship.
			base.Draw(context);
		}

		#endregion
	}
}
