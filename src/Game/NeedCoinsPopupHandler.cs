/*
 * Offers 30 coins for watching a rewarded video. OnClickWatch locks the scene and shows the ad. On
 * success it credits the wallet, adds one to the store reward ad view count and flies coins to the
 * counter. On failure it calls OnFinishCoinAnimation directly. In both cases OnFinishCoinAnimation
 * unlocks the scene, refreshes the overlay and closes with true.
 */
using PriveLio;
using UnityEngine;
using System;
using BMCommon;

public class NeedCoinsPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public Coin coin;
	public Transform coinIconPos;

	//------------------------------------------------------------------
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		coin.UpdateCoin(false);
		coin.DisablePlusButton();

		BMSoundHelper.Play("pop_up", false);
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);
	}

	private void OnClickWatch()
	{
		BMSoundHelper.Play("button", false);

		Scene.Lock();
		Platform.SetRecoverPoint("videoad");
		AdManager.ShowVideo("StoreRewardAds", (bool success) =>
		{
			if (success)
			{
				Wallet.Gain("coin", 30, "StoreRewardAds");

				coin.GainAnimation(coinIconPos.position, 1.0f, true, OnFinishCoinAnimation);

				// Write Store Reward Ads View Count 
				RewardVideoAds.SetStoreRewardAdsViewCount(RewardVideoAds.GetStoreRewardAdsViewCount() + 1);
			}
			else
			{
				OnFinishCoinAnimation();
			}
		});
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("NeedCoinsPopup", false);
	}

	private void OnEscape()
	{
		// Escape refreshes the overlay coin counter before closing, which the close button does
		// not do.
		Scene.SendMessage<CommonOverlayHandler>("UpdateCoin", false);
		Scene.ClosePopup("NeedCoinsPopup", false);
	}

	void OnFinishCoinAnimation()
	{
		Scene.Unlock();
		Scene.SendMessage<CommonOverlayHandler>("UpdateCoin", false);
		Scene.ClosePopup("NeedCoinsPopup", true);
	}
}
