/*
 * The types below describe the star map and its procedurally generated contents. A Sector builds
 * its star systems on demand from its coordinates: the galaxy map gives how many, and one Random
 * seeded from the coordinates drives every StarSystem, Star and Planet constructor in turn. The
 * same sector therefore always yields the same systems, as long as the order of random calls stays
 * the same. StarSystem derives position, economy, population, tech level, faction and trade goods;
 * Star and Planet derive names, classes, orbits and populations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Ships;
using PewEngine.Universe.Economy;

namespace PewEngine.Universe
{
    public enum StarClass
    {
        F,
        G,
        K,
        M,
        Black_Hole
    }

    public enum PlanetaryBody
    {
        Carboniferous,
        Barren,
        Gas
    }

    public enum PlanetarySize
    {
        Asteroid,
        Small,
        Medium,
        Large
    }

    public enum Faction
    {
        UnitedFederatedForces,
        ConfederateStates,
        FreeRepublic
    }

    public enum EconomyType
    {
        Agricultural,
        Industrial,
        Mining,
        HighTech
    }

    /// <summary>
    /// The temperature range of a star class; Type names its sprites.
    /// </summary>
    public class StarClassification
    {
        public int TempMin { get; private set; }
        public int TempMax { get; private set; }
        public string Type { get; private set; }

        public static StarClassification GetStarTypeClassification(StarClass starClass)
        {
            switch (starClass)
            {
                case StarClass.F: return new StarClassification { TempMin = 6000, TempMax = 7500, Type = "F" };
                case StarClass.G: return new StarClassification { TempMin = 5200, TempMax = 6000, Type = "G" };
                case StarClass.K: return new StarClassification { TempMin = 3700, TempMax = 5200, Type = "K" };
                case StarClass.M: return new StarClassification { TempMin = 2400, TempMax = 3700, Type = "M" };
                // Black holes, and any value not listed, get a zero temperature range and the
                // BlackHole sprite name.
                default: return new StarClassification { TempMin = 0, TempMax = 0, Type = "BlackHole" };
            }
        }
    }

    /// <summary>
    /// A square of the galaxy, SectorWidthPixels wide on the star map. Sectors with the same
    /// coordinates are equal.
    /// </summary>
    public class Sector
    {
        public Sector(Point coordinates)
        {
            Coordinates = coordinates;
        }

        public Point Coordinates { get; private set; }

        public override bool Equals(object obj)
        {
            Sector other = obj as Sector;
            // Equality uses only the coordinates, with a matching hash, so separate Sector objects
            // for the same square compare equal, as InitializeJump relies on.
            return other != null && other.Coordinates == Coordinates;
        }

        public override int GetHashCode()
        {
            return Coordinates.GetHashCode();
        }

        /// <summary>
        /// The sector's star systems, as many as the galaxy map gives it, made from its
        /// coordinates, so the same sector always holds the same systems.
        /// </summary>
        public IEnumerable<StarSystem> GetAllSystems()
        {
            int x = Coordinates.X - Galaxy.MapOrigin.X;
            int y = Coordinates.Y - Galaxy.MapOrigin.Y;
            // The galaxy map is read as a square grid of system counts, row by row. With 64
            // entries the side is 8, and sector (3, 2) relative to MapOrigin reads entry 2 × 8 + 3
            // = 19; sectors outside the grid have no systems.
            int side = (int)Math.Sqrt(Galaxy.GalaxyMap.Length);
            int count = x < 0 || y < 0 || x >= side || y >= side ? 0 : Galaxy.GalaxyMap[y * side + x];
            // Each StarSystem draws from this one generator in turn, so adding, removing or
            // reordering any random call in the constructors below changes every later system of
            // the sector.
            Random random = new Random(Coordinates.X * 7919 + Coordinates.Y * 104729);
            List<StarSystem> systems = new List<StarSystem>();
            for (int i = 0; i < count; i++)
            {
                systems.Add(new StarSystem(this, i, random));
            }
            // Systems are rebuilt on every call, and StarSystem has no value equality, so compare
            // systems by Index, as InitializeJump does.
            return systems;
        }
    }

    public class StarSystem
    {
        private const int Margin = 10;

        public StarSystem(Sector sector, int index, Random random)
        {
            ParentSector = sector;
            Index = index;
            int width = Galaxy.SectorWidthPixels;
            // The upper bound is excluded, so a system sits at least 10 pixels inside its sector's
            // left and top edges and 11 inside its right and bottom edges.
            Position = new Vector2(sector.Coordinates.X * width + random.Next(Margin, width - Margin),
                sector.Coordinates.Y * width + random.Next(Margin, width - Margin));
            Star = new Star(random);
            EconomyType = (EconomyType)random.Next(0, 4);
            // Population must be set after Star, whose planets hold it. An uninhabited system gets
            // tech level 0, others 1 to 5.
            Population = Star.Satellites.Sum(planet => planet.Population);
            TechLevel = Population > 0 ? random.Next(1, 6) : 0;
            Point[] homes = Galaxy.HomeSectors;
            // Faction is the index of the nearest home sector, so the order of HomeSectors must
            // match the Faction enum; a tie goes to the earlier home, since OrderBy is stable.
            Faction = (Faction)Array.IndexOf(homes, homes.OrderBy(home => Vector2.Distance(home.ToVector2(), sector.Coordinates.ToVector2())).First());
            List<Goods> goods = TradeGoods.GetAllGoods().ToList();
            // Goods are dealt out by index modulo 4: a system exports goods matching its economy
            // type and imports the type two further on. An Industrial system (1) exports goods 1,
            // 5, 9 and so on and imports goods 3, 7, 11 and so on; the first three of each list
            // are major and the next three minor.
            List<Goods> exports = goods.Where((item, i) => i % 4 == (int)EconomyType).ToList();
            List<Goods> imports = goods.Where((item, i) => i % 4 == ((int)EconomyType + 2) % 4).ToList();
            MajorExports = exports.Take(3).ToList();
            MinorExports = exports.Skip(3).Take(3).ToList();
            MajorImports = imports.Take(3).ToList();
            MinorImports = imports.Skip(3).Take(3).ToList();
        }

        public int Index { get; private set; }
        public Vector2 Position { get; private set; }
        public Star Star { get; private set; }
        public Sector ParentSector { get; private set; }
        public Faction Faction { get; private set; }
        public long Population { get; private set; }
        public EconomyType EconomyType { get; private set; }
        public int TechLevel { get; private set; }
        public IEnumerable<Goods> MajorExports { get; private set; }
        public IEnumerable<Goods> MinorExports { get; private set; }
        public IEnumerable<Goods> MajorImports { get; private set; }
        public IEnumerable<Goods> MinorImports { get; private set; }

        public Color DrawColor
        {
            get
            {
                switch (Star.Type)
                {
                    case StarClass.F: return Color.LightYellow;
                    case StarClass.G: return Color.Yellow;
                    case StarClass.K: return Color.Orange;
                    case StarClass.M: return Color.Red;
                    default: return Color.MediumPurple;
                }
            }
        }
    }

    /// <summary>
    /// A system's star, at the centre of its scene, with its planets.
    /// </summary>
    public class Star : Actor<AnimationSet>
    {
        private const int MaxPlanets = 6;

        public Star(Random random)
        {
            string[] parts = Galaxy.NameParts;
            // The name joins two or three parts from Galaxy.NameParts, then its first letter is
            // capitalised.
            string name = string.Concat(Enumerable.Range(0, random.Next(2, 4)).Select(i => parts[random.Next(parts.Length)]));
            Name = char.ToUpper(name[0]) + name.Substring(1);
            // Next(0, 5) covers all five classes, Black_Hole included.
            Type = (StarClass)random.Next(0, 5);
            StarClassification classification = StarClassification.GetStarTypeClassification(Type);
            // The temperature is drawn inclusively from the class range, so a black hole is always
            // 0.
            Temperature = random.Next(classification.TempMin, classification.TempMax + 1);
            Satellites = new List<Planet>();
            // Black holes have no planets; other stars have 1 to 6.
            int planets = Type == StarClass.Black_Hole ? 0 : random.Next(1, MaxPlanets + 1);
            for (int i = 0; i < planets; i++)
            {
                Satellites.Add(new Planet(this, i, random));
            }
            Enabled = true;
            Visible = true;
        }

        public StarClass Type { get; private set; }
        public int Temperature { get; private set; }
        public List<Planet> Satellites { get; private set; }
    }

    /// <summary>
    /// A planet on its orbit around the star; OrbitalRadius is in the scene's pixels.
    /// </summary>
    public class Planet : Actor<AnimationSet>, ICollisionActor
    {
        private const int OrbitSpacing = 1500;

        public Planet(Star star, int index, Random random)
        {
            // Planets are lettered from b by index, so the first is "Name b" and the third "Name
            // d".
            DisplayName = star.Name + " " + (char)('b' + index);
            PlanetaryType = (PlanetaryBody)random.Next(0, 3);
            Size = (PlanetarySize)random.Next(0, 4);
            // Orbits are spaced 1500 apart with up to 749 added, so planet index 2 lies 4500 to
            // 5249 pixels from the star.
            OrbitalRadius = OrbitSpacing * (index + 1) + random.Next(0, OrbitSpacing / 2);
            OrbitalPeriod = Math.Pow(OrbitalRadius, 1.5) * 10;
            // A 6000 degree star at radius 4500 gives 6000 × 3 / √4500 ≈ 268.
            Temperature = (int)(star.Temperature * 3 / Math.Sqrt(OrbitalRadius));
            AtmosphereThickness = Size == PlanetarySize.Asteroid ? 0f : (float)Math.Round(random.NextDouble() * 2, 2);
            bool habitable = PlanetaryType == PlanetaryBody.Carboniferous && Size != PlanetarySize.Asteroid;
            // Only carboniferous planets larger than an asteroid are inhabited, with 1,000,000 to
            // 99,999,000 people in steps of 1000.
            Population = habitable ? random.Next(1000, 100000) * 1000L : 0;
            double angle = random.NextDouble() * MathHelper.TwoPi;
            // The planet is placed at a random angle on its orbit, relative to the star at the
            // scene's origin.
            Position = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * OrbitalRadius;
            Enabled = true;
            Visible = true;
        }

        public string DisplayName { get; private set; }
        public PlanetaryBody PlanetaryType { get; private set; }
        public PlanetarySize Size { get; private set; }
        public float AtmosphereThickness { get; private set; }
        public float OrbitalRadius { get; private set; }
        public double OrbitalPeriod { get; private set; }
        public int Temperature { get; private set; }
        public long Population { get; private set; }
    }

    /// <summary>
    /// The opening a ship jumps through, taken from the level's pool.
    /// </summary>
    public class JumpPoint : ReusableAnimatedActor
    {
    }
}
