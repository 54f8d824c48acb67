/*
 * Hands the engine's static Galaxy its setup data and gives planets and stars their sprite sets
 * through extension methods. Initialize copies the map, name syllables, sector width and home
 * sectors into Galaxy, then raises its IsInitialized flag. Each LoadContent builds a content path
 * from the body's type and size or temperature, loads that AnimationSet through the session's
 * content manager, and queues its starting animation on the result of Clone rather than on the
 * instance Load returns.
 */
using PewEngine;
using System;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using PewEngine.Universe;

namespace PewPew
{
    public static class InitializeGalaxy
    {
        private static Point UnitedFederatedForcesHomeSector = new Point(1951, 2081);
        private static Point ConfederateStatesHomeSector = new Point(1956, 2083);
        private static Point FreeRepublicHomeSector = new Point(1953, 2086);
        /// <summary>
        /// Static field initializers run in the order they appear, so this array must stay below
        /// the three Points it reads; placed above them it would capture default (0, 0) values.
        /// </summary>
        private static Point[] HomeSectors = { UnitedFederatedForcesHomeSector, ConfederateStatesHomeSector, FreeRepublicHomeSector };
        private static int SectorWidthPixels = 200;

        /// <summary>
        /// Syllables handed to Galaxy.NameParts unchanged.
        /// </summary>
        private static string[] NameParts = { "al", "be", "cor", "da", "el", "fa", "gor", "ha", "is", "ka", "lan", "mir", "nor", "or", "pa", "ris", "sol", "ta", "ur", "vel", "xen", "zan" };

        #region Galaxy Maps

        private static int[] smallGalaxy;

        /// <summary>
        /// Eight rows of eight, 64 values in all, assigned to Galaxy.GalaxyMap as-is.
        /// </summary>
        private static int[] galaxy =
        {
            2, 3, 1, 4, 2, 0, 3, 2,
            3, 4, 5, 3, 2, 4, 1, 3,
            1, 2, 3, 5, 4, 2, 3, 1,
            4, 3, 2, 4, 3, 5, 2, 2,
            2, 5, 3, 2, 1, 3, 4, 3,
            3, 1, 4, 3, 5, 2, 3, 4,
            0, 3, 2, 4, 3, 4, 2, 1,
            2, 4, 3, 1, 2, 3, 5, 3
        };
        #endregion

        public static void Initialize()
        {
            Galaxy.GalaxyMap = galaxy;
            Galaxy.NameParts = NameParts;
            Galaxy.SectorWidthPixels = SectorWidthPixels;
            Galaxy.HomeSectors = HomeSectors;
            // Set last, so the flag goes up only after every field above has been assigned.
            Galaxy.IsInitialized = true;
        }

        public static void LoadContent(this Planet planet, SessionContext context)
        {
            // Asteroids share one asset whatever their type or size; every other size builds its
            // path from type and size.
            if (planet.Size != PlanetarySize.Asteroid)
            {
                // Carboniferous bodies reuse the Terran sprites; any other type uses its enum
                // name, so a Carboniferous planet loads "AnimationSets\Planets\Terran" followed by
                // its size name.
                string type = planet.PlanetaryType == PlanetaryBody.Carboniferous
                                  ? "Terran"
                                  : planet.PlanetaryType.ToString();
                
                planet.Sprites = new Asset<AnimationSet>();
                planet.Sprites.AssetContainer = 
                    context.Content.Load<AnimationSet>("AnimationSets\\Planets\\" +
                     type + planet.Size).Clone() as AnimationSet;
                planet.Sprites.AssetContainer.QueueAnimation("Sprite");
            }
            else
            {
                planet.Sprites = new Asset<AnimationSet>();
                planet.Sprites.AssetContainer = context.Content.Load<AnimationSet>(
                    "AnimationSets\\Planets\\Asteroid").Clone() as AnimationSet;
                planet.Sprites.AssetContainer.QueueAnimation("Sprite");
            }
            
        }

        public static void LoadContent(this Star star, SessionContext context)
        {
            StarClassification classification;

            // Black holes skip the temperature rounding below and always use their
            // classification's minimum temperature in the path.
            if (star.Type == PewEngine.Universe.StarClass.Black_Hole)
            {
                classification = StarClassification.GetStarTypeClassification(star.Type);
                star.Sprites = new Asset<AnimationSet>();
                star.Sprites.AssetContainer = context.Content.Load<AnimationSet>("AnimationSets\\Stars\\" +
                                                                                  classification.TempMin + "K-" + classification.Type).Clone() as AnimationSet;
                star.Sprites.AssetContainer.QueueAnimation("Default");
                return;
            }

            classification = StarClassification.GetStarTypeClassification(star.Type);
            int max = classification.TempMax;
            int min = classification.TempMin;
            // Rounds the star to one of its two bounds: with min 3500 and max 5000, halfRange is
            // 750 and the threshold 4250, so 4300 loads the "5000K-" set and exactly 4250 loads
            // "3500K-".
            int halfRange = (max - min) / 2;
            int spriteTemperature = star.Temperature > (min + halfRange) ? max : min;

            star.Sprites = new Asset<AnimationSet>();
            star.Sprites.AssetContainer = context.Content.Load<AnimationSet>("AnimationSets\\Stars\\" +
                                                                              spriteTemperature + "K-" + classification.Type).Clone() as AnimationSet;
            star.Sprites.AssetContainer.QueueAnimation("Default");
        }
    }
}
