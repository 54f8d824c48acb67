/*
 * Shows a popup star map that starts aimed at the ship's system and keeps a 5x5 block of sectors
 * around the sector under the screen centre. It also keeps the star systems those sectors produce.
 * Draw renders grid lines, stars and the map cursor through the camera transform, then the GUI
 * without it. Each Update, while no other screen covers the map, key bindings built by
 * StarmapScreenControls from this screen run first. The sector under the screen centre is then
 * recomputed, and on a change PopulateSectors rebuilds the sector block and star list by
 * difference. The cursor then snaps to the star nearest the screen centre within that sector,
 * which becomes SelectedSystem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using PewPew.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Ralvero.Common.Screen;
using Ralvero.Common.Camera;
using Ralvero.Common.Asset;
using PewEngine.Scenery;
using PewEngine;
using PewPew.Guis;
using PewEngine.Ships;
using PewEngine.Universe;

namespace PewPew.Screens
{
    public class StarmapScreen : GameScreen, IKeyBindable
    {

        private Texture2D background;
        private Sprite cursor;
        private StarmapGui gui;
        /// <summary>
        /// Only its location is read here: it sets the starting sector and the system the camera
        /// first looks at.
        /// </summary>
        internal Ship ship;
        public bool pause;
        /// <summary>
        /// Read in Update right after the key bindings are handled; when true, ExitScreen is called
        /// that frame.
        /// </summary>
        internal bool exit;

        #region Properties

        /// <summary>
        /// Its view matrix transforms grid and stars in Draw, and ScreenToWorld maps the screen
        /// centre back to map coordinates in Update.
        /// </summary>
        public Camera2d Camera { get; set; }
        public List<IContextUpdatable> updateableObjects = new List<IContextUpdatable>();
        public List<IContextDrawable> drawableObjects = new List<IContextDrawable>();
        public List<KeyBinding> KeyBindings { get; set; }

        private Texture2D StarSprite { get; set; }
        private Texture2D SectorGridSprite { get; set; }
        /// <summary>
        /// Null until a star is first found near the centre; afterwards it keeps its last value
        /// while the current sector holds no stars.
        /// </summary>
        internal StarSystem SelectedSystem { get; private set; }

        /// <summary>
        /// Systems of the sectors in sectors; PopulateSectors appends those of newly loaded sectors
        /// and prunes those whose parent sector was dropped.
        /// </summary>
        private List<StarSystem> starSystems;

        #region SelectedPosition
        /// <summary>
        /// Updated in Update whenever the screen centre enters a new sector, and used by
        /// PopulateSectors as the centre of the 5x5 block.
        /// </summary>
        internal Sector CurrentSector { get; set; }
        /// <summary>
        /// The loaded block; PopulateSectors compares it with the new block through Except,
        /// Contains and Remove, so Sector's own equality decides what is kept or regenerated.
        /// </summary>
        private List<Sector> sectors;
        #endregion



        #endregion

        #region Constructors
        public StarmapScreen(SessionContext context, Ship ship) : base(context)
        {
            this.IsPopup = true;
            this.ship = ship;
            // The map opens on the ship's sector, so the first PopulateSectors call loads the
            // block around it.
            this.CurrentSector = this.ship.Location.Sector;
            gui = new StarmapGui(context, this);
            this.drawableObjects.Add(gui);

            this.background = context.Content.Load<Texture2D>("Assets\\Backgrounds\\blank");
            this.StarSprite = context.Content.Load<Texture2D>("Assets\\Backgrounds\\blank");
            this.cursor = context.Content.Load<Sprite>("Sprites\\MapCursor");
            // Built from the current viewport, so ScreenToWorld and the view matrix match the
            // screen size at creation time.
            this.Camera = new Camera2d(context.DrawContext.GraphicsDevice.Viewport);
            this.Camera.Position = Vector2.Zero;
            // Aims the camera at the ship's system, so the map opens on the ship's position.
            this.Camera.LookAt(this.ship.Location.System.Position);

            // Both lists must exist before PopulateSectors, which reads and fills them; with
            // sectors still empty, all 25 sectors are generated on this first call.
            this.sectors = new List<Sector>();
            this.starSystems = new List<StarSystem>();

            PopulateSectors();
            // Built last, after Camera, sectors and star systems are set up, and handed this
            // screen.
            this.KeyBindings = new StarmapScreenControls(this);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Lists the 25 sectors from X-2 to X+2 by Y-2 to Y+2 around CurrentSector, then diffs them
        /// against the loaded set. Sectors not yet loaded have their systems generated, and loaded
        /// sectors outside the block are dropped along with their systems. Example: moving from
        /// (0,0) to (1,0) loads the five sectors of column X=3 and drops the five of column X=-2,
        /// while the other twenty are left untouched.
        /// </summary>
        private void PopulateSectors()
        {
            List<Sector> surroundingSectors = new List<Sector>();
            // A square of 5x5 sectors around the current sector
            // Current column
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X, CurrentSector.Coordinates.Y)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X, CurrentSector.Coordinates.Y + 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X, CurrentSector.Coordinates.Y - 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X, CurrentSector.Coordinates.Y + 2)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X, CurrentSector.Coordinates.Y - 2)));

            // Column X + 1
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 1, CurrentSector.Coordinates.Y)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 1, CurrentSector.Coordinates.Y + 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 1, CurrentSector.Coordinates.Y + 2)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 1, CurrentSector.Coordinates.Y - 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 1, CurrentSector.Coordinates.Y - 2)));

            // Column X + 2
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 2, CurrentSector.Coordinates.Y)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 2, CurrentSector.Coordinates.Y + 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 2, CurrentSector.Coordinates.Y - 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 2, CurrentSector.Coordinates.Y + 2)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X + 2, CurrentSector.Coordinates.Y - 2)));

            // Column X - 1
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 1, CurrentSector.Coordinates.Y)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 1, CurrentSector.Coordinates.Y + 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 1, CurrentSector.Coordinates.Y - 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 1, CurrentSector.Coordinates.Y + 2)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 1, CurrentSector.Coordinates.Y - 2)));

            // Column X - 2
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 2, CurrentSector.Coordinates.Y)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 2, CurrentSector.Coordinates.Y + 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 2, CurrentSector.Coordinates.Y - 1)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 2, CurrentSector.Coordinates.Y + 2)));
            surroundingSectors.Add(new Sector(new Point(CurrentSector.Coordinates.X - 2, CurrentSector.Coordinates.Y - 2)));

            // Except works as a set difference, so each new sector is listed once even if it
            // appears twice in the block.
            List<Sector> sectorsToGenerate = surroundingSectors.Except(this.sectors).ToList();
            List<Sector> sectorsToRemove = this.sectors.Except(surroundingSectors).ToList();
            // GetAllSystems is called only for sectors not already loaded, so systems of sectors
            // that stay in the block are not generated again or duplicated.
            sectorsToGenerate.ForEach(item => starSystems.AddRange(item.GetAllSystems()));
            this.sectors.AddRange(sectorsToGenerate);
            sectorsToRemove.ForEach(sector => this.sectors.Remove(sector));

            // Walks backwards so that RemoveAt does not shift entries the loop has yet to visit.
            for (int i = starSystems.Count - 1; i >= 0; i--)
            {
                if (!this.sectors.Contains(this.starSystems[i].ParentSector))
                {
                    this.starSystems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Draws in three batches: an unscaled black backdrop, then camera-transformed grid, stars
        /// and cursor, then the GUI without the camera.
        /// </summary>
        public override void Draw(DrawContext context)
        {
            base.Draw(context);
            // Necessary to the BG
            context.SpriteBatch.Begin();

            // Background
            context.SpriteBatch.Draw(background, context.GraphicsDevice.Viewport.Bounds, Color.Black);

            // Ends the screen-space batch before the camera batch starts, so the backdrop is not
            // moved by the view matrix.
            context.SpriteBatch.End();

            // Everything on this spritebatch uses the camera
            context.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, Camera.GetViewMatrix(Vector2.One));
            
            // BEGIN DRAWING SECTORS
            foreach (Sector sector in sectors)
            {
                // Each sector draws only its top and left edges as 2-pixel lines at its coordinate
                // times SectorWidthPixels, and neighbours supply the rest of the grid; with a
                // width of 100, sector (-1, 2) gets lines starting at (-100, 200).
                Rectangle horizontalLine = new Rectangle(sector.Coordinates.X * Galaxy.SectorWidthPixels, sector.Coordinates.Y * Galaxy.SectorWidthPixels, Galaxy.SectorWidthPixels, 2);
                Rectangle verticalLine = new Rectangle(sector.Coordinates.X * Galaxy.SectorWidthPixels, sector.Coordinates.Y * Galaxy.SectorWidthPixels, 2, Galaxy.SectorWidthPixels);

                // The blank background texture is reused for every grid line and star, tinted per
                // draw.
                context.SpriteBatch.Draw(background, horizontalLine, Color.DarkSlateGray);
                context.SpriteBatch.Draw(background, verticalLine, Color.DarkSlateGray);
            }
            // END DRAWING SECTORS

            // BEGIN DRAWING STARS
            starSystems.ForEach((system) => context.SpriteBatch.Draw(background, system.Position, system.DrawColor));
            // END DRAWING STARS

            cursor.Draw(context);

            context.SpriteBatch.End();
            // The GUI gets its own batch with no view matrix, so it stays fixed on screen while
            // the map pans.
            context.SpriteBatch.Begin();
            drawableObjects.FindAll(item => item.Visible == true).ForEach(item => item.Draw(context));
            context.SpriteBatch.End();
        }

        /// <summary>
        /// Runs the input, sector and selection logic only while no other screen covers the map, so
        /// these stay frozen under a covering screen.
        /// </summary>
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (!CoveredByOtherScreen)
            {
                gui.Update(context);
                KeyBindings.ForEach(binding => binding.HandleInput(context));
                if (exit)
                {
                    // Update goes on after ExitScreen, so the sector check and cursor snap still
                    // run this frame.
                    base.ExitScreen();
                }
                // Detects the current sector based on where the camera is
                Vector2 cameraLocation = Camera.ScreenToWorld(new Vector2(context.GraphicsDevice.Viewport.Width / 2, context.GraphicsDevice.Viewport.Height / 2), Vector2.One);
                // The division is floored, as the grid is drawn: with a width of 100, -50 gives
                // sector -1 and 50 gives sector 0.
                Sector newCurrentSector = new Sector(new Point((int)Math.Floor(cameraLocation.X / Galaxy.SectorWidthPixels), (int)Math.Floor(cameraLocation.Y / Galaxy.SectorWidthPixels)));
                // PopulateSectors runs only when the centre crosses into another sector, not on
                // every frame.
                if (!this.CurrentSector.Equals(newCurrentSector))
                {
                    this.CurrentSector = newCurrentSector;
                    PopulateSectors();
                }
                // Only systems of the current sector are candidates, even if a star across the
                // sector edge is nearer to the centre.
                List<StarSystem> starInSectorList = this.starSystems.FindAll(star => star.ParentSector.Equals(this.CurrentSector));

                // Squared distances are compared directly, which orders stars the same way as true
                // distances without a square root.
                float shortestDistance = float.MaxValue;
                StarSystem closestSystem = null;
                foreach (StarSystem system in starInSectorList)
                {
                    float distanceSquared = Vector2.DistanceSquared(system.Position, cameraLocation);
                    
                    // The strict comparison keeps the first system in list order when two
                    // distances tie.
                    if (distanceSquared < shortestDistance)
                    {
                        closestSystem = system;
                        shortestDistance = distanceSquared;
                    }
                }

                // When the current sector has no stars, the cursor and SelectedSystem keep their
                // previous values.
                if (closestSystem != null)
                {
                    cursor.Position = closestSystem.Position;

                    this.SelectedSystem = closestSystem;
                }

            }
        }

        #endregion

    }
}
