/*
 * Ship is a hull whose figures, such as mass, power, thrust and jump range, are summed on demand
 * from the modules fitted at its mount points, and whose Computer runs its software. Initialize
 * readies it for play and links the mount points back to it. Update then runs the controller,
 * modules and software, cools heat, moves by velocity and finishes any pending jump. Controllers
 * drive the ship through FireThrusters and the Fire methods, which draw on PowerAvailable. Hits
 * arrive through TakeDamage, which drains shields before the hull and scatters cargo when the ship
 * is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Weapons;
using PewEngine.Store;
using PewEngine.Universe;
using PewEngine.Universe.Economy;
using Shield = PewEngine.Modules.Equipment.Shield;
using Generator = PewEngine.Modules.Equipment.Generator;

namespace PewEngine.Ships
{
    /// <summary>
    /// Directions relative to the ship's facing; FireThrusters turns each into a push.
    /// </summary>
    public enum ThrustDirection
    {
        Forward,
        Backward,
        Left,
        Right
    }

    /// <summary>
    /// A hull with mount points for modules and a computer for software. Its figures come from
    /// the hull and its fitted, enabled modules.
    /// </summary>
    public class Ship : Actor<AnimationSet>, IStoreItem, IPoolableActor, ICollisionActor
    {
        /// <summary>
        /// Flight pixels to a ship unit, for the mount points.
        /// </summary>
        private const float FlightScale = 2f;

        /// <summary>
        /// Star map pixels a unit of fuel carries a unit of thrust per unit of mass.
        /// </summary>
        private const float JumpDistancePerFuel = 25f;

        /// <summary>
        /// Heat lost a second without any cooling.
        /// </summary>
        private const float HeatLossRate = 1f;

        /// <summary>
        /// Money a human controller starts with; AI controllers are created without any.
        /// </summary>
        private const float StartingMonies = 10000f;

        /// <summary>
        /// One entry per unit of cargo, so the count is the space used and the same Goods may
        /// appear many times.
        /// </summary>
        private List<Goods> cargo = new List<Goods>();
        /// <summary>
        /// Heat for each source type, kept non-negative by AddHeat; Temperature is the sum.
        /// </summary>
        private Dictionary<Type, float> heat = new Dictionary<Type, float>();
        /// <summary>
        /// jumpTarget is set while a jump is pending and cleared when Update completes it;
        /// jumpPoint is the pooled effect whose end starts the arrival.
        /// </summary>
        private SystemLocation jumpTarget;
        private JumpPoint jumpPoint;

        public Ship()
        {
            MountPoints = new List<MountPoint>();
            // The computer is bound to this ship; Clone builds a new one, so copies never share a
            // computer.
            Computer = new Computer(this);
            ExplosionCluster = new ExplosionCluster();
        }

        public int Price { get; set; }
        public int TechLevel { get; set; }
        public string Description { get; set; }
        public float Mass { get; set; }
        public float HullMax { get; set; }
        public float FuelCapacityTotal { get; set; }
        public int CargoCapacityTotal { get; set; }
        public float RotationSpeed { get; set; }
        public Asset<Sprite> InventorySprite { get; set; }
        public List<MountPoint> MountPoints { get; set; }

        /// <summary>
        /// Runtime state is kept out of XML; Initialize and play set it, not loaded data.
        /// </summary>
        [XmlIgnore]
        public float HullRemaining { get; set; }

        [XmlIgnore]
        public float FuelCapacityAvailable { get; set; }

        [XmlIgnore]
        public float PowerAvailable { get; set; }

        [XmlIgnore]
        public Vector2 Velocity { get; set; }

        [XmlIgnore]
        public Controller Controller { get; set; }

        [XmlIgnore]
        public Computer Computer { get; private set; }

        [XmlIgnore]
        public SystemLocation Location { get; set; }

        [XmlIgnore]
        public ExplosionCluster ExplosionCluster { get; private set; }

        IDeepCloneable IStoreItem.Sprite
        {
            get { return Sprite; }
        }

        public float MassTotal
        {
            // Counts every occupied mount, enabled or not, unlike the power and thrust figures,
            // which count only enabled modules.
            get { return Mass + MountPoints.FindAll(mp => mp.IsOccupied).Sum(mp => mp.Module.Mass); }
        }

        public float PowerMax
        {
            get { return GetActiveModules<Generator>().Sum(generator => generator.PowerMax); }
        }

        public float TotalThrusterPower
        {
            get { return GetActiveModules<Engine>().Sum(engine => engine.ThrusterPower); }
        }

        /// <summary>
        /// How far, in star map pixels, the fuel left carries the ship.
        /// </summary>
        public float JumpRange
        {
            // With 10 fuel, thrust 40 and total mass 200, the range is 10 × 40 / 200 × 25 = 50
            // star map pixels. A ship with no enabled engine has a range of 0.
            get { return FuelCapacityAvailable * TotalThrusterPower / MassTotal * JumpDistancePerFuel; }
        }

        public int CargoCapacityAvailable
        {
            // Free slots are the total capacity minus the units held.
            get { return CargoCapacityTotal - cargo.Count; }
        }

        public float Temperature
        {
            get { return heat.Values.Sum(); }
        }

        public string StatsAndDescription
        {
            get
            {
                return Name + Environment.NewLine + Environment.NewLine + "Hull: " + HullMax + Environment.NewLine + "Mass: " + Mass
                    + Environment.NewLine + "Fuel: " + FuelCapacityTotal + Environment.NewLine + "Cargo: " + CargoCapacityTotal
                    + Environment.NewLine + "Mount points: " + MountPoints.Count + Environment.NewLine + "Price: " + Price.ToString("N0")
                    + Environment.NewLine + Environment.NewLine + Description;
            }
        }

        /// <summary>
        /// Readies the ship anew: hull, shields, fuel and power full, no cargo, heat or drift.
        /// </summary>
        public void Initialize()
        {
            // MountPoints must already hold the fitted modules, because power and shields are read
            // from them below.
            MountPoints.ForEach(mp => mp.ParentShip = this);
            HullRemaining = HullMax;
            FuelCapacityAvailable = FuelCapacityTotal;
            // Power starts at the total of the enabled generators.
            PowerAvailable = PowerMax;
            GetActiveModules<Shield>().ForEach(shield => shield.HealthAvailable = shield.HealthMax);
            cargo.Clear();
            heat.Clear();
            Velocity = Vector2.Zero;
            Enabled = true;
            Visible = true;
        }

        /// <summary>
        /// Takes the ship out of play.
        /// </summary>
        public void Reset()
        {
            // Unlike Initialize, this leaves hull, fuel, cargo and modules as they are; it only
            // hides and parks the ship, so Initialize must run before the ship is used again.
            Enabled = false;
            Visible = false;
            Position = Vector2.Zero;
            Velocity = Vector2.Zero;
            Angle = 0f;
        }

        public void AttachHumanController(List<KeyBinding> keyBindings)
        {
            // A new Controller is made on every call, so attaching again resets the money to
            // StartingMonies.
            Controller = new Controller { KeyBindings = keyBindings, Monies = StartingMonies };
        }

        public void AttachAIController()
        {
            Controller = new AIController();
        }

        public List<T> GetActiveModules<T>() where T : Module
        {
            // Disabled modules and empty mounts are skipped, and the result follows mount point
            // order.
            return MountPoints.FindAll(mp => mp.IsOccupied && mp.Module.Enabled).Select(mp => mp.Module).OfType<T>().ToList();
        }

        public Vector2 GetMountPosition(MountPoint mountPoint)
        {
            // The mount offset is in ship units, scaled by FlightScale and rotated by the ship's
            // angle: offset (10, 0) at angle π/2 lands (0, 20) from Position.
            return Position + Vector2.Transform(mountPoint.MountPointOffset * FlightScale, Matrix.CreateRotationZ(Angle));
        }

        /// <summary>
        /// Takes the power when there is enough of it, and says whether there was.
        /// </summary>
        public bool UsePower(float amount)
        {
            // Nothing is taken on a shortfall, so callers get either the whole amount or none.
            if (PowerAvailable < amount)
            {
                return false;
            }
            PowerAvailable -= amount;
            return true;
        }

        /// <summary>
        /// The heat made by the ship's modules of the given type.
        /// </summary>
        public float GetHeat(Type source)
        {
            float value;
            return heat.TryGetValue(source, out value) ? value : 0f;
        }

        public void AddHeat(Type source, float amount)
        {
            // A negative amount cools, clamped at zero: 0.4 heat minus 1 leaves 0, not -0.6.
            heat[source] = Math.Max(0f, GetHeat(source) + amount);
        }

        public void FireThrusters(ThrustDirection direction)
        {
            List<Engine> engines = GetActiveModules<Engine>();
            // Returns quietly when the ship is disabled, has no engines, or lacks the engines'
            // combined power; all engines fire together.
            if (!Enabled || engines.Count == 0 || !UsePower(engines.Sum(engine => engine.PowerUsage)))
            {
                return;
            }
            // Angle 0 faces along +X. Left and Right are the facing turned a quarter: at angle 0,
            // forward is (1, 0), Left is (0, -1) and Right is (0, 1).
            Vector2 forward = new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle));
            Vector2 push = direction == ThrustDirection.Forward ? forward
                : direction == ThrustDirection.Backward ? -forward
                : direction == ThrustDirection.Left ? new Vector2(forward.Y, -forward.X)
                : new Vector2(-forward.Y, forward.X);
            // Each call adds thrust divided by total mass: thrust 40 on mass 200 adds 0.2 to
            // velocity, which Update then adds to Position every frame.
            Velocity += push * TotalThrusterPower / MassTotal;
            AddHeat(typeof(Engine), engines.Sum(engine => engine.HeatGeneration));
            if (direction == ThrustDirection.Forward)
            {
                // Only forward thrust shows the engines; AIController hides them again at the
                // start of each of its updates.
                engines.ForEach(engine => engine.Visible = true);
            }
        }

        /// <summary>
        /// Primary weapons are the continuous-trigger ones and secondary weapons the semi ones;
        /// every matching enabled weapon gets one Fire call.
        /// </summary>
        public void FirePrimaryWeapons()
        {
            FireWeapons(WeaponTrigger.Contious);
        }

        public void FireSecondaryWeapons()
        {
            FireWeapons(WeaponTrigger.Semi);
        }

        private void FireWeapons(WeaponTrigger trigger)
        {
            if (Enabled)
            {
                GetActiveModules<Weapon>().FindAll(weapon => weapon.Trigger == trigger).ForEach(weapon => weapon.Fire());
            }
        }

        /// <summary>
        /// The shields take the damage first, then the hull. A ship whose hull is gone is disabled,
        /// explodes and leaves its cargo.
        /// </summary>
        public void TakeDamage(int damage)
        {
            // Shields absorb in mount order, each up to its HealthAvailable. For example, 30
            // damage against shields holding 10 and 15 empties both and takes 5 off the hull.
            float rest = damage;
            foreach (Shield shield in GetActiveModules<Shield>())
            {
                float absorbed = Math.Min(rest, shield.HealthAvailable);
                shield.HealthAvailable -= absorbed;
                rest -= absorbed;
            }
            HullRemaining = Math.Max(0f, HullRemaining - rest);
            // The Enabled check makes destruction happen once, so later hits on a dead ship do not
            // explode it or drop its cargo again.
            if (HullRemaining <= 0 && Enabled)
            {
                Enabled = false;
                Visible = false;
                ExplosionCluster.Activate<ReusableAnimatedActor>(Galaxy.Level.EffectsPool, this);
                // Each cargo unit takes one free container from the pool. When none is free, that
                // unit is lost, and the hold is emptied either way.
                foreach (Goods goods in cargo)
                {
                    CargoContainer container = Galaxy.Level.CargoContainerPool.GetFirstAvailableActor<CargoContainer>();
                    if (container != null) container.Drop(goods, Position, Velocity);
                }
                cargo.Clear();
            }
        }

        public void LoadCargo(Goods goods)
        {
            // A full hold ignores the goods.
            if (CargoCapacityAvailable > 0) cargo.Add(goods);
        }

        public void UnloadCargo(Goods goods)
        {
            // Removes one unit of that Goods.
            cargo.Remove(goods);
        }

        public int GetGoodsCargoAmount(Goods goods)
        {
            // Counts the held units equal to goods.
            return cargo.Count(item => item == goods);
        }

        /// <summary>
        /// Opens a jump point toward another system within the jump range and uses the fuel; the
        /// ship arrives there when the jump point has played.
        /// </summary>
        public void InitializeJump(SystemLocation target)
        {
            // The jump is refused when the target has no system, a jump is already pending, or the
            // target is the current system. Location must be set, because it is read here.
            if (target.System == null || jumpTarget != null
                || (target.Sector.Equals(Location.Sector) && target.System.Index == Location.System.Index))
            {
                return;
            }
            float distance = Vector2.Distance(Location.System.Position, target.System.Position);
            if (distance > JumpRange)
            {
                return;
            }
            // The fuel cost inverts JumpRange's formula, so a jump to the edge of range empties
            // the tank: 50 pixels at mass 200 and thrust 40 costs 50 × 200 / (40 × 25) = 10 fuel.
            FuelCapacityAvailable -= distance * MassTotal / (TotalThrusterPower * JumpDistancePerFuel);
            jumpTarget = target;
            jumpPoint = Galaxy.Level.JumpPointPool.GetFirstAvailableActor<JumpPoint>();
            // Without a free jump point the jump completes on the next update, because Update
            // treats a null jumpPoint as finished.
            if (jumpPoint != null) jumpPoint.Activate(Position);
        }

        public override void Update(UpdateContext context)
        {
            if (!Enabled)
            {
                return;
            }
            // Within a frame the order is base update, controller, modules, software, cooling,
            // then movement, so thrust applied by the controller moves the ship in the same frame.
            base.Update(context);
            if (Controller != null) Controller.Update(this, context);
            GetActiveModules<Module>().ForEach(module => module.Update(context));
            Computer.Update(context);
            float seconds = (float)context.GameTime.ElapsedGameTime.TotalSeconds;
            // The keys are copied to a list first because AddHeat writes to the dictionary while
            // it is being walked. Cooling is per second: at 60 frames a second each source loses
            // about 0.0167 a frame.
            heat.Keys.ToList().ForEach(source => AddHeat(source, -HeatLossRate * seconds));
            // Velocity is in pixels per frame and is not scaled by elapsed time.
            Position += Velocity;
            // The ship lands once its jump point has finished and disabled itself, or at once when
            // there was none; the scene is then rebuilt for the new location.
            if (jumpTarget != null && (jumpPoint == null || !jumpPoint.Enabled))
            {
                Location = jumpTarget;
                jumpTarget = null;
                Galaxy.Level.Scene.ReloadInitialize(Location);
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);
            foreach (MountPoint mountPoint in MountPoints.FindAll(mp => mp.IsOccupied && mp.Module.Visible))
            {
                // Each visible module is placed on its mount and turned with the ship just before
                // it draws.
                mountPoint.Module.Position = GetMountPosition(mountPoint);
                mountPoint.Module.Angle = Angle;
                mountPoint.Module.Draw(context);
            }
        }

        public override object Clone()
        {
            // base.Clone is shallow, so every part with per-ship state is replaced: cargo and heat
            // are copied, mount points are cloned against the new ship, and a fresh Computer gets
            // clones of the software, which InstallSoftware binds to the copy.
            Ship ship = (Ship)base.Clone();
            if (InventorySprite != null) ship.InventorySprite = (Asset<Sprite>)InventorySprite.Clone();
            ship.cargo = new List<Goods>(cargo);
            ship.heat = new Dictionary<Type, float>(heat);
            ship.MountPoints = MountPoints.ConvertAll(mp => mp.Clone(ship));
            ship.Computer = new Computer(ship);
            Computer.GetInstalledSoftware().ForEach(program => ship.Computer.InstallSoftware((Software)program.Clone()));
            // AI ships get a new AI controller; a human controller, with its money and key
            // bindings, is never copied.
            ship.Controller = Controller is AIController ? new AIController() : null;
            return ship;
        }
    }

    /// <summary>
    /// A place in the universe: a star system of a sector.
    /// </summary>
    public class SystemLocation
    {
        public SystemLocation(Point sector, int systemIndex)
        {
            // A new Sector is made each time, and Sector's value equality lets locations with the
            // same coordinates match. An index past the sector's systems leaves System null, which
            // InitializeJump refuses.
            Sector = new Sector(sector);
            System = Sector.GetAllSystems().ElementAtOrDefault(systemIndex);
        }

        public Sector Sector { get; private set; }
        public StarSystem System { get; private set; }
    }

    /// <summary>
    /// Who flies a ship, and their money. The player's controller handles the key bindings.
    /// </summary>
    public class Controller
    {
        public float Monies { get; set; }
        public List<KeyBinding> KeyBindings { get; set; }

        public virtual void Update(Ship ship, UpdateContext context)
        {
            // The base controller only passes input to its key bindings; without bindings it does
            // nothing.
            if (KeyBindings != null) KeyBindings.ForEach(binding => binding.HandleInput(context));
        }
    }

    /// <summary>
    /// Flies its ship at the player: turns toward them, closes in, and fires when they are ahead
    /// and in range.
    /// </summary>
    public class AIController : Controller
    {
        private const float AimTolerance = 0.3f;
        private const float CloseDistance = 250f;
        private const float FiringRange = 700f;

        public override void Update(Ship ship, UpdateContext context)
        {
            Ship target = Galaxy.Level.PlayerShip;
            if (target == null || !target.Enabled)
            {
                return;
            }
            Vector2 toTarget = target.Position - ship.Position;
            // WrapAngle keeps the needed turn within (-π, π], so the ship turns the short way, at
            // most RotationSpeed per update. Facing angle 0 with the player directly at (0, 100)
            // relative to it gives a turn of π/2, so with RotationSpeed 0.1 the ship turns 0.1
            // this update.
            float turn = MathHelper.WrapAngle((float)Math.Atan2(toTarget.Y, toTarget.X) - ship.Angle);
            ship.Angle += MathHelper.Clamp(turn, -ship.RotationSpeed, ship.RotationSpeed);
            // ahead uses the turn measured before this update's rotation, within 0.3 radians
            // either side.
            bool ahead = Math.Abs(turn) < AimTolerance;
            bool thrusting = ahead && toTarget.Length() > CloseDistance;
            // Engines are hidden every update and shown again only by forward thrust, so the flame
            // appears only in frames with thrust.
            ship.GetActiveModules<Engine>().ForEach(engine => engine.Visible = false);
            if (thrusting) ship.FireThrusters(ThrustDirection.Forward);
            // Between 250 and 700 pixels the ship both closes in and fires; nearer than 250 it
            // only fires.
            if (ahead && toTarget.Length() < FiringRange)
            {
                ship.FirePrimaryWeapons();
                ship.FireSecondaryWeapons();
            }
        }
    }

    /// <summary>
    /// Explosions around a ship, from the effects pool.
    /// </summary>
    public class ExplosionCluster
    {
        private const int Count = 5;
        private const int Spread = 20;

        public void Activate<T>(ActorPool pool, Ship ship) where T : ReusableAnimatedActor
        {
            for (int i = 0; i < Count; i++)
            {
                T explosion = pool.GetFirstAvailableActor<T>("Explosion");
                if (explosion == null) return;
                // Up to five explosions from the pool, each within -20 to 19 pixels of the ship on
                // each axis, because Random.Next excludes the upper bound; the loop stops early
                // when the pool has none free.
                explosion.Activate(ship.Position + new Vector2(SessionContext.RandomObject.Next(-Spread, Spread), SessionContext.RandomObject.Next(-Spread, Spread)));
            }
        }
    }
}
