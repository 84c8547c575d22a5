using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace PriveLio {
	public class InventoryItem {
		public string itemId;
		public int count;
	}

	/// <summary>
	/// The player's items (coins, adsfree), kept in PlayerPrefs under "Wallet". A new player starts
	/// with enough coins for the hint that the tutorial of level 5 asks for.
	/// </summary>
	public static class Wallet {
		const int START_COINS = 100;

		static Dictionary<string, InventoryItem> items;

		static Dictionary<string, InventoryItem> Items {
			get {
				if (items == null) {
					Load();
				}
				return items;
			}
		}

		public static void Load() {
			string json = PlayerPrefs.GetString("Wallet", "");
			items = json == "" ? new Dictionary<string, InventoryItem> { { "coin", new InventoryItem { itemId = "coin", count = START_COINS } } }
				: JsonSerializer.Deserialize<Dictionary<string, InventoryItem>>(json, new JsonSerializerOptions { IncludeFields = true });
		}

		public static void Save() {
			PlayerPrefs.SetString("Wallet", JsonSerializer.Serialize(Items, new JsonSerializerOptions { IncludeFields = true }));
			PlayerPrefs.Save();
		}

		public static InventoryItem Get(string itemId) {
			InventoryItem item;
			return Items.TryGetValue(itemId, out item) ? item : null;
		}

		public static int GetItemCount(string itemId) {
			InventoryItem item = Get(itemId);
			return item == null ? 0 : item.count;
		}

		public static void Gain(string itemId, int count, string reason) {
			InventoryItem item = Get(itemId);
			if (item == null) {
				item = Items[itemId] = new InventoryItem { itemId = itemId };
			}
			item.count += count;
			Save();
			DWATTHelper.logEvent("WalletGain", itemId, reason);
		}

		/// <summary>
		/// Grants every reward of a shop item.
		/// </summary>
		public static void Gain(ShopItem shopItem, string reason) {
			foreach (ShopItem.Package reward in shopItem.rewards) {
				Gain(reward.itemId, reward.count, reason);
			}
		}

		/// <summary>
		/// Takes the count away; refused (false) when the wallet holds less.
		/// </summary>
		public static bool Use(string itemId, int count, string reason) {
			InventoryItem item = Get(itemId);
			if (item == null || item.count < count) {
				return false;
			}
			item.count -= count;
			Save();
			DWATTHelper.logEvent("WalletUse", itemId, reason);
			return true;
		}
	}
}
