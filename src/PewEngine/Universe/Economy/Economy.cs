using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;

namespace PewEngine.Universe.Economy
{
    public class Goods
    {
        public string Name { get; set; }
        public int PriceAverage { get; set; }
    }

    /// <summary>
    /// Every kind of goods traded in the universe.
    /// </summary>
    public static class TradeGoods
    {
        private static List<Goods> goods = new List<Goods>();

        public static void InitializeTradeGoods(List<Goods> allGoods)
        {
            goods = allGoods;
        }

        public static IEnumerable<Goods> GetAllGoods()
        {
            return goods;
        }

        public static Goods GetGoodsByName(string name)
        {
            return goods.Find(item => item.Name == name);
        }
    }

    /// <summary>
    /// A load of goods drifting in space, left by a destroyed ship.
    /// </summary>
    public class CargoContainer : Actor<Sprite>, IPoolableActor, ICollisionActor
    {
        [XmlIgnore]
        public Goods Goods { get; set; }

        [XmlIgnore]
        public Vector2 Velocity { get; set; }

        /// <summary>
        /// Puts the container in play near where a ship was, drifting a little away from it.
        /// </summary>
        public void Drop(Goods goods, Vector2 position, Vector2 velocity)
        {
            Goods = goods;
            Position = position + new Vector2(SessionContext.RandomObject.Next(-30, 30), SessionContext.RandomObject.Next(-30, 30));
            Velocity = velocity * 0.5f + (Position - position) / 60f;
            Enabled = true;
            Visible = true;
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            Position += Velocity;
        }
    }
}
