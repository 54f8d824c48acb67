/*
 * Builds the scene for one star system. The constructor fills ParallaxLayers with three layers of
 * random backdrop stars, a planet layer and a star layer, and ReloadInitialize rebuilds them for
 * another system. Separately, Update keeps a 3x3 block of viewport-sized cells around the camera
 * stocked with pooled SpaceDust, with displayAreas recording which cells are stocked. Draw then
 * renders the enabled dust in its own SpriteBatch passes.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Ships;
using PewEngine.Universe;
using System;
using System.Collections.Generic;
using System.Linq;

using PewPew.Scenery;

namespace PewEngine.Scenery
{
    public class StarSystemScene : Scene, ISpaceScene
    {
        /// <summary>
        /// These hold parallax factors 1 and 1.1 for the dust; each dust actor points at one of
        /// them, and Draw builds a view matrix from each.
        /// </summary>
        ParallaxLayer dust1;
        ParallaxLayer dust2;

        /// <summary>
        /// Keeps track of the areas where the background dust has already been generated
        /// </summary>
        private List<Rectangle> displayAreas;

        /// <summary>
        /// This pool of SpaceDust actors is shared by Update, which enables and resets them, and
        /// Draw, which renders the enabled ones.
        /// </summary>
        private ActorPool spaceDustPool;

        public ParallaxLayer PlanetLayer { get; set; }
        public ParallaxLayer StarLayer { get; set; }

        public List<Planet> Planets { get; private set; }
        public Star Star { get; private set; }

        public StarSystemScene(SessionContext context, SystemLocation location)
            : base(context)
        {
            this.Enabled = true;
            this.Visible = true;
            // Assigned first because the layer constructors and the Load methods read
            // sessionContext.Camera and pass sessionContext on.
            this.sessionContext = context;

            this.dust1 = new ParallaxLayer(this.sessionContext.Camera, Vector2.One);
            this.dust2 = new ParallaxLayer(this.sessionContext.Camera, new Vector2(1.1f));

            this.displayAreas = new List<Rectangle>();

            this.spaceDustPool = new ActorPool();

            SpaceDust dust = new SpaceDust(context.Content.Load<AnimationSet>(@"AnimationSets\Space_Dust").Clone() as AnimationSet);

            // The prototype is added with a count of 1200; a camera move that exposes the whole
            // 3x3 block asks for at most 9 × 25 = 225.
            this.spaceDustPool.AddActorToPool(dust, 1200);

            // ParallaxLayers ends up ordered as the three backdrop-star layers, then PlanetLayer,
            // then StarLayer; ReloadInitialize repeats this order.
            this.LoadBackgroundStars();
            this.LoadPlanets(location);
            this.LoadStar(location);
        }

        private void LoadStar(SystemLocation location)
        {
            this.StarLayer = new ParallaxLayer(this.sessionContext.Camera, Vector2.One);
            this.StarLayer.Enabled = true;
            this.StarLayer.Visible = true;
            this.Star = location.System.Star;
            PewPew.InitializeGalaxy.LoadContent(this.Star, this.sessionContext);
            this.StarLayer.Add(this.Star);

            ParallaxLayers.Add(this.StarLayer);
        }

        private void LoadBackgroundStars()
        {

            ParallaxLayer layer1 = new ParallaxLayer(this.sessionContext.Camera, new Vector2(0.01f));
            ParallaxLayer layer2 = new ParallaxLayer(this.sessionContext.Camera, new Vector2(0.02f));
            ParallaxLayer layer3 = new ParallaxLayer(this.sessionContext.Camera, new Vector2(0.03f));

            // The 1000 stars are split by index: 0–599 are small on parallax 0.01, 600–899 medium
            // on 0.02, and 900–999 large on 0.03, giving 600, 300 and 100 stars.
            for (int i = 0; i < 1000; i++)
            {
                if (i < 600)
                {
                    BackdropStar star = new BackdropStar(this.sessionContext, BackdropStarSize.Small);
                    star.Position = new Vector2(SessionContext.RandomObject.Next(0, 10000), SessionContext.RandomObject.Next(0, 10000));

                    layer1.Add(star);
                }
                else if (i < 900)
                {
                    BackdropStar star = new BackdropStar(this.sessionContext, BackdropStarSize.Medium);
                    star.Position = new Vector2(SessionContext.RandomObject.Next(0, 10000), SessionContext.RandomObject.Next(0, 10000));

                    layer2.Add(star);
                }
                else
                {
                    BackdropStar star = new BackdropStar(this.sessionContext, BackdropStarSize.Large);
                    star.Position = new Vector2(SessionContext.RandomObject.Next(0, 10000), SessionContext.RandomObject.Next(0, 10000));

                    layer3.Add(star);
                }

            }

            layer1.Enabled = true;
            layer1.Visible = true;
            layer2.Enabled = true;
            layer2.Visible = true;
            layer3.Enabled = true;
            layer3.Visible = true;

            ParallaxLayers.Add(layer1);
            ParallaxLayers.Add(layer2);
            ParallaxLayers.Add(layer3);
        }

        private void LoadPlanets(SystemLocation location)
        {
            this.PlanetLayer = new ParallaxLayer(this.sessionContext.Camera, Vector2.One);
            this.PlanetLayer.Enabled = true;
            this.PlanetLayer.Visible = true;
            this.Planets = new List<Planet>();

            // Every satellite of the system's star is loaded, then added both to PlanetLayer and
            // to the Planets list, so the two hold the same planets.
            foreach (Planet p in location.System.Star.Satellites)
            {
                PewPew.InitializeGalaxy.LoadContent(p, this.sessionContext);
                this.PlanetLayer.Add(p);
                this.Planets.Add(p);
            }

            ParallaxLayers.Add(this.PlanetLayer);
        }

        /// <summary>
        /// Rebuilds every parallax layer for a new system with freshly randomized backdrop stars;
        /// LoadPlanets and LoadStar replace PlanetLayer, Planets, StarLayer and Star. The dust pool
        /// and displayAreas are left as they are, so dust already placed stays until its cell
        /// leaves the block.
        /// </summary>
        public void ReloadInitialize(SystemLocation system)
        {
            this.PlanetLayer.Clear();
            this.Star = null;

            this.ParallaxLayers.Clear();

            this.LoadBackgroundStars();
            this.LoadPlanets(system);
            this.LoadStar(system);
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            int width = context.GraphicsDevice.Viewport.Width;
            int height = context.GraphicsDevice.Viewport.Height;
            // With a 1024×768 viewport and the camera at (2500, 900), x = 2 and y = 1, so the
            // middle cell starts at (2048, 768). Integer division truncates toward zero, so camera
            // X from −1023 to 1023 all give x = 0.
            int x = (int)context.Camera.Position.X / width;
            int y = (int)context.Camera.Position.Y / height;

            List<Rectangle> aroundCamera = new List<Rectangle>();
            // The nine rectangles tile the middle cell and its eight neighbours; Rectangle
            // compares by value, so the Except calls below match cells by position and size.
            aroundCamera.Add(new Rectangle(x * width, y * height, width, height)); //Middle
            aroundCamera.Add(new Rectangle((x + 1) * width, y * height, width, height)); //Right
            aroundCamera.Add(new Rectangle((x + 1) * width, (y - 1) * height, width, height)); //Right above
            aroundCamera.Add(new Rectangle((x + 1) * width, (y + 1) * height, width, height)); //Right below
            aroundCamera.Add(new Rectangle((x - 1) * width, y * height, width, height)); //Left
            aroundCamera.Add(new Rectangle((x - 1) * width, (y - 1) * height, width, height)); //Left above
            aroundCamera.Add(new Rectangle((x - 1) * width, (y + 1) * height, width, height)); //Left below
            aroundCamera.Add(new Rectangle(x * width, (y - 1) * height, width, height)); //Above
            aroundCamera.Add(new Rectangle(x * width, (y + 1) * height, width, height)); //Below       
            
            //Find the areas where we need to generate more space dust
            List<Rectangle> newAreas = aroundCamera.Except(this.displayAreas).ToList();

            //Find the areas that are no longer needed
            List<Rectangle> redundantAreas = this.displayAreas.Except(aroundCamera).ToList();

            //Everything else is already have space dust in it
            if (newAreas.Count > 0 || redundantAreas.Count > 0)
            {
                //Everything that isn't already handled needs to be added
                this.displayAreas.AddRange(newAreas);

                //Should be cleaned up
                foreach (SpaceDust dust in this.spaceDustPool.GetEnabledActors<SpaceDust>())
                {
                    // Dust whose truncated position lies in a cell that has left the block is
                    // reset to its disabled state.
                    foreach (Rectangle r in redundantAreas)
                    {
                        if (r.Contains(new Point((int)dust.Position.X, (int)dust.Position.Y)))
                        {
                            dust.Reset();
                        }
                    }
                }

                // Only after the dust check are those cells dropped, so displayAreas again matches
                // the current block.
                foreach (Rectangle r in redundantAreas)
                {
                    this.displayAreas.Remove(r);
                }


                //Generate the needed space dust
                Random rnd = new Random();
                foreach (Rectangle r in newAreas)
                {
                    // Each new cell asks for 25 dust actors; when the pool returns null, that cell
                    // simply gets fewer.
                    for (int i = 0; i < 25; i++)
                    {
                        SpaceDust dust = this.spaceDustPool.GetFirstAvailableActor<SpaceDust>();

                        if (dust != null)
                        {
                            dust.Enabled = true;
                            dust.Visible = true;
                            // The exclusive upper bound of Next gives X in [r.X, r.Right) and Y in
                            // [r.Y, r.Bottom), the same half-open range Rectangle.Contains tests.
                            // Each dust therefore lies in exactly the cell that later resets it.
                            dust.Position = new Vector2(rnd.Next(r.X, r.Right), rnd.Next(r.Y, r.Bottom));
                            dust.ParallaxLayer = this.dust1;
                        }

                    }
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);

            if (this.spaceDustPool != null)
            {
                // Each dust layer needs its own Begin/End pair because the view matrix, built from
                // that layer's parallax factor, is fixed for a batch.
                context.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, context.Camera.GetViewMatrix(this.dust1.Parallax));
                this.spaceDustPool.GetEnabledActors<SpaceDust>().FindAll(dust => dust.ParallaxLayer == dust1).ForEach(dust => dust.Draw(context));
                context.SpriteBatch.End();

                context.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, context.Camera.GetViewMatrix(this.dust2.Parallax));
                this.spaceDustPool.GetEnabledActors<SpaceDust>().FindAll(dust => dust.ParallaxLayer == dust2).ForEach(dust => dust.Draw(context));
                context.SpriteBatch.End();
            }
        }
    }
}
