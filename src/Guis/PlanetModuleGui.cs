/*
 * The starport module shop: it lists store weapons, equipment and engines whose tech level does
 * not exceed the current system's, draws the player's ship enlarged with its mount points, and
 * lets the player buy or sell a module by clicking the same button twice. Reset rebuilds every
 * control from the current player ship and has to run before Draw, because Draw uses the ship and
 * outline sprites that Reset creates. Both click handlers share lastClickedButton to detect the
 * confirming second click. Update fills the ammo labels and the money line every frame.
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
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewPew.Screens;

namespace PewPew.Guis
{
	public class PlanetModuleGui : GraphicalUI, IContextUpdatable
	{
		/// <summary>
		/// Shown in the description label after each Reset, until a module is clicked.
		/// </summary>
		private readonly string DefaultDescriptionText = "Welcome to ModuleMart!" + Environment.NewLine +  " Click on a module to see it's description. Click on that module again to buy or sell it.";

		/// <summary>
		/// Two-letter tags that Draw writes beside empty mount points, one per slot type the mount
		/// point allows.
		/// </summary>
		private readonly string WeaponSlot = "Wp";
		private readonly string EquipmentSlot = "Eq";
		private readonly string ShieldSlot = "Sh";
		private readonly string EngineSlot = "En";
		/// <summary>
		/// Screen origin of the enlarged ship; mount point offsets are multiplied by
		/// InventoryShipScale and added to it, so offset (2,-3) lands at (788, 245).
		/// </summary>
		private const int ShipXOffset = 768;
		private const int ShipYOffset = 275;
		private const float InventoryShipScale = 10f;

		private StarportScreen screen;
		private ListControl listControl;
		private SessionContext sessionContext;

		private Label monies;
		private WrapLabel descriptionLabel;

		private Sprite shipSprite;
		private List<Sprite> mountPointSprites;

		/// <summary>
		/// Shared by both click handlers: a click on the same button as the previous click buys or
		/// sells. It is not cleared after a purchase, so each further click on that store button
		/// buys another copy while money and a free slot last.
		/// </summary>
		private Button lastClickedButton;

		public PlanetModuleGui(SessionContext context, StarportScreen screen)
			: base(context)
		{
			this.sessionContext = context;
			this.screen = screen;

			Enabled = false;
			Visible = false;

			// The list fills the left half of the viewport, starting 50 px in, with width half the
			// viewport minus 50.
			listControl = new ListControl(new Vector2(50, 0), 60, 0, context.Content, new[] { "Sprites\\UI\\ButtonScrollUp" }, new[] { "Sprites\\UI\\ButtonScrollDown" }, sessionContext.Game.GraphicsDevice.Viewport.Width / 2 - 50, sessionContext.Game.GraphicsDevice.Viewport.Height, true);
			listControl.Visible = true;
			listControl.Enabled = true;
			listControl.HasHeader = true;

			listControl.AddColumn(50, HoritontalAlignment.Left, VerticalAlignment.Top);
			// The name column gets the rest of the list width after the 50 px list offset, the 50
			// px icon column and the 100 px price column; on a 1280 px viewport that is 640 - 200
			// = 440.
			listControl.AddColumn(sessionContext.Game.GraphicsDevice.Viewport.Width / 2 - 50 - 50 - 100, HoritontalAlignment.Left, VerticalAlignment.Center);
			listControl.AddColumn(100, HoritontalAlignment.Left, VerticalAlignment.Bottom);

			// Money line sits on the right half, 32 px above the bottom edge.
			this.monies = new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = string.Empty, Visible = true, Name = "Monies", Position = new Vector2(sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50, sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 32) };

			// Description wraps at 420 px and starts 250 px above the bottom edge.
			this.descriptionLabel = new WrapLabel(420) { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = DefaultDescriptionText, Visible = true, Name = "Description", Position = new Vector2(sessionContext.DrawContext.GraphicsDevice.Viewport.Width / 2 + 50, sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 250) };
		}

		public override void Reset()
		{
			// Clearing drops the mount point buttons and ammo labels from the previous Reset
			// before the three fixed controls are added back.
			this.VisibleControls.Clear();
			this.descriptionLabel.Text = DefaultDescriptionText;
			this.VisibleControls.Add(monies);
			this.VisibleControls.Add(listControl);
			this.VisibleControls.Add(descriptionLabel);
			this.listControl.ClearRows();

			// Cloned so that moving it here leaves the ship's own inventory sprite where it was.
			shipSprite = Level.PlayerShip.InventorySprite.AssetContainer.Clone() as Sprite;
			shipSprite.Position = new Vector2(ShipXOffset, ShipYOffset);

			mountPointSprites = new List<Sprite>();
			foreach (MountPoint mp in Level.PlayerShip.MountPoints)
			{
				// The outline sprite is not cloned, so its position is set on the mount point's
				// own sprite.
				Sprite sprite = mp.MountPointOutline;
				sprite.Position = (mp.MountPointOffset * InventoryShipScale)  + new Vector2(ShipXOffset, ShipYOffset);
				mountPointSprites.Add(sprite);
			}

			//Add button column
			this.listControl.AddRow(new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "Icon", Visible = false, Name = "Blank" }, new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "Name", Visible = true, Name = "ItemName" }, new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "Price", Visible = true, Name = "ItemPrice" });

			// Merges the three categories into one list; Dictionary.Add throws if two categories
			// share a key.
			Dictionary<string,IStoreItem> storeItems = new Dictionary<string,IStoreItem>();

			// An item with TechLevel 3 is offered in any system whose TechLevel is 3 or higher.
			foreach (KeyValuePair<string,IStoreItem> kvp in StoreItems.GetByType<Weapon>().Where(x=>x.Value.TechLevel <= Level.PlayerShip.Location.System.TechLevel))
			{
				storeItems.Add(kvp.Key,kvp.Value);
			}
			foreach (KeyValuePair<string,IStoreItem> kvp in StoreItems.GetByType<Equipment>().Where(x=>x.Value.TechLevel <= Level.PlayerShip.Location.System.TechLevel))
			{
				storeItems.Add(kvp.Key,kvp.Value);
			}
			foreach (KeyValuePair<string,IStoreItem> kvp in StoreItems.GetByType<Engine>().Where(x=>x.Value.TechLevel <= Level.PlayerShip.Location.System.TechLevel))
			{
				storeItems.Add(kvp.Key,kvp.Value);
			}

			foreach (var kvp in storeItems)
			{
				// Tag keeps the store item; itemIcon_OnClicked casts it back to Module and ignores
				// the click if that fails.
				Sprite sprite = kvp.Value.Sprite.Clone() as Sprite;
				Button itemIcon = new Button(sprite) { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "", Visible = true, Name = "Button" + kvp.Value.Name, Tag = kvp.Value as CommonObject, };
				itemIcon.OnClicked+=itemIcon_OnClicked;
				var itemName = new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = kvp.Value.Name, Visible = true, Name = "Item" + kvp.Value.Name };
				// Group separators follow the current culture, e.g. 12500 becomes "12,500" in
				// English cultures.
				var itemPrice = new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = kvp.Value.Price.ToString("N0"), Visible = true, Name = "Item" + kvp.Value.Price };
				this.listControl.AddRow(itemIcon, itemName, itemPrice);
			} 

			// Only used to make the ammo label names distinct.
			int ammoButtons = 0;
			foreach (MountPoint mp in Level.PlayerShip.MountPoints)
			{
				// Only occupied mount points with a sprite get a sell button, placed over that
				// mount point on the enlarged ship.
				if (mp.IsOccupied && mp.Module.Sprite != null)
				{
					Sprite sprite = mp.Module.Sprite.Clone() as Sprite;
					// Rotation is zeroed so the icon shows unrotated.
					sprite.Rotation = 0;

					Button mpBtn = new Button(sprite) { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "", Visible = true, Name = "Blank", Position = mp.MountPointOffset * InventoryShipScale + new Vector2(ShipXOffset, ShipYOffset), Tag = mp };

					// Starts hidden; Update finds labels by their MountPoint tag and shows ammo
					// counts for ammo weapons.
					Label lbl = new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.Orange, Text = string.Empty, Tag = mp, Visible = false, Name = "AmmoRemaining-" + ammoButtons++ };
					this.VisibleControls.Add(lbl);

					mpBtn.OnClicked += mountPoint_OnClicked;
					this.VisibleControls.Add(mpBtn);
				}
			}
		}

		void mountPoint_OnClicked(object sender, EventArgs e)
		{
			Button btn = sender as Button;

			MountPoint mp = btn.Tag as MountPoint;
			Module module = mp.Module;
			// A first click only shows the module's stats.
			descriptionLabel.SetText(module.StatsAndDescription);

			if (lastClickedButton != null && lastClickedButton == btn)
			{
				mp.UninstallModule();
				// The cast truncates, e.g. a price of 999 refunds 799 (799.2 rounded down).
				mp.ParentShip.Controller.Monies += (int)(module.Price * 0.8);//when selling an item, the refund is 80% original price
				// Only the button is removed; the ammo label for this mount point stays, and
				// Update blanks its text once the mount point no longer holds an AmmoWeapon.
				this.VisibleControls.Remove(btn);
			}

			lastClickedButton = btn;
		}

		void itemIcon_OnClicked(object sender, EventArgs e)
		{
			Button btn = sender as Button;
			Module module = btn.Tag as Module;
			if (module == null)
			{
				return;
			}

			// The clone means each purchase installs its own instance rather than the store's
			// item.
			module = module.Clone() as Module;

			descriptionLabel.SetText(module.StatsAndDescription);

			if (lastClickedButton != null && lastClickedButton == btn)
			{
				// A price equal to the balance is allowed, e.g. 500 with 500 leaves 0.
				if (Level.PlayerShip.Controller.Monies >= module.Price)
				{
					MountPoint mp = null;
					// Each branch takes the first free mount point whose AllowableType includes
					// the module's slot flag; money is taken only if one was found, and mp stays
					// null otherwise so no button is added.
					if (module is Weapon)
					{
						mp = Level.PlayerShip.MountPoints.Find(x => x.IsOccupied == false && x.AllowableType.HasFlag(Slot.Weapon));
						if (mp != null)
						{
							mp.InstallModule(module);
							Level.PlayerShip.Controller.Monies -= module.Price;
						}
					}
					else if (module is Engine)
					{
						mp = Level.PlayerShip.MountPoints.Find(x => x.IsOccupied == false && x.AllowableType.HasFlag(Slot.Engine));
						if (mp != null)
						{
							mp.InstallModule(module);
							Level.PlayerShip.Controller.Monies -= module.Price;
						}
					}
					else if (module is Shield)
					{
						mp = Level.PlayerShip.MountPoints.Find(x => x.IsOccupied == false && x.AllowableType.HasFlag(Slot.Shield));
						if (mp != null)
						{
							mp.InstallModule(module);
							Level.PlayerShip.Controller.Monies -= module.Price;
						}
					}
					else if (module is Equipment)
					{
						mp = Level.PlayerShip.MountPoints.Find(x => x.IsOccupied == false && x.AllowableType.HasFlag(Slot.Equipment));
						if (mp != null)
						{
							mp.InstallModule(module);
							Level.PlayerShip.Controller.Monies -= module.Price;
						}
					}

					//if we bought something, add it to our rotating mountpoint sprites
					if (mp != null)
					{
						// This uses the installed module's sprite directly rather than a clone as
						// Reset does.
						Sprite sprite = mp.Module.Sprite;
						sprite.Rotation = 0;

						Button mpBtn = new Button(sprite) { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "", Visible = false, Name = "Blank", Position = mp.MountPointOffset * InventoryShipScale + new Vector2(ShipXOffset, ShipYOffset), Tag = mp };

						mpBtn.OnClicked += mountPoint_OnClicked;
						mpBtn.Visible = true;
						// The label name uses the mount point's index in the ship's list instead
						// of the counter used in Reset.
						this.VisibleControls.Add(new Label() { Font = SessionContext.Fonts[Resources.Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.Orange, Text = string.Empty, Tag = mp, Visible = false, Name = "AmmoRemaining-" + Level.PlayerShip.MountPoints.IndexOf(mp) });
						this.VisibleControls.Add(mpBtn);
					}
				}
			}

			lastClickedButton = btn;
		}

		public override void Update(UpdateContext context)
		{
			base.Update(context);

			// Only labels tagged with a MountPoint are picked up, which are the ammo labels.
			foreach (Label lbl in this.VisibleControls.FindAll(c => c is Label && c.Tag is MountPoint))
			{
				MountPoint mp = lbl.Tag as MountPoint;
				if (mp != null)
				{
					if (mp.Module is AmmoWeapon)
					{
						AmmoWeapon aw = mp.Module as AmmoWeapon;
						string ammoText = string.Format("{0}/{1}", aw.AmmoLoaded, aw.AmmoCapacity); 
						lbl.Visible = true;
						lbl.Text = ammoText;
						// Centers the text above the mount point: x moves left by half the text
						// width, y rises by half the sprite height plus the text height. With text
						// 30×12, sprite height 20 and offset (0,0) the label sits at (753, 253).
						lbl.Position = (aw.ParentMount.MountPointOffset * InventoryShipScale) + new Vector2(ShipXOffset - (lbl.Font.MeasureString(ammoText).X / 2), ShipYOffset - (aw.Sprite.Bounds.Height / 2) - (lbl.Font.MeasureString(ammoText).Y));
					}
					else
					{
						lbl.Text = string.Empty;
					}
				}
			}

			listControl.Update(context);

			monies.Text = "Monies: " + Level.PlayerShip.Controller.Monies.ToString("N0");
		}

		public override void Draw(DrawContext context)
		{
			// Order matters: ship first, then outlines and slot tags, then the base controls so
			// buttons cover the outlines.
			shipSprite.Draw(context);
			mountPointSprites.ForEach(mp => mp.Draw(context));

			foreach (MountPoint mp in Level.PlayerShip.MountPoints)
			{
				// Each allowed type on an empty mount point gets its own corner: weapon (-24,-20),
				// equipment (0,-20), shield (-24,4), engine (0,4), so a mount point that allows
				// several types shows every tag without overlap.
				if (mp.IsOccupied == false)
				{
					if (mp.AllowableType.HasFlag(Slot.Weapon))
					{
						context.SpriteBatch.DrawString(SessionContext.Fonts[Resources.Main.Font_Small_Name], WeaponSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * InventoryShipScale) + new Vector2(-24, -20), Color.White);
					}
					if (mp.AllowableType.HasFlag(Slot.Equipment))
					{
						context.SpriteBatch.DrawString(SessionContext.Fonts[Resources.Main.Font_Small_Name], EquipmentSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * InventoryShipScale) + new Vector2(0, -20), Color.White);
					}
					if (mp.AllowableType.HasFlag(Slot.Shield))
					{
						context.SpriteBatch.DrawString(SessionContext.Fonts[Resources.Main.Font_Small_Name], ShieldSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * InventoryShipScale) + new Vector2(-24, 4), Color.White);
					}
					if (mp.AllowableType.HasFlag(Slot.Engine))
					{
						context.SpriteBatch.DrawString(SessionContext.Fonts[Resources.Main.Font_Small_Name], EngineSlot, new Vector2(ShipXOffset, ShipYOffset) + (mp.MountPointOffset * InventoryShipScale) + new Vector2(0, 4), Color.White);
					}
				}
			}
			base.Draw(context);
		}
	}
}
