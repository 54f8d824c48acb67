using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Ships;
using PewEngine.Store;

namespace PewEngine.Projectiles
{
    /// <summary>
    /// A pooled shot. It flies Speed pixels an update in its direction plus its ship's velocity,
    /// and goes back to the pool after Range pixels or Lifetime milliseconds. A homing one turns
    /// up to TurnRate an update toward its target.
    /// </summary>
    public class Projectile : Actor<Sprite>, IPoolableActor, ICollisionActor
    {
        private const int SmokeInterval = 3;

        private float travelled;
        private double age;
        private int smokeCountdown;

        public float Speed { get; set; }
        public float Range { get; set; }
        public int Lifetime { get; set; }
        public int Damage { get; set; }
        public float TurnRate { get; set; }
        public bool LeavesSmoke { get; set; }

        [XmlIgnore]
        public Vector2 Velocity { get; set; }

        [XmlIgnore]
        public Ship Owner { get; set; }

        [XmlIgnore]
        public Ship Target { get; set; }

        public void Launch(Ship owner, Vector2 position)
        {
            Owner = owner;
            Target = null;
            Position = position;
            Angle = owner.Angle;
            Velocity = Direction * Speed + owner.Velocity;
            travelled = 0;
            age = 0;
            Enabled = true;
            Visible = true;
        }

        private Vector2 Direction
        {
            get { return new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle)); }
        }

        /// <summary>
        /// The ship a homing projectile locks on to; null for one that flies straight.
        /// </summary>
        protected virtual Ship FindTarget()
        {
            return null;
        }

        /// <summary>
        /// Whether the target's countermeasures break the lock.
        /// </summary>
        protected virtual bool LosesLock(Ship target)
        {
            return false;
        }

        /// <summary>
        /// The other ships in play in front of the projectile.
        /// </summary>
        protected IEnumerable<Ship> ShipsAhead()
        {
            return Galaxy.Level.GetShipsInPlay().Where(ship => ship != Owner && Vector2.Dot(ship.Position - Position, Direction) > 0);
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            if (Target != null && (!Target.Enabled || LosesLock(Target)))
            {
                Target = null;
            }
            if (Target == null)
            {
                Target = FindTarget();
            }
            if (Target != null)
            {
                Vector2 toTarget = Target.Position - Position;
                float turn = MathHelper.WrapAngle((float)Math.Atan2(toTarget.Y, toTarget.X) - Angle);
                Angle += MathHelper.Clamp(turn, -TurnRate, TurnRate);
                Velocity = Direction * Velocity.Length();
            }
            Position += Velocity;
            travelled += Velocity.Length();
            age += context.GameTime.ElapsedGameTime.TotalMilliseconds;
            if (LeavesSmoke && --smokeCountdown <= 0)
            {
                smokeCountdown = SmokeInterval;
                ReusableAnimatedActor smoke = Galaxy.Level.EffectsPool.GetFirstAvailableActor<ReusableAnimatedActor>("Smoke");
                if (smoke != null) smoke.Activate(Position);
            }
            if (travelled > Range || age > Lifetime)
            {
                Enabled = false;
                Visible = false;
            }
        }
    }

    /// <summary>
    /// A round sold at starports, SoldInGroupsOf at a time, for ammo weapons.
    /// </summary>
    public class AmmoProjectile : Projectile, IStoreItem
    {
        public int Price { get; set; }
        public int TechLevel { get; set; }
        public int SoldInGroupsOf { get; set; }
        public string Description { get; set; }

        IDeepCloneable IStoreItem.Sprite
        {
            get { return Sprite; }
        }

        public string StatsAndDescription
        {
            get
            {
                return Name + Environment.NewLine + Environment.NewLine + "Damage: " + Damage + Environment.NewLine
                    + "Speed: " + Speed + Environment.NewLine + "Range: " + Range + Environment.NewLine
                    + "Sold in groups of " + SoldInGroupsOf + Environment.NewLine + "Price: " + Price.ToString("N0") + " a group"
                    + Environment.NewLine + Environment.NewLine + Description;
            }
        }
    }

    /// <summary>
    /// Homes on the hottest ship ahead; a jammer breaks its lock.
    /// </summary>
    public class InfraRedMissile : AmmoProjectile
    {
        protected override Ship FindTarget()
        {
            return ShipsAhead().Where(ship => !LosesLock(ship)).OrderByDescending(ship => ship.Temperature).FirstOrDefault();
        }

        protected override bool LosesLock(Ship target)
        {
            return Countermeasure.Protects<Jammer>(target);
        }
    }

    /// <summary>
    /// Homes on the nearest ship ahead whose scanner is on; an ECM breaks its lock.
    /// </summary>
    public class AntiRadiationMissile : AmmoProjectile
    {
        protected override Ship FindTarget()
        {
            return ShipsAhead().Where(ship => !LosesLock(ship) && ship.Computer.GetInstalledSoftwareOfType<Scanner>().Exists(scanner => scanner.Enabled))
                .OrderBy(ship => Vector2.Distance(ship.Position, Position)).FirstOrDefault();
        }

        protected override bool LosesLock(Ship target)
        {
            return Countermeasure.Protects<ElectronicCounterMeasure>(target);
        }
    }
}
