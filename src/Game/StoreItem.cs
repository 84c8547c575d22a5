/*
 * One recyclable row in the store. InitStoreItem fills it from a ShopItem; a click runs the
 * purchase, grants the item's rewards and reports the buy through the static OnCompleteBuy event.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Context;
using TMPro;


public class StoreItem : BMRecycler {
	public tk2dSprite icon;
	public tk2dSprite badge;
	public TextMeshPro itemNameText;
	public TextMeshPro priceText;
	public GameObject buyButton;
	/// <summary>
	/// Raised after a successful purchase with the shop item id and the icon's world position.
	/// </summary>
	public static System.Action<string, Vector3> OnCompleteBuy;
	
	private ShopItem shopItem;
		
	public void InitStoreItem(ShopItem item)
	{
		PriveLio.Diagnostics.Debugger.Assert(item != null);
		shopItem = item;
		
		icon.spriteName = GetIconImageName(item.id);
		itemNameText.text = item.name;
		// The price is shown as "US$" followed by the item's price and a trailing space.
		priceText.text = string.Format("US${0} ", item.price);
		
		// Only these two ids get a badge; for every other item the badge is turned off explicitly.
		if(item.id == "coin1905")
		{
			badge.gameObject.SetActive(true);
			badge.spriteName = "badge_hot";
		}
		else if(item.id == "coin9025")
		{
			badge.gameObject.SetActive(true);
			badge.spriteName = "badge_best";
		}
		else
		{
			badge.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Maps known ids to icon sprite names, so "coin690" gives "img_coin02", and any unknown id
	/// falls back to "img_coin01".
	/// </summary>
	private string GetIconImageName(string id)
	{
		string iconName = "img_";

		switch(id)
		{
			case "coin345":
				iconName += "coin01";
				break;
			
			case "coin690":
				iconName += "coin02";
				break;
			
			case "coin1905":
				iconName += "coin03";
				break;
			
			case "coin4165":
				iconName += "coin04";
				break;
			
			case "coin9025":
				iconName += "coin05";
				break;
			
			case "adsfree":
				iconName += "adsfree";
				break;
			
			default:
				iconName += "coin01";
				break;
		}
		
		
		return iconName;
	}

	private void OnClickStoreItem()
	{
		//click sound
		BMSoundHelper.Play("button");
		
		// The scene stays locked until the purchase callback runs, whether the purchase succeeds
		// or fails.
		Scene.Lock("Loading...");

		PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, delegate(bool success){
			if (success)
			{
				for (int i = 0; i < shopItem.rewards.Length; i++)
				{
					Wallet.Gain(shopItem.rewards[i].itemId, shopItem.rewards[i].count, "iap");
					Wallet.Save();
				}

				// Any successful purchase also switches off an active banner and stops ads.
				if (BannerAnchor.BannerActive)
				{
					BannerAnchor.BannerActive = false;
					AdManager.Stop();
				}

				if (OnCompleteBuy != null)
				{
					OnCompleteBuy(shopItem.id, this.icon.transform.position);
				}
			}
			
			Scene.Unlock();
		});
	}	
}
