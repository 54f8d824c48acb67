/*
 * Builds a starport screen where the player picks a ship from those allowed by the current
 * system's tech level, previews it, and trades their current ship for it. The constructor fills a
 * list control with one row per ship, each with an icon button, a name and a trade-in price.
 * Clicking an icon stores a clone of that ship in shipToBuy, and Draw then shows its sprite and
 * its empty mount points. The Purchase button reads shipToBuy and the player's monies, strips the
 * old ship, installs the clone as the player ship and returns the screen to its first gui.
 * GetTradeInPrice always prices against whatever Level.PlayerShip is at the moment of the call.
 */
namespace PewPew.Guis { 
	#region Using statements
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ralvero.Common;
	using Ralvero.Common.Asset;
	using Ralvero.Common.UI;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using IStoreItem = PewEngine.Store.IStoreItem;
	using PewEngine.Computers;
	using static PewEngine.Galaxy;
	using PewEngine.Modules;
	using PewEngine.Ships;
	using PewPew.Controls;
	using PewPew.Screens;
	#endregion
	
	// ReSharper disable RedundantArgumentDefaultValue
	// ReSharper disable RedundantExtendsListEntry

	public class PlanetShipyardGui : GraphicalUI, IContextUpdatable {
		/// <summary>
		/// Screen position of the ship preview; mount point outlines and slot labels are placed
		/// relative to it.
		/// </summary>
		private const int ShipXOffset = 768;
		private const int ShipYOffset = 275;
		private readonly string DefaultDescriptionText = "Welcome to the ShipYard!" + Environment.NewLine 
			+ "You can purchase new ships here. Please note that all ships come without equipment and software.";
		/// <summary>
		/// Multiplier applied to the player ship's remaining hull in GetTradeInPrice.
		/// </summary>
		private const int CostToRepair1HullPoint = 100;

		private StarportScreen screen;
		private ListControl listControl;
		private SessionContext sessionContext;

		private Label moniesLabel;
		private WrapLabel descriptionLabel;
		private Ship shipToBuy;
		private Sprite shipSprite;
		private List<Sprite> mountPointSprites;
		private Button lastClickedButton;
		/// <summary>
		/// Two-letter labels that Draw writes beside each empty mount point, one per slot type it
		/// accepts.
		/// </summary>
		private readonly string WeaponSlot = "Wp";
		private readonly string EquipmentSlot = "Eq";
		private readonly string ShieldSlot = "Sh";
		private readonly string EngineSlot = "En";
		private Button buyButton;

		public PlanetShipyardGui(SessionContext context, StarportScreen screen)
			: base(context) {
			this.sessionContext = context;
			this.screen = screen;

			// The gui starts hidden and inactive; the owning screen is what turns it on.
			this.Enabled = false;
			this.Visible = false;
			
			// The list takes the left half of the viewport, from x = 50, with scroll button
			// sprites and a header row.
			this.listControl = new ListControl(new Vector2(50, 0), 60, 0,
					context.Content, new[] { "Sprites\\UI\\ButtonScrollUp" }, new[] { "Sprites\\UI\\ButtonScrollDown" },
					context.Game.GraphicsDevice.Viewport.Width / 2 - 50,
					context.Game.GraphicsDevice.Viewport.Height - 76, true) {
				Visible = true,
				Enabled = true,
				HasHeader = true,
			};

			listControl.AddColumn(100, HoritontalAlignment.Left, VerticalAlignment.Top);
			// The name column takes what is left of half the viewport after the two 100-pixel
			// columns and a 50-pixel margin; at a width of 1280 that is 640 - 250 = 390.
			listControl.AddColumn(context.Game.GraphicsDevice.Viewport.Width / 2
				- 100 - 50 - 100, HoritontalAlignment.Left, VerticalAlignment.Middle);
			listControl.AddColumn(100, HoritontalAlignment.Left, VerticalAlignment.Bottom);

			this.moniesLabel = new Label() {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Monies: " + Level.PlayerShip.Controller.Monies,
				Visible = true,
				Name = "Monies",
				Position = new Vector2(
				sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50,
				sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 32)
			};

			this.descriptionLabel = new WrapLabel(420) {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = this.DefaultDescriptionText,
				Visible = true,
				Name = "Description",
				Position = new Vector2(
				sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50,
				sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 250)
			};

			// The header's first cell is kept invisible, since the icon column has no heading.
			var blank = new Label() {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Icon",
				Visible = false,
				Name = "Blank"
			};

			var name = new Label() {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Name",
				Visible = true,
				Name = "ItemName"
			};

			var trade = new Label() {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Trade-in Price",
				Visible = true,
				Name = "ItemPrice"
			};

			// The header row is added first, so ship rows follow it.
			listControl.AddRow(blank, name, trade);

			Dictionary<string, IStoreItem> allShips = new Dictionary<string, IStoreItem>();

			// Only ships whose tech level is at or below the current system's are offered, and
			// each catalog ship is initialized before use; Dictionary.Add throws if a key repeats.
			foreach(var item in StoreItems.GetByType<Ship>().Where(x => x.Value.TechLevel <= Level.PlayerShip.Location.System.TechLevel)) {
				(item.Value as Ship).Initialize();
				allShips.Add(item.Key, item.Value);
			}
			
			foreach(var ship in allShips) {
				var currentShip = ship.Value as Ship;
				// The icon comes from a clone of the ship's animation set, taking the first frame
				// of its "Default" animation.
				var copyForView = currentShip.Sprite.Clone() as AnimationSet;
				
				var itemIcon = new Button(copyForView.GetAnimationByName("Default").Sprites[0]) {
					Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = "",
					Visible = true,
					Name = "Button" + currentShip.Name,
					Tag = currentShip,
				};

				itemIcon.OnClicked += itemIcon_OnClicked;

				var itemName = new Label() {
					Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = currentShip.Name,
					Visible = true,
					Name = "Item" + currentShip.Name
				};

				// The price is computed once here against the player's ship at construction time;
				// the labels are not recalculated afterwards.
				var tradeInPrice = GetTradeInPrice(currentShip);
				var itemPrice = new Label() {
					Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
					BackColor = Color.Black,
					ForeColor = Color.White,
					Text = tradeInPrice.ToString("N0"),
					Visible = true,
					Name = "Item" + tradeInPrice
				};

				listControl.AddRow(itemIcon, itemName, itemPrice);
			}

			this.VisibleControls.Add(this.moniesLabel);
			this.VisibleControls.Add(this.listControl);
			this.VisibleControls.Add(this.descriptionLabel);

			// Adds 100000 to the player's monies when clicked; it sits at x = 1000 on the top
			// edge.
			var cheat = new Button(context.Content.Load<Sprite>("Sprites\\Smoke\\WhiteSmoke03").Clone() as Sprite) {
				Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.Red,
				Text = "$",
				Visible = true,
				Name = "Cheat",
				Position = new Vector2(1000, 0)
			};


			buyButton = new Button(context.Content.Load<Sprite>("Sprites\\UI\\ButtonSmallGeneric").Clone() as Sprite) {
				Font = SessionContext.Fonts[Resources.Main.Font_Medium_Name],
				BackColor = Color.Black,
				ForeColor = Color.Red,
				Text = "Purchase",
				Visible = true,
				Name = "PurchaseShip",
				Position = new Vector2(50,
					context.Game.GraphicsDevice.Viewport.Height - 66)
			};

			cheat.OnClicked += cheat_OnClicked;
			buyButton.OnClicked += buyButton_OnClicked;
	
			this.VisibleControls.Add(cheat);
			this.VisibleControls.Add(buyButton);
		}

		/// <summary>
		/// The preview sprite and the selection are cleared, so Draw skips the ship preview and
		/// Purchase does nothing until a ship icon is clicked again.
		/// </summary>
		public override void Reset() {
			this.shipSprite = null;
			this.shipToBuy = null;
			this.descriptionLabel.Text = this.DefaultDescriptionText;
		}

		/// <summary>
		/// Swaps the player's ship for the previewed one. Nothing is bought until a ship icon has
		/// been clicked, since shipToBuy stays null until then, nor while the trade-in price is
		/// above the player's monies.
		/// </summary>
		void buyButton_OnClicked(object sender, EventArgs e) {
			if (this.shipToBuy == null) {
				return;
			}

			var oldShip = Level.PlayerShip;
			var currentMonies = oldShip.Controller.Monies;
			var tradeInPrice = this.GetTradeInPrice(this.shipToBuy); 
			if (tradeInPrice > currentMonies) {
				return;
			}

			// The old ship loses its controller only after its monies have been read; they are
			// carried over to the new controller below.
			oldShip.Controller = null;
			// Every installed module and piece of software is removed from the old ship before it
			// is reset.
			oldShip.MountPoints.FindAll(mp => mp.IsOccupied).ForEach(mp => mp.UninstallModule());
			oldShip.Computer.GetInstalledSoftware().ForEach(software => software.ParentComputer.UninstallSoftware(software));
			
			this.shipToBuy.Position = oldShip.Position;
			
			Level.SetPlayerShip(this.shipToBuy);
			// The human controller must be attached before the next line, because monies are
			// stored on the controller.
			Level.PlayerShip.AttachHumanController(new PlayerShipControls(this.shipToBuy));
			
			// The trade-in price was checked against current monies above, so monies stay at or
			// above zero.
			Level.PlayerShip.Controller.Monies = (float) (currentMonies - tradeInPrice);
			Level.PlayerShip.Location = oldShip.Location;
			// The new ship receives these two software items from the store, so it starts with
			// navigation and inertial dampening installed.
			Level.PlayerShip.Computer.InstallSoftware(StoreItems.GetByName<NavigationalAid>("Navigational Aid System"));
			Level.PlayerShip.Computer.InstallSoftware(StoreItems.GetByName<InertialDampener>("Automatic Inertial Dampener"));

			oldShip.Reset();

			// Every gui on the starport screen is hidden and disabled, then only the first is
			// shown again.
			this.screen.guis.ForEach(g => g.Visible = false);
			this.screen.guis.ForEach(g => g.Enabled = false);
			this.screen.guis[0].Visible = true;
			this.screen.guis[0].Enabled = true;

		}
		

		void cheat_OnClicked(object sender, EventArgs e) {
			Level.PlayerShip.Controller.Monies += 100000;
		}

		/// <summary>
		/// Example: new ship 50000, player ship 20000, HullMax 100, HullRemaining 80, modules worth
		/// 5000 gives 50000 - 10000 - 100 - 8000 - 4000 = 27900. The result can drop below zero,
		/// and then the purchase raises monies.
		/// </summary>
		private double GetTradeInPrice(Ship ship) {
			//Cost of new ship - 50 % of current ship - max hull - remaining hull * CostToRepair1HullPoint - 80 % of installed modules
			return ship.Price
				- Level.PlayerShip.Price*0.5
				- Level.PlayerShip.HullMax
				- (Level.PlayerShip.HullRemaining)*CostToRepair1HullPoint
				- Level.PlayerShip.MountPoints.FindAll(mp => mp.IsOccupied).Sum(mp => mp.Module.Price*0.8);
		}


		private void SetShipSprite(Ship ship) {
			// The preview uses a clone of the inventory sprite, placed at the fixed preview
			// offset.
			this.shipSprite = ship.InventorySprite.AssetContainer.Clone() as Sprite;
			this.shipSprite.Position = new Vector2(ShipXOffset, ShipYOffset);
			
			// The outline list is rebuilt on every selection, so outlines from the previous ship
			// are dropped.
			this.mountPointSprites = new List<Sprite>();

			foreach (var mountPoint in ship.MountPoints) {
				var mountPointSprite = mountPoint.MountPointOutline;
				// Mount point offsets are scaled by 10 into pixels, measured from the preview
				// origin.
				mountPointSprite.Position = mountPoint.MountPointOffset*10 + new Vector2(ShipXOffset, ShipYOffset);
				
				this.mountPointSprites.Add(mountPointSprite);
			}
		}
		
		private void itemIcon_OnClicked(object sender, EventArgs e) {
			var btn = sender as Button;
			// Clicks only act when the button's Tag holds a Ship.
			var shipToBuy = btn.Tag as Ship;

			if (shipToBuy == null) {
				return;
			}

			// A clone is stored, so buying it and stripping modules never touches the catalog ship
			// in the Tag.
			this.shipToBuy = shipToBuy.Clone() as Ship;

			this.SetShipSprite(this.shipToBuy);
			// This finds the same label as the descriptionLabel field, by its "Description" name.
			var descriptionLabel = this.VisibleControls.Find(l => l.Name == "Description") as WrapLabel;
			descriptionLabel.SetText(this.shipToBuy.StatsAndDescription);

			this.lastClickedButton = btn;
		}

		public override void Update(UpdateContext context) {
			base.Update(context);
			
			this.listControl.Update(context);
			// Monies are refreshed every update with thousands separators; the text set in the
			// constructor has none.
			this.moniesLabel.Text = "Monies: " + Level.PlayerShip.Controller.Monies.ToString("N0");
		}

		public override void Draw(DrawContext context) {

			// Nothing is previewed until a ship icon has been clicked, and Reset clears the
			// preview again.
			if (this.shipSprite != null) {
				this.shipSprite.Draw(context);
				this.mountPointSprites.ForEach(mp => mp.Draw(context));
				foreach (var mp in this.shipToBuy.MountPoints) {
					// Only empty mount points get labels; a point that accepts several slot types
					// gets one label for each.
					if (!mp.IsOccupied) {
						if (mp.AllowableType.HasFlag(Slot.Weapon)) {
							// The four labels sit in fixed corners around the point: weapon
							// top-left, equipment top-right, shield bottom-left, engine
							// bottom-right.
							context.SpriteBatch.DrawString(
							SessionContext.Fonts[Resources.Main.Font_Small_Name],
							this.WeaponSlot,
							new Vector2(ShipXOffset, ShipYOffset) + mp.MountPointOffset * 10 + new Vector2(-24, -20),
							Color.White);
						}
						
						if (mp.AllowableType.HasFlag(Slot.Equipment)) {
							context.SpriteBatch.DrawString(
							SessionContext.Fonts[Resources.Main.Font_Small_Name],
							this.EquipmentSlot,
							new Vector2(ShipXOffset, ShipYOffset) + mp.MountPointOffset * 10 + new Vector2(0, -20),
							Color.White);
						}

						if (mp.AllowableType.HasFlag(Slot.Shield)) {
							context.SpriteBatch.DrawString(
							SessionContext.Fonts[Resources.Main.Font_Small_Name],
							this.ShieldSlot,
							new Vector2(ShipXOffset, ShipYOffset) + mp.MountPointOffset * 10 + new Vector2(-24, 4),
							Color.White);
						}
						
						if (mp.AllowableType.HasFlag(Slot.Engine)) {
							context.SpriteBatch.DrawString(
							SessionContext.Fonts[Resources.Main.Font_Small_Name],
							this.EngineSlot,
							new Vector2(ShipXOffset, ShipYOffset) + mp.MountPointOffset * 10 + new Vector2(0, 4),
							Color.White);
						}
					}
				}
			}

			// The base controls are drawn after the preview, so they appear on top of it.
			base.Draw(context);
		}
	}
}
