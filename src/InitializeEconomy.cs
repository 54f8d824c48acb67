/*
 * Loads the trade goods list from content and passes a copy of it to TradeGoods to initialize the
 * economy.
 */
using System.Collections.Generic;
using PewEngine.Universe.Economy;
using Microsoft.Xna.Framework.Content;

namespace PewPew
{
	public static class InitializeEconomy
	{
		public static void Initialize(ContentManager content)
		{
			TradeGoods.InitializeTradeGoods(new List<Goods>(content.Load<List<Goods>>("Game\\Economy\\TradeGoods")));
		}
	}
}
