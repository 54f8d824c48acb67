using System;
using PewEngine.Modules;

namespace PewEngine.Modules.Engines
{
    /// <summary>
    /// Pushes the ship with ThrusterPower, using PowerUsage and making HeatGeneration each firing.
    /// Its sprite is the flame, shown while the ship thrusts forward.
    /// </summary>
    public class Engine : Module
    {
        public float ThrusterPower { get; set; }
        public float PowerUsage { get; set; }
        public float HeatGeneration { get; set; }

        protected override string Figures
        {
            get { return "Thrust: " + ThrusterPower + Environment.NewLine + "Power: " + PowerUsage + Environment.NewLine + "Heat: " + HeatGeneration + Environment.NewLine; }
        }
    }
}
