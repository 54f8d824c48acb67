/*
 * Keeps a static catalogue of store items keyed by each item's Name, filled by PreLoadAll from
 * content assets. PreLoadAll must run before any lookup, since it sets the ContentManager that
 * Load reads and fills the dictionary the lookups search. GetByName returns the result of the
 * item's Clone rather than the stored instance. GetByType returns the stored instances themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Ralvero.Common;
using PewEngine;
using PewEngine.Computers;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Store;

namespace PewPew
{
    static class StoreItems
    {
        /// <summary>
        /// Keyed by the loaded item's Name rather than its asset path, so two assets with the same
        /// Name share one entry.
        /// </summary>
        private static Dictionary<String, IStoreItem> all = new Dictionary<string, IStoreItem>();

        private static ContentManager ContentManager { get; set; }

        /// <summary>
        /// An unknown name throws KeyNotFoundException from the indexer; an item not implementing
        /// IDeepCloneable fails the cast; a clone that is not a T comes back as null through the as
        /// operator.
        /// </summary>
        internal static T GetByName<T>(String name) where T : class, IStoreItem
        {
            return ((IDeepCloneable)all[name]).Clone() as T;
        }

        /// <summary>
        /// Builds a new dictionary on each call, filtering entries by their runtime type, so asking
        /// for a base type also returns its subtypes.
        /// </summary>
        internal static Dictionary<String, IStoreItem> GetByType<T>() where T: IStoreItem
        {
            return all.Where(x => x.Value is T).ToDictionary(x => x.Key, y => y.Value);
        }

        /// <summary>
        /// On a duplicate Name the first loaded item is kept and later ones are silently dropped,
        /// so the load order in PreLoadAll decides which asset wins.
        /// </summary>
        private static void Load<T>(String path) where T : class, IStoreItem
        {
            T item = ContentManager.Load<T>(path);
            if (!all.ContainsKey(item.Name))
            {
                all.Add(item.Name, item);
            }
        }

        /// <summary>
        /// Needs the content manager to load all of the PewEngine contents, along with the Computers
        /// </summary>
        /// <param name="contentManager">The content manager</param>
        internal static void PreLoadAll(ContentManager contentManager)
        {
            // Must be set before the first Load call below, which reads it.
            ContentManager = contentManager;
            #region All Computers

            Load<Scanner>("Game\\Software\\Scanner01");
            Load<Scanner>("Game\\Software\\Scanner02");
            Load<Scanner>("Game\\Software\\Scanner03");
            Load<Scanner>("Game\\Software\\Scanner04");
            Load<NavigationalAid>("Game\\Software\\NavigationalAid");
            Load<MissileWarningSystem>("Game\\Software\\MEOWS");
            Load<InertialDampener>("Game\\Software\\InertialDampener");
            #endregion

            #region All Engines

            Load<Engine>("Game\\Engines\\Engine01");
            Load<Engine>("Game\\Engines\\Engine02");
            #endregion

            #region All Equipment

            Load<ElectronicCounterMeasure>("Game\\Equipment\\ECM01");
            // The generic argument must match the type the asset was built as, so the engine and
            // weapon cooling systems are loaded as different closed types.
            Load<CoolingSystem<Engine>>("Game\\Equipment\\ECS01");
            Load<Generator>("Game\\Equipment\\Generator01");
            Load<Generator>("Game\\Equipment\\Generator02");
            Load<HullRepairSystem>("Game\\Equipment\\HRS01");
            Load<Jammer>("Game\\Equipment\\Jammer01");
            Load<CoolingSystem<Weapon>>("Game\\Equipment\\WCS01");
            Load<Shield>("Game\\Equipment\\Shield01");
            Load<Shield>("Game\\Equipment\\Shield02");
            Load<Shield>("Game\\Equipment\\Shield03");
            #endregion

            #region All Weapons

            Load<Weapon>("Game\\Weapons\\Plasma");
            Load<Weapon>("Game\\Weapons\\PlasmaDual");
            Load<Weapon>("Game\\Weapons\\MissileLauncher00");
            Load<Weapon>("Game\\Weapons\\MissileLauncher01");
            Load<Weapon>("Game\\Weapons\\MissileLauncher02");
            Load<Weapon>("Game\\Weapons\\VulcanMkI");
            Load<Weapon>("Game\\Weapons\\VulcanMkII");
            #endregion

            #region All Ships

            // Ships enter the same catalogue as modules, so GetByType of Ship finds them among
            // every other item.
            Load<Ship>("Game\\Ships\\A-Type\\BansheeMkI");
            Load<Ship>("Game\\Ships\\A-Type\\EagleMkI");
            Load<Ship>("Game\\Ships\\A-Type\\PhoenixMkI");
            Load<Ship>("Game\\Ships\\A-Type\\PhoenixMkIII");
            Load<Ship>("Game\\Ships\\A-Type\\MakoMkI");
            Load<Ship>("Game\\Ships\\A-Type\\PythonMkI");
            Load<Ship>("Game\\Ships\\F-Type\\ManticoreMkI");
            Load<Ship>("Game\\Ships\\I-Type\\TigerMkI");
            #endregion

            #region All Projectiles

            // Projectiles are loaded last, so any of them sharing a Name with an earlier item is
            // the one dropped.
            Load<AmmoProjectile>("Game\\Projectiles\\VulcanBullet00");
            Load<AmmoProjectile>("Game\\Projectiles\\VulcanBullet01");
            Load<AmmoProjectile>("Game\\Projectiles\\VulcanBullet02");
            Load<AmmoProjectile>("Game\\Projectiles\\VulcanBullet03");
            Load<AmmoProjectile>("Game\\Projectiles\\DumbfireMissile00");
            Load<AmmoProjectile>("Game\\Projectiles\\DumbfireMissile01");
            Load<InfraRedMissile>("Game\\Projectiles\\InfraRedMissile00");
            Load<InfraRedMissile>("Game\\Projectiles\\InfraRedMissile01");
            Load<InfraRedMissile>("Game\\Projectiles\\InfraRedMissile02");
            Load<AntiRadiationMissile>("Game\\Projectiles\\AntiRadMissile00");
            Load<AntiRadiationMissile>("Game\\Projectiles\\AntiRadMissile01");
            Load<AntiRadiationMissile>("Game\\Projectiles\\AntiRadMissile02");
            #endregion
        }
    }
}
