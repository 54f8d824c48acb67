/*
 * Builds a screen that describes one star system. It shows the star's name aligned to the right, a
 * text panel of star statistics, clickable icons for the star and for each orbiting planet, and,
 * when the system is inhabited, a four-column table of exports and imports. The constructor lays
 * everything out once, using the viewport size and the sprite bounds. Clicking a planet icon takes
 * the planet stored in that button's Tag and rewrites the shared "PlanetInfo" label with the
 * planet template, which replaces the star text. Update forwards to the import/export table only
 * if that table was created.
 */
using System;
using System.Linq;
using Ralvero.Common;
using Ralvero.Common.UI;
using PewEngine.Universe;
using PewEngine.Universe.Economy;

namespace PewPew.Guis
{
    public class StarSystemInfoGui : GraphicalUI
    {
        /// <summary>
        /// This template has seven placeholders, filled in order by button_OnClicked: name, type,
        /// atmosphere, orbital radius, orbital period, temperature and population.
        /// </summary>
        readonly string planetInfo = 
              "{0}" + Environment.NewLine
            + Environment.NewLine
            + "Type: {1}" + Environment.NewLine
            + "Atmosphere: {2}" + Environment.NewLine
            + "Orbital radius: {3}" + Environment.NewLine
            + "Orbital period: {4}" + Environment.NewLine
            + "Temperature: {5}" + Environment.NewLine
            + "Population: {6}" + Environment.NewLine;

        /// <summary>
        /// This template has five placeholders, filled once in the constructor.
        /// </summary>
        readonly string starInfo =
              "{0}" + Environment.NewLine
            + Environment.NewLine
            + "Type: {1}" + Environment.NewLine
            + "Temperature: {2}" + Environment.NewLine
            + "Economy: {3}" + Environment.NewLine
            + "Population: {4}" + Environment.NewLine;

        /// <summary>
        /// This stays null when the system population is zero, so Update must check it before use.
        /// </summary>
        ListControl importExportList;

        public StarSystemInfoGui(SessionContext context, StarSystem system)
            : base(context)
        {
            Enabled = true;
            Visible = true;
            var starName = system.Star.Name;

            var font = SessionContext.Fonts[Resources.Main.Font_Medium_Name];
            // The label is placed so that its right edge sits 16 pixels from the right of the
            // viewport. For example, a viewport 1280 wide and a name 100 wide give x = 1280 - 100
            // - 16 = 1164.
            float nameWidth = font.MeasureString(starName).X;

            // Each of the four table columns gets a quarter of the width. A width of 1280 gives
            // four columns of 320, spanning the whole screen.
            int columnWidth = context.Game.GraphicsDevice.Viewport.Width / 4;

            Label nameLabel = new Label()
            {
                Font = font,
                BackColor = Microsoft.Xna.Framework.Color.Black,
                ForeColor = Microsoft.Xna.Framework.Color.White,
                Text = starName,
                Visible = true,
                Name = "StarSystemName",
                Position = new Microsoft.Xna.Framework.Vector2(context.DrawContext.GraphicsDevice.Viewport.Width - nameWidth - 16, 16f)
            };

            Label infoLabel = new Label()
            {
                Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
                BackColor = Microsoft.Xna.Framework.Color.Black,
                ForeColor = Microsoft.Xna.Framework.Color.White,
                Text = string.Empty,
                Visible = true,
                Name = "PlanetInfo",
                Position = new Microsoft.Xna.Framework.Vector2(50f, 400f)
            };

            // "#,###" prints zero as an empty string, while "#,##0" prints it as "0". A
            // temperature of 5778 shows as "5,778", with the separator depending on the current
            // culture.
            infoLabel.Text = string.Format(starInfo,
                system.Star.Name,
                system.Star.Type,
                system.Star.Temperature.ToString("#,###"),
                system.EconomyType,
                system.Population.ToString("#,##0"));

            // Uninhabited systems get no table, and importExportList stays null.
            if (system.Population > 0)
            {
                Label majorExport = new Label()
                {
                    Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
                    BackColor = Microsoft.Xna.Framework.Color.Black,
                    ForeColor = Microsoft.Xna.Framework.Color.White,
                    Text = "Major Export" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, system.MajorExports.Select(x => x.Name)),
                    Visible = true,
                    Name = "MajorExport",
                };

                Label minorExport = new Label()
                {
                    Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
                    BackColor = Microsoft.Xna.Framework.Color.Black,
                    ForeColor = Microsoft.Xna.Framework.Color.White,
                    Text = "Minor Export" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, system.MinorExports.Select(x => x.Name)),
                    Visible = true,
                    Name = "MinorExport",
                };

                Label majorImport = new Label()
                {
                    Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
                    BackColor = Microsoft.Xna.Framework.Color.Black,
                    ForeColor = Microsoft.Xna.Framework.Color.White,
                    Text = "Major Import" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, system.MajorImports.Select(x => x.Name)),
                    Visible = true,
                    Name = "MajorImport",
                };

                Label minorImport = new Label()
                {
                    Font = SessionContext.Fonts[Resources.Main.Font_Small_Name],
                    BackColor = Microsoft.Xna.Framework.Color.Black,
                    ForeColor = Microsoft.Xna.Framework.Color.White,
                    Text = "Minor Import" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, system.MinorImports.Select(x => x.Name)),
                    Visible = true,
                    Name = "MinorImport",
                };

                importExportList = new ListControl(new Microsoft.Xna.Framework.Vector2(0, 600), 30, false);
                importExportList.Visible = true;
                importExportList.AddColumn(columnWidth, HoritontalAlignment.Center, VerticalAlignment.Top);
                importExportList.AddColumn(columnWidth, HoritontalAlignment.Center, VerticalAlignment.Top);
                importExportList.AddColumn(columnWidth, HoritontalAlignment.Center, VerticalAlignment.Top);
                importExportList.AddColumn(columnWidth, HoritontalAlignment.Center, VerticalAlignment.Top);
                // All four labels go into a single row, one label per column.
                importExportList.AddRow(new VisibleControl[] { majorExport, minorExport, majorImport, minorImport });
                VisibleControls.Add(importExportList);
            }

            // This value becomes the X coordinate of the star sprite frame: -150 for class M stars
            // and -300 for all others.
            int offset = system.Star.Type == StarClass.M ? -150 : -300;

            // Planet icons start from x = 150, a quarter of the way down the screen.
            var position = new Microsoft.Xna.Framework.Vector2(150, context.DrawContext.GraphicsDevice.Viewport.Height / 4);

            // The content must be loaded before Sprite is read below.
            InitializeGalaxy.LoadContent(system.Star, context);

            var spriteStar = system.Star.Sprite.GetAnimationByName("Default").CurrentSpriteFrame;
            Button buttonStar = new Button(spriteStar);
            // The position is set on the sprite frame itself, after the button has been built from
            // that frame.
            spriteStar.Position = new Microsoft.Xna.Framework.Vector2(offset, context.DrawContext.GraphicsDevice.Viewport.Height / 5);
            VisibleControls.Add(buttonStar);

            foreach (Planet planet in system.Star.Satellites)
            {
                InitializeGalaxy.LoadContent(planet, context);

                var sprite = planet.Sprite.GetAnimationByName("Icon").CurrentSpriteFrame;
                // Position advances by (width - origin X + 5) before and again after each icon.
                // With a width of 64 and an origin X of 32 the step is 37, so the first icon sits
                // at x = 187 and the second at 187 + 37 + 37 = 261.
                position += new Microsoft.Xna.Framework.Vector2(sprite.Bounds.Width - sprite.TextureOrigin.X + 5, 0);

                Button button = new Button(sprite);
                button.Position = position;
                // The click handler reads the planet back from this Tag.
                button.Tag = planet;
                position += new Microsoft.Xna.Framework.Vector2(sprite.Bounds.Width - sprite.TextureOrigin.X + 5, 0);

                button.OnClicked += button_OnClicked;
                VisibleControls.Add(button);
            }


            VisibleControls.Add(nameLabel);
            VisibleControls.Add(infoLabel);
        }

        void button_OnClicked(object sender, EventArgs e)
        {
            // There is one shared info label, so each click overwrites whatever was shown before,
            // whether star or planet text.
            var planetInfoLabel = this.VisibleControls.First(x => x.Name == "PlanetInfo") as Label;
            // This relies on the sender being one of the planet buttons created in the
            // constructor, each with a Planet in its Tag.
            var planet = (sender as Button).Tag as Planet;

            planetInfoLabel.Text = string.Format(planetInfo,
                planet.DisplayName,
                planet.PlanetaryType,
                planet.AtmosphereThickness,
                planet.OrbitalRadius.ToString("#,###"),
                planet.OrbitalPeriod.ToString("0.##E+0"),
                planet.Temperature.ToString("#,###"),
                planet.Population.ToString("#,##0"));
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            // The table is created only for inhabited systems, so it is updated only when it
            // exists.
            if (importExportList != null)
            {
                importExportList.Update(context);
            }
        }
    }
}
