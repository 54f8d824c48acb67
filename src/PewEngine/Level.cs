/*
 * Level holds the player's ship, the current scene and five actor pools, and runs one frame of
 * play. Update moves the scene, then the player, then the pooled ships. It then tests each
 * projectile against the ships in play and each cargo container against the player. Draw sends
 * every visible actor through one camera-transformed sprite batch in a fixed back-to-front order.
 * SetPlayerShip must be called and Scene set before Update, GetShipsInPlay or Draw, because all
 * three read both directly.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ralvero.Common;
using PewEngine.Projectiles;
using PewEngine.Scenery;
using PewEngine.Ships;
using PewEngine.Universe.Economy;

namespace PewEngine
{
    /// <summary>
    /// The game being played: the player's ship, the scene, and the pools of everything else
    /// in flight.
    /// </summary>
    public class Level
    {
        public Level()
        {
            // All five pools are created with the level, so the pool properties are never null;
            // only PlayerShip and Scene start unset.
            EffectsPool = new ActorPool();
            ProjectilePool = new ActorPool();
            ShipPool = new ActorPool();
            CargoContainerPool = new ActorPool();
            JumpPointPool = new ActorPool();
        }

        public Ship PlayerShip { get; private set; }
        public ISpaceScene Scene { get; set; }
        public ActorPool EffectsPool { get; private set; }
        public ActorPool ProjectilePool { get; private set; }
        public ActorPool ShipPool { get; private set; }
        public ActorPool CargoContainerPool { get; private set; }
        public ActorPool JumpPointPool { get; private set; }

        public void SetPlayerShip(Ship ship)
        {
            PlayerShip = ship;
        }

        /// <summary>
        /// The enabled ships, the player's first.
        /// </summary>
        public List<Ship> GetShipsInPlay()
        {
            List<Ship> ships = ShipPool.GetEnabledActors<Ship>();
            // The player goes first, so the projectile hit test and the scanner meet the player
            // before any pooled ship; a disabled player is left out.
            if (PlayerShip.Enabled) ships.Insert(0, PlayerShip);
            return ships;
        }

        public void Update(UpdateContext context)
        {
            Scene.Update(context);
            // The player updates before the pooled ships, so AI controllers see the player's new
            // position in the same frame.
            PlayerShip.Update(context);
            ShipPool.GetEnabledActors<Ship>().ForEach(ship => ship.Update(context));
            // Taken once, after all ships have moved, and reused for every projectile this frame.
            List<Ship> ships = GetShipsInPlay();
            foreach (Projectile projectile in ProjectilePool.GetEnabledActors<Projectile>())
            {
                projectile.Update(context);
                Vector2 point;
                // Find returns only the first match, so a projectile hits at most one ship a
                // frame, the player before pooled ships. A projectile never hits its Owner, and
                // the test uses axis-aligned boxes. The ship.Enabled check drops ships destroyed
                // earlier in this frame, because the list was taken before any hits.
                Ship hit = ships.Find(ship => ship.Enabled && ship != projectile.Owner && projectile.CollidesWith(ship, CollisionAccuracy.AABB, out point));
                // projectile.Enabled is checked after its Update, so a projectile that switched
                // itself off during Update does no damage.
                if (projectile.Enabled && hit != null)
                {
                    // The projectile is spent by disabling and hiding it; TakeDamage then drains
                    // shields before the hull.
                    projectile.Enabled = false;
                    projectile.Visible = false;
                    hit.TakeDamage(projectile.Damage);
                }
            }
            EffectsPool.GetEnabledActors<Actor>().ForEach(effect => effect.Update(context));
            JumpPointPool.GetEnabledActors<Actor>().ForEach(jumpPoint => jumpPoint.Update(context));
            foreach (CargoContainer container in CargoContainerPool.GetEnabledActors<CargoContainer>())
            {
                container.Update(context);
                Vector2 point;
                // A container is picked up only while the player is in play and has a free cargo
                // slot; a full hold leaves it floating. Each container fills one slot, because
                // LoadCargo adds a single Goods.
                if (PlayerShip.Enabled && PlayerShip.CargoCapacityAvailable > 0 && container.CollidesWith(PlayerShip, CollisionAccuracy.AABB, out point))
                {
                    PlayerShip.LoadCargo(container.Goods);
                    container.Enabled = false;
                    container.Visible = false;
                }
            }
        }

        public void Draw(DrawContext context)
        {
            Scene.Draw(context);
            // One batch with the camera's view matrix draws all actors. Deferred mode draws in
            // call order, so the list order below sets the layering: jump points at the back, then
            // containers, pooled ships, the player, projectiles, and effects on top.
            context.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, context.Camera.GetViewMatrix(Vector2.One));
            List<Actor> actors = JumpPointPool.GetEnabledActors<Actor>();
            actors.AddRange(CargoContainerPool.GetEnabledActors<Actor>());
            actors.AddRange(ShipPool.GetEnabledActors<Actor>());
            // The player is added even while disabled; the Visible filter below is what hides a
            // destroyed player, since TakeDamage hides it.
            actors.Add(PlayerShip);
            actors.AddRange(ProjectilePool.GetEnabledActors<Actor>());
            actors.AddRange(EffectsPool.GetEnabledActors<Actor>());
            actors.FindAll(actor => actor.Visible).ForEach(actor => actor.Draw(context));
            context.SpriteBatch.End();
        }
    }
}
