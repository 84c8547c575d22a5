/*
 * Sells the "adsfree" product. OnClickBuy disables the buy button, locks the scene and asks the
 * store to buy it. On success it credits each listed reward to the wallet and switches off an
 * active banner. The popup closes either way. IsAvailableRemoveAdsPopup decides whether the popup
 * should be offered.
 */
using PriveLio;
using System;
using UnityEngine;

using BMCommon;

public class RemoveAdsPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject buyButton;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		BMSoundHelper.Play("pop_up", false);

		// Re-enabled on each open, because OnClickBuy switched it off on the last purchase
		// attempt.
		buyButton.GetComponent<Collider>().enabled = true;
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("RemoveAdsPopup");
	}

	private void OnClickBuy()
	{
		BMSoundHelper.Play("button", false);
		DWATTHelper.logEvent("RemoveAdsPopup", "Clicked");
		buyButton.GetComponent<Collider>().enabled = false;

		// 상품 정보 가져오기
		ShopItem shopItem = Store.UncleBill.GetShopItemByID("adsfree");

		Scene.Lock("Loading...");

		// The scene is unlocked first thing in the callback, whether or not the purchase
		// succeeded.
		Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (bool success) => {
			Scene.Unlock();

			if (success == true)
			{
				// 아이템 보상
				for (int i = 0; i < shopItem.rewards.Length; ++i)
				{
					Wallet.Gain(shopItem.rewards[i].itemId, shopItem.rewards[i].count, "iap");
					Wallet.Save();
				}

				// 배너 광고가 켜져있다면 끄기
				if (BannerAnchor.BannerActive == true)
				{
					BannerAnchor.BannerActive = false;
					AdManager.Stop();
				}

				Scene.ClosePopup("RemoveAdsPopup");
			}
			else
			{
				Scene.ClosePopup("RemoveAdsPopup");
			}
		});
	}

	private void OnEscape()
	{
		Scene.ClosePopup("RemoveAdsPopup");
	}

	public static bool IsAvailableRemoveAdsPopup()
	{
		// Offered only once day 2's reward is claimed and no adsfree item is owned.
		if (DailyReward.HasRecivedReward(2) == false)
		{
			return false;
		}

		if (Wallet.GetItemCount("adsfree") > 0)
		{
			return false;
		}

		// Any multiple of 5 passes, so counts of 15 and 0 return true and a count of 12 returns
		// false.
		if (Director.interstialShowCount % 20 == 0 || Director.interstialShowCount % 10 == 0 || Director.interstialShowCount % 5 == 0)
		{
			return true;
		}

		return false;
	}
}
