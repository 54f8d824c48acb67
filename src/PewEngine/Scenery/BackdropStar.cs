/*
 * A background star that plays Blink01 periodically: each one waits a random start delay, then
 * blinks at its own random interval, and it is enabled and visible only while OnScreen holds.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;

namespace PewEngine.Scenery
{
    public class BackdropStar : Actor<AnimationSet>
    {
        int blinkFrequency;
        int sinceLastBlink;
        int blinkOffset;
        BackdropStarSize size;

        public BackdropStar(SessionContext context, BackdropStarSize size)
        {
            // Next excludes its upper bound, so the interval is 100 to 999 updates and the start
            // delay 0 to 999.
            this.blinkFrequency = SessionContext.RandomObject.Next(100, 1000);
            this.blinkOffset = SessionContext.RandomObject.Next(0, 1000);

            this.size = size;

            this.Enabled = true;
            this.Visible = true;
            this.Sprites = new Asset<AnimationSet>();
            this.Sprites.Name = "Star_" + this.size;
            this.Sprites.AssetContainer = context.Content.Load<AnimationSet>(@"AnimationSets\Star_" + this.size).Clone() as AnimationSet;

        }

        public override void Update(UpdateContext context)
        {
            if (Enabled)
            {
                // The delay counts down first, then sticks at 0 while sinceLastBlink counts down;
                // that starts at 0, so the first blink comes one update after the delay ends, and
                // later ones come every blinkFrequency + 1 updates.
                blinkOffset--;
                if (blinkOffset < 0)
                {
                    blinkOffset = 0;
                    sinceLastBlink--;
                }

                if (sinceLastBlink < 0)
                {
                    Sprites.AssetContainer.QueueAnimation("Blink01", true);
                    sinceLastBlink = blinkFrequency;
                }
            }

            if (!OnScreen)
            {
                Enabled = false;
                Visible = false;
            }
            else
            {
                Enabled = true;
                Visible = true;
            }
            base.Update(context);
        }
    }
}
