/*
 * Shows the seven-day calendar and lets the player claim today's coins, either plain or doubled
 * after a rewarded video. OnEnterPopup refreshes the coin counter, builds seven pooled tiles and
 * picks the button set. OnLeavePopup returns the tiles to the pool. A claim handler disables the
 * buttons, asks today's tile to GainReward, and in its callback flies coins to the counter and
 * starts the delayed close. rewardItems is indexed by reward day minus one, so it must be filled
 * before any claim.
 */
using PriveLio;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BMCommon;

public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject defaultButton;
	public GameObject rewardAdsButtons;

	public GameObject contents;

	public Coin coin;

	/// <summary>
	/// Tiles in day order, where index 0 is day 1. It is filled in OnEnterPopup and emptied in
	/// OnLeavePopup.
	/// </summary>
	List<DailyRewardItem> rewardItems = new List<DailyRewardItem>();

	//------------------------------------------------------------------
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		BMSoundHelper.Play("pop_up", false);

		coin.UpdateCoin(false);
		coin.DisablePlusButton();

		MakeDailyRewardItems();
		SetRewardButtons();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);

		for (int i = 0; i < rewardItems.Count; ++i)	// remove reward item object from daily reward items
		{
			// Tiles go back to the pool. The list is then cleared so the next open starts from an
			// empty list instead of appending to old entries.
			BMPool.Abandon(rewardItems[i].gameObject);
		}

		rewardItems.Clear();
	}

	private void MakeDailyRewardItems()	// make 7 daily reward items
	{
		float xStart = -2.422f;
		float yStart = 2.436f;

		float xStart2 = -3.55f;
		float yStart2 = -0.34f;
		float interval = 2.362f;

		// Zero-based index of today's tile. GetRewardDay returns 1 to 7, so reward day 3 gives
		// index 2.
		int today = DailyReward.GetRewardDay() -  1; // 오늘 받은 거

		// Make Reward Item
		for (int day = 0; day < 7; ++day)
		{
			// Is Today day
			bool isToday = (day == today);

			var rewardItem = BMPool.GetItem<DailyRewardItem>("DailyRewardItem", contents.transform);

			// Days 1 to 3 form the top row, days 4 to 6 start the lower row further left, and day
			// 7 takes the fourth slot of the lower row. Day 6 sits at x = -3.55 + 2 × 2.362 =
			// 1.174, and day 7 at -3.55 + 3 × 2.362 = 3.536.
			if (day >= 0 && day < 3)
			{
				rewardItem.transform.localPosition = new Vector3(xStart + (day % 3) * interval, yStart, 0f);
			}
			else if (day >= 3 && day < 6)
			{
				rewardItem.transform.localPosition = new Vector3(xStart2 + (day % 3) * interval, yStart2, 0f);
			}
			else
			{
				rewardItem.transform.localPosition = new Vector3(xStart2 + (3 * interval), yStart2, 0f);
			}

			// Init Daily Reward Item
			rewardItem.InitDay(day + 1, isToday);

			// Save Daily Reward Item in List
			rewardItems.Add(rewardItem);
		}
	}

	private void SetRewardButtons()
	{
		// When a rewarded video is available, the Get and GetDouble pair is shown, otherwise only
		// the plain Get button. Colliders are re-enabled because a claim on the last open switched
		// them off.
		if (RewardVideoAds.IsAvailableRewardVideoAds())
		{
			defaultButton.SetActive(false);
			rewardAdsButtons.SetActive(true);

			rewardAdsButtons.transform.Find("GetButton").GetComponent<Collider>().enabled = true;
			rewardAdsButtons.transform.Find("GetDoubleButton").GetComponent<Collider>().enabled = true;
		}
		else
		{
			defaultButton.SetActive(true);
			rewardAdsButtons.SetActive(false);

			defaultButton.transform.Find("GetButton").GetComponent<Collider>().enabled = true;
		}
	}

	private void OnClickGet(tk2dUIItem item)
	{
		DWATTHelper.logEvent("DailyReward", "Get");
		BMSoundHelper.Play("daily_get", false);

		// Switching off this button, and the other one when it is shown, stops a second claim
		// while the tile coroutine is still running.
		item.GetComponent<Collider>().enabled = false;

		if (rewardAdsButtons.activeSelf)
		{
			rewardAdsButtons.transform.Find("GetDoubleButton").GetComponent<Collider>().enabled = false;
		}

		int today = DailyReward.GetRewardDay() - 1;

		rewardItems[today].GainReward(false, (Vector3 pos) =>
		{
			coin.GainAnimation(pos, 1.0f, true);

			StartCoroutine(ClosePopup());
		});
	}

	private void OnClickGetDouble(tk2dUIItem item)
	{
		DWATTHelper.logEvent("DailyReward", "GetDouble");
		BMSoundHelper.Play("daily_get", false);

		item.GetComponent<Collider>().enabled = false;

		rewardAdsButtons.transform.Find("GetButton").GetComponent<Collider>().enabled = false;

		// The scene stays locked while the ad plays and is unlocked in the callback for either
		// result. A failed ad still pays the plain reward.
		Scene.Lock();
		Platform.SetRecoverPoint("videoad");
		AdManager.ShowVideo("DailyRewardPopupRewardAds", (bool success) =>
		{
			if (success)
			{
				int today = DailyReward.GetRewardDay() - 1;

				rewardItems[today].GainReward(true, (Vector3 pos) =>
				{
					coin.GainAnimation(pos, 1.0f, true);

					StartCoroutine(ClosePopup());
				});
			}
			else
			{
				int today = DailyReward.GetRewardDay() - 1;

				rewardItems[today].GainReward(false, (Vector3 pos) =>
				{
					coin.GainAnimation(pos, 1.0f, true);

					StartCoroutine(ClosePopup());
				});
			}

			Scene.Unlock();
		});
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("DailyRewardPopup");
	}

	private IEnumerator ClosePopup()
	{
		// The 2.2 s wait outlasts the tile's 1.1 s coroutine, so the coins are paid before the
		// overlay counter refreshes and the popup closes.
		yield return new WaitForSeconds(2.2f);

		Scene.SendMessage<CommonOverlayHandler>("UpdateCoin", false);
		Scene.ClosePopup("DailyRewardPopup");
	}

	private void OnClickPlusButton()
	{
		BMSoundHelper.Play("button", false);
		Scene.ShowPopup("StorePopup", null, OnCloseStorePopup);
	}

	/// <summary>
	/// After the store closes, NeedCoinsPopup is offered if nothing was bought and a store reward
	/// ad is available.
	/// </summary>
	void OnCloseStorePopup(System.Object obj)
	{
		if (StorePopupHandler.buyItem == false && RewardVideoAds.IsAvailableStoreRewardAds())
		{
			Scene.ShowPopup("NeedCoinsPopup");
		}
	}
}
