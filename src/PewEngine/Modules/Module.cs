using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Ships;
using PewEngine.Store;

namespace PewEngine.Modules
{
    /// <summary>
    /// Places on a ship that a module can take; External is what the hull carries outside.
    /// </summary>
    [Flags]
    public enum Slot
    {
        Weapon = 1,
        Equipment = 2,
        Shield = 4,
        Engine = 8,
        External = Weapon
    }

    /// <summary>
    /// Anything fitted to a ship's mount point. Only enabled modules work.
    /// </summary>
    public class Module : Actor<Sprite>, IStoreItem
    {
        public Module()
        {
            Enabled = true;
        }

        public int Price { get; set; }
        public int TechLevel { get; set; }
        public float Mass { get; set; }
        public string Description { get; set; }

        [XmlIgnore]
        public MountPoint ParentMount { get; set; }

        [XmlIgnore]
        public Ship ParentShip
        {
            get { return ParentMount != null ? ParentMount.ParentShip : null; }
        }

        IDeepCloneable IStoreItem.Sprite
        {
            get { return Sprite; }
        }

        /// <summary>
        /// One line a figure, each followed by a line break.
        /// </summary>
        protected virtual string Figures
        {
            get { return string.Empty; }
        }

        public string StatsAndDescription
        {
            get
            {
                return Name + Environment.NewLine + Environment.NewLine + Figures + "Mass: " + Mass + Environment.NewLine
                    + "Tech level: " + TechLevel + Environment.NewLine + "Price: " + Price.ToString("N0")
                    + Environment.NewLine + Environment.NewLine + Description;
            }
        }

        /// <summary>
        /// Seconds since the last update.
        /// </summary>
        protected static float Seconds(UpdateContext context)
        {
            return (float)context.GameTime.ElapsedGameTime.TotalSeconds;
        }

        public override object Clone()
        {
            Module module = (Module)base.Clone();
            module.ParentMount = null;
            return module;
        }
    }

    /// <summary>
    /// A place on a hull, MountPointOffset ship units from its centre, taking modules of
    /// AllowableType.
    /// </summary>
    public class MountPoint
    {
        public Vector2 MountPointOffset { get; set; }
        public Slot AllowableType { get; set; }
        public Sprite MountPointOutline { get; set; }

        [XmlIgnore]
        public Module Module { get; private set; }

        [XmlIgnore]
        public Ship ParentShip { get; set; }

        public bool IsOccupied
        {
            get { return Module != null; }
        }

        public void InstallModule(Module module)
        {
            Module = module;
            module.ParentMount = this;
        }

        public void UninstallModule()
        {
            if (Module != null) Module.ParentMount = null;
            Module = null;
        }

        /// <summary>
        /// A copy for the given ship, with a copy of the fitted module.
        /// </summary>
        public MountPoint Clone(Ship ship)
        {
            MountPoint mountPoint = (MountPoint)MemberwiseClone();
            mountPoint.ParentShip = ship;
            mountPoint.MountPointOutline = (Sprite)MountPointOutline.Clone();
            mountPoint.Module = null;
            if (Module != null) mountPoint.InstallModule((Module)Module.Clone());
            return mountPoint;
        }
    }
}
