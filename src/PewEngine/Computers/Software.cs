/*
 * Software programs plug into a ship's Computer, which owns the installed list and, once per
 * frame, runs Update on each enabled program and Draw on each visible one. Installing a program
 * sets its ParentComputer, and the HUD programs reach their ship through
 * ParentComputer.ParentShip, so a program must be installed before the computer runs it. Scanner,
 * NavigationalAid and MissileWarningSystem only draw, reading the galaxy's level for ships,
 * planets and projectiles. InertialDampener only updates, scaling the ship's velocity every frame.
 * Computer.Font gives all HUD programs one small font from the session's font table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ralvero.Common;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Store;
using PewEngine.Universe;
using PewPew.Resources;

namespace PewEngine.Computers
{
    /// <summary>
    /// A program of the ship's computer: it runs while enabled and draws on the HUD while visible.
    /// </summary>
    public class Software : CommonObject, IStoreItem, IDeepCloneable
    {
        /// <summary>
        /// New programs start enabled and visible, so an installed program runs and draws until it
        /// is switched off.
        /// </summary>
        public Software()
        {
            Enabled = true;
            Visible = true;
        }

        public string Name { get; set; }
        public int Price { get; set; }
        public int TechLevel { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Left out of XML serialization; the link is set by Computer.InstallSoftware and cleared
        /// by UninstallSoftware and by Clone.
        /// </summary>
        [XmlIgnore]
        public Computer ParentComputer { get; set; }

        /// <summary>
        /// Software has no store sprite, so this explicit IStoreItem member always gives null.
        /// </summary>
        IDeepCloneable IStoreItem.Sprite
        {
            get { return null; }
        }

        /// <summary>
        /// These are empty hooks for subclasses; Computer calls Update only while Enabled and Draw
        /// only while Visible.
        /// </summary>
        public virtual void Update(UpdateContext context)
        {
        }

        public virtual void Draw(DrawContext context)
        {
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly, including subclass settings such as Range
        /// or Damping. The copy is detached from any computer so it can be installed elsewhere, as
        /// Ship.Clone does.
        /// </summary>
        public object Clone()
        {
            Software software = (Software)MemberwiseClone();
            software.ParentComputer = null;
            return software;
        }
    }

    /// <summary>
    /// The ship's computer, running its installed software.
    /// </summary>
    public class Computer
    {
        /// <summary>
        /// Kept private so that every program enters through InstallSoftware, which sets its
        /// ParentComputer.
        /// </summary>
        private readonly List<Software> software = new List<Software>();

        public Computer(Ship ship)
        {
            ParentShip = ship;
        }

        public Ship ParentShip { get; private set; }

        /// <summary>
        /// Duplicates are not checked: installing the same program twice lists it twice, and it
        /// then runs and draws twice a frame.
        /// </summary>
        public void InstallSoftware(Software program)
        {
            program.ParentComputer = this;
            software.Add(program);
        }

        /// <summary>
        /// List.Remove takes out only the first matching entry; ParentComputer is cleared even if
        /// the program was not installed here.
        /// </summary>
        public void UninstallSoftware(Software program)
        {
            software.Remove(program);
            program.ParentComputer = null;
        }

        /// <summary>
        /// Returns a new list, so callers may add to or remove from the result without touching the
        /// installed programs.
        /// </summary>
        public List<Software> GetInstalledSoftware()
        {
            return new List<Software>(software);
        }

        public List<T> GetInstalledSoftwareOfType<T>() where T : Software
        {
            return software.OfType<T>().ToList();
        }

        public void Update(UpdateContext context)
        {
            // FindAll builds a separate list of the enabled programs before any of them runs, so a
            // program that installs or uninstalls software during its Update does not disturb this
            // loop.
            software.FindAll(program => program.Enabled).ForEach(program => program.Update(context));
        }

        public void Draw(DrawContext context)
        {
            software.FindAll(program => program.Visible).ForEach(program => program.Draw(context));
        }

        internal static SpriteFont Font
        {
            // The font is looked up in SessionContext.Fonts on every access, by the small font
            // name from Main.
            get { return SessionContext.Fonts[Main.Font_Small_Name]; }
        }
    }

    /// <summary>
    /// Shows the other ships within Range of its ship on a radar at the bottom right of the screen.
    /// </summary>
    public class Scanner : Software
    {
        /// <summary>
        /// Side of the square radar in screen pixels. The radar's centre sits 16 pixels in from the
        /// bottom and right edges, so in a 1280 by 720 viewport it is at (1184, 624).
        /// </summary>
        private const int RadarSize = 160;

        public float Range { get; set; }

        public override void Draw(DrawContext context)
        {
            Ship ship = ParentComputer.ParentShip;
            Texture2D pixel = context.Pixel;
            Viewport viewport = context.GraphicsDevice.Viewport;
            Vector2 centre = new Vector2(viewport.Width - RadarSize / 2 - 16, viewport.Height - RadarSize / 2 - 16);
            // The translucent background square is drawn first, then a white 4 by 4 dot at the
            // centre for the ship itself.
            context.SpriteBatch.Draw(pixel, new Rectangle((int)centre.X - RadarSize / 2, (int)centre.Y - RadarSize / 2, RadarSize, RadarSize), null, new Color(0, 60, 0, 160), 0f, Vector2.Zero, SpriteEffects.None, 1f);
            context.SpriteBatch.Draw(pixel, new Rectangle((int)centre.X - 2, (int)centre.Y - 2, 4, 4), Color.White);
            // Only other ships within Range are marked, so every mark lands inside the square.
            foreach (Ship other in Galaxy.Level.GetShipsInPlay().FindAll(other => other != ship && Vector2.Distance(other.Position, ship.Position) <= Range))
            {
                // The offset is scaled so that a ship exactly Range away sits RadarSize / 2 = 80
                // pixels from the centre. With Range 2000, a ship 1000 pixels to the east is drawn
                // 40 pixels right of the centre.
                Vector2 mark = centre + (other.Position - ship.Position) / Range * (RadarSize / 2);
                context.SpriteBatch.Draw(pixel, new Rectangle((int)mark.X - 2, (int)mark.Y - 2, 4, 4), Color.Red);
            }
        }
    }

    /// <summary>
    /// Marks the populated planets with their names; off screen, their labels keep to the
    /// screen's edges while ShowStartportLabelsAtEdges is set.
    /// </summary>
    public class NavigationalAid : Software
    {
        public bool ShowStartportLabelsAtEdges { get; set; }

        public override void Draw(DrawContext context)
        {
            Rectangle view = context.GraphicsDevice.Viewport.Bounds;
            // Only planets with a population get a label.
            foreach (Planet planet in Galaxy.Level.Scene.PlanetLayer.GetEnabledItems().OfType<Planet>().Where(planet => planet.Population > 0))
            {
                Vector2 size = Computer.Font.MeasureString(planet.DisplayName);
                // Converts the planet's world position to the screen by subtracting the camera
                // position, then centres the text on the planet by taking off half its measured
                // size.
                Vector2 place = planet.Position - context.Camera.Position - size / 2;
                // A label whose top-left corner falls off screen is skipped unless edge labels are
                // on.
                if (!view.Contains(place) && !ShowStartportLabelsAtEdges)
                {
                    continue;
                }
                // Clamping keeps the whole label inside the viewport. On an 800 pixel wide screen,
                // a 60 pixel wide label with place.X of 900 moves to 740, and one at -50 moves to
                // 0.
                place = Vector2.Clamp(place, Vector2.Zero, new Vector2(view.Width, view.Height) - size);
                context.SpriteBatch.DrawString(Computer.Font, planet.DisplayName, place, Color.LightGreen);
            }
        }
    }

    /// <summary>
    /// Takes Damping of the ship's velocity away every update.
    /// </summary>
    public class InertialDampener : Software
    {
        public float Damping { get; set; }

        public override void Update(UpdateContext context)
        {
            // This runs every update, so the effect compounds per frame. With Damping 0.05 the
            // velocity is multiplied by 0.95 each frame, leaving about 0.046 of it after 60
            // frames; Damping 1 stops the ship outright.
            ParentComputer.ParentShip.Velocity *= 1f - Damping;
        }
    }

    /// <summary>
    /// Warns while a missile homes on the ship.
    /// </summary>
    public class MissileWarningSystem : Software
    {
        private const string Warning = "MISSILE WARNING";

        public override void Draw(DrawContext context)
        {
            Ship ship = ParentComputer.ParentShip;
            // Any enabled projectile whose Target is this ship raises the warning, drawn centred
            // horizontally 16 pixels below the top of the screen.
            if (Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().Exists(missile => missile.Target == ship))
            {
                Vector2 size = Computer.Font.MeasureString(Warning);
                context.SpriteBatch.DrawString(Computer.Font, Warning, new Vector2((context.GraphicsDevice.Viewport.Width - size.X) / 2, 16), Color.Red);
            }
        }
    }
}
