using System;
using System.Collections.Generic;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Projectiles;
using PewEngine.Ships;

namespace PewEngine.Modules.Weapons
{
    /// <summary>
    /// Contious weapons fire while their trigger is held, Semi ones once a pull.
    /// </summary>
    public enum WeaponTrigger
    {
        Contious,
        Semi
    }

    /// <summary>
    /// Fires its projectile from the level's pool at most RateOfFire times a second, each shot
    /// costing PowerUsage and making HeatGeneration.
    /// </summary>
    public class Weapon : Module
    {
        private double cooldown;

        public Weapon()
        {
            Visible = true;
        }

        public List<Asset<Projectile>> Projectile { get; set; }
        public WeaponTrigger Trigger { get; set; }
        public float RateOfFire { get; set; }
        public float PowerUsage { get; set; }
        public float HeatGeneration { get; set; }

        protected override string Figures
        {
            get
            {
                return "Rate of fire: " + RateOfFire + "/s" + Environment.NewLine + "Power: " + PowerUsage + Environment.NewLine
                    + "Heat: " + HeatGeneration + Environment.NewLine;
            }
        }

        /// <summary>
        /// The name of the projectile the next shot takes from the pool.
        /// </summary>
        protected virtual string ShotName
        {
            get { return Projectile[0].AssetContainer.Name; }
        }

        protected virtual bool CanFire
        {
            get { return true; }
        }

        protected virtual void TakeShot()
        {
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            cooldown -= context.GameTime.ElapsedGameTime.TotalMilliseconds;
        }

        public void Fire()
        {
            Ship ship = ParentShip;
            if (cooldown > 0 || !CanFire)
            {
                return;
            }
            Projectile shot = Galaxy.Level.ProjectilePool.GetFirstAvailableActor<Projectile>(ShotName);
            if (shot == null || !ship.UsePower(PowerUsage))
            {
                return;
            }
            TakeShot();
            cooldown = 1000.0 / RateOfFire;
            shot.Launch(ship, ship.GetMountPosition(ParentMount));
            ship.AddHeat(typeof(Weapon), HeatGeneration);
        }
    }

    /// <summary>
    /// A weapon that shoots the rounds loaded in its magazine, and not without them.
    /// </summary>
    public class AmmoWeapon : Weapon
    {
        private List<AmmoProjectile> ammo = new List<AmmoProjectile>();

        public int AmmoCapacity { get; set; }
        public List<string> AllowableAmmoTypes { get; set; }

        public int AmmoLoaded
        {
            get { return ammo.Count; }
        }

        /// <summary>
        /// The room left in the magazine.
        /// </summary>
        public int AmmoAvailable
        {
            get { return AmmoCapacity - ammo.Count; }
        }

        protected override string Figures
        {
            get { return base.Figures + "Magazine: " + AmmoCapacity + Environment.NewLine; }
        }

        protected override string ShotName
        {
            get { return ammo[ammo.Count - 1].Name; }
        }

        protected override bool CanFire
        {
            get { return ammo.Count > 0; }
        }

        protected override void TakeShot()
        {
            ammo.RemoveAt(ammo.Count - 1);
        }

        /// <summary>
        /// Loads one round when there is room, and says whether it did.
        /// </summary>
        public bool LoadAmmo(AmmoProjectile round)
        {
            if (AmmoAvailable <= 0)
            {
                return false;
            }
            ammo.Add(round);
            return true;
        }

        public override object Clone()
        {
            AmmoWeapon weapon = (AmmoWeapon)base.Clone();
            weapon.ammo = new List<AmmoProjectile>(ammo);
            return weapon;
        }
    }
}
