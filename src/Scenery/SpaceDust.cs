/*
 * A pooled dust sprite for StarSystemScene. It starts disabled and invisible, the scene enables
 * and places it when its cell enters the block around the camera, and Reset returns it to that
 * starting state.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PewPew.Scenery
{
    public class SpaceDust : Actor<AnimationSet>, IPoolableActor, ICollisionActor, IParallaxable
    {

        private SpaceDust()
        {
            this.Enabled = false;
            this.Visible = false;
        }

        public SpaceDust(AnimationSet animationSet)
            : this()
        {
            this.Sprites = new Asset<AnimationSet>();
            this.Sprites.AssetContainer = animationSet;

        }

        public override void Update(UpdateContext context)
        {


            base.Update(context);
        }

        /// <summary>
        /// Also clears Position, Angle and ParallaxLayer, so a reset actor no longer matches the
        /// layer filters in the scene's Draw.
        /// </summary>
        public void Reset()
        {
            this.Enabled = false;
            this.Visible = false;
            this.Position = Vector2.Zero;
            this.Angle = 0f;
            this.ParallaxLayer = null;
        }

        /// <summary>
        /// Builds the copy through the private constructor and copies state field by field; Sprites
        /// and Sound are cloned only when set, otherwise they stay at their defaults.
        /// </summary>
        public override object Clone()
        {
            SpaceDust clone = new SpaceDust();

            clone.Name = this.Name;
            clone.Angle = this.Angle;
            clone.Enabled = this.Enabled;
            clone.ParallaxLayer = this.ParallaxLayer;
            clone.Position = this.Position;

            if (this.Sprites != null)
                clone.Sprites = this.Sprites.Clone() as Asset<AnimationSet>;

            if (this.Sound != null)
                clone.Sound = this.Sound.Clone() as Asset<Ralvero.Common.Asset.Sound>;

            clone.Visible = this.Visible;

            return clone;
        }

    }
}
