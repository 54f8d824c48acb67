using System;
using System.Linq;
using Ralvero.Common;
using PewEngine.Ships;

namespace PewEngine.Modules.Equipment
{
    /// <summary>
    /// Equipment works while enabled, using PowerUsage a second (or a use, for countermeasures).
    /// </summary>
    public class Equipment : Module
    {
        public float PowerUsage { get; set; }
    }

    public interface ICoolingSystem
    {
    }

    /// <summary>
    /// Recharges up to HealthMax at HealthRechargeRate a second while there is power.
    /// </summary>
    public class Shield : Equipment
    {
        public float HealthMax { get; set; }
        public float HealthAvailable { get; set; }
        public float HealthRechargeRate { get; set; }

        protected override string Figures
        {
            get { return "Shield: " + HealthMax + Environment.NewLine + "Recharge: " + HealthRechargeRate + "/s" + Environment.NewLine; }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            float seconds = Seconds(context);
            if (HealthAvailable < HealthMax && ParentShip.UsePower(PowerUsage * seconds))
            {
                HealthAvailable = Math.Min(HealthMax, HealthAvailable + HealthRechargeRate * seconds);
            }
        }
    }

    /// <summary>
    /// Adds PowerMax to the ship's and recharges its power at PowerRechargeRate a second.
    /// </summary>
    public class Generator : Equipment
    {
        public float PowerMax { get; set; }
        public float PowerRechargeRate { get; set; }

        protected override string Figures
        {
            get { return "Power: " + PowerMax + Environment.NewLine + "Recharge: " + PowerRechargeRate + "/s" + Environment.NewLine; }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            Ship ship = ParentShip;
            ship.PowerAvailable = Math.Min(ship.PowerMax, ship.PowerAvailable + PowerRechargeRate * Seconds(context));
        }
    }

    /// <summary>
    /// Repairs RepairRate hull points a second up to HullMax.
    /// </summary>
    public class HullRepairSystem : Equipment
    {
        public float RepairRate { get; set; }

        protected override string Figures
        {
            get { return "Repair: " + RepairRate + "/s" + Environment.NewLine; }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            Ship ship = ParentShip;
            float seconds = Seconds(context);
            if (ship.HullRemaining < ship.HullMax && ship.UsePower(PowerUsage * seconds))
            {
                ship.HullRemaining = Math.Min(ship.HullMax, ship.HullRemaining + RepairRate * seconds);
            }
        }
    }

    /// <summary>
    /// Takes CoolingRate a second off the heat made by the ship's modules of type T.
    /// </summary>
    public class CoolingSystem<T> : Equipment, ICoolingSystem where T : Module
    {
        public float CoolingRate { get; set; }

        protected override string Figures
        {
            get { return "Cooling: " + CoolingRate + "/s" + Environment.NewLine; }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            float seconds = Seconds(context);
            if (ParentShip.GetHeat(typeof(T)) > 0 && ParentShip.UsePower(PowerUsage * seconds))
            {
                ParentShip.AddHeat(typeof(T), -CoolingRate * seconds);
            }
        }
    }

    /// <summary>
    /// Once activated, for Duration milliseconds, missiles of the kind it counters lose their
    /// lock on the ship.
    /// </summary>
    public class Countermeasure : Equipment
    {
        private double activeLeft;

        public int Duration { get; set; }

        public bool IsActive
        {
            get { return activeLeft > 0; }
        }

        protected override string Figures
        {
            get { return "Duration: " + Duration + " ms" + Environment.NewLine; }
        }

        public void Activate()
        {
            if (ParentShip.UsePower(PowerUsage))
            {
                activeLeft = Duration;
            }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            activeLeft -= context.GameTime.ElapsedGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// Whether an activated countermeasure of type T protects the ship.
        /// </summary>
        public static bool Protects<T>(Ship ship) where T : Countermeasure
        {
            return ship.GetActiveModules<T>().Any(countermeasure => countermeasure.IsActive);
        }
    }

    /// <summary>
    /// Counters infra-red missiles.
    /// </summary>
    public class Jammer : Countermeasure
    {
    }

    /// <summary>
    /// Counters anti-radiation missiles.
    /// </summary>
    public class ElectronicCounterMeasure : Countermeasure
    {
    }
}
