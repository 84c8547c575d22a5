using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace PriveLio {
	/// <summary>
	/// A product of the shop catalog (Assets/Data/ShopItems.json) and the items it grants.
	/// </summary>
	public class ShopItem {
		public class Package {
			public string itemId;
			public int count;
		}

		public string id;
		public string name;
		public string priceId;
		public float price;
		public bool consumable;
		public Package[] rewards;

		public string GetPriceID() {
			return priceId;
		}
	}

	public class Store {
		/// <summary>
		/// The shop: its catalog, and purchases asked of the app store.
		/// </summary>
		public static class UncleBill {
			static ShopItem[] items;

			public static ShopItem[] shopItems {
				get {
					if (items == null) {
						string json = File.ReadAllText(Path.Combine(Application.dataPath, "Data", "ShopItems.json"));
						items = JsonSerializer.Deserialize<ShopItem[]>(json, new JsonSerializerOptions { IncludeFields = true });
					}
					return items;
				}
			}

			public static ShopItem GetShopItemByID(string id) {
				return shopItems.FirstOrDefault(item => item.id == id);
			}

			public static ShopItem GetShopItemByPriceID(string priceId) {
				return shopItems.FirstOrDefault(item => item.priceId == priceId);
			}

			public static void AskForBuy(string priceId, bool consumable, Action<bool> callback) {
				AppStore.Purchase(priceId, consumable, callback);
			}

			public static void RestoreAllPurchases(Action<string[]> callback) {
				callback(AppStore.Restore());
			}

			/// <summary>
			/// Opens the game's page in the app store, for a rating when asked.
			/// </summary>
			public static void OpenStore(string appId, bool review) {
				AppStore.OpenPage(appId, review);
			}
		}
	}
}
