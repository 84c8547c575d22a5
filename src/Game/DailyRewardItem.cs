/*
 * One tile of the seven-day reward calendar, taken from a pool by the popup. InitDay fills in the
 * day label, the coin amount from GetCoinCount, the today marker and the check mark from the saved
 * claim record. GainReward later runs a short coroutine that hides the amount, fades in the check,
 * pays the coins, saves today's claim and passes the coin icon position to the caller. InitDay
 * must run first, because it sets coinValue, which GainReward pays out.
 */
using UnityEngine;
using System;
using System.Collections;
using BMCommon;
using TMPro;

public class DailyRewardItem : BMRecycler {

	public TextMeshPro dayText;
	public TextMeshPro coinText;
	public GameObject checkIcon;
	public GameObject todayIcon;
	public GameObject coinIcon;
	private int dayValue;
	private int coinValue;

	public void InitDay(int day, bool today)
	{
		// day is 1-based (1 to 7), and 0 trips the assert.
		PriveLio.Diagnostics.Debugger.Assert(day != 0);

		dayValue = day;

		// Init Daily Day
		dayText.text = string.Format("Day{0}", day);

		// Init Daily Reward Coin
		coinValue = GetCoinCount(day);
		coinText.text = coinValue.ToString();
		coinText.gameObject.SetActive(true);

		// Init Today
		if (today)
		{
			todayIcon.SetActive(true);
		}
		else
		{
			todayIcon.SetActive(false);
		}

		// Init Reward
		if (PriveLio.DailyReward.HasRecivedReward(day))
		{
			checkIcon.SetActive(true);
		}
		else
		{
			checkIcon.SetActive(false);
		}
	}

	public void GainReward(bool isDouble, Action<Vector3> callback)
	{
		StartCoroutine(CoGainReward(isDouble, callback));
	}

	/// <summary>
	/// Coins are paid only after the 0.1 s and 1 s waits. A doubled claim pays twice the tile
	/// value, so day 3 pays 2 × 60 = 120.
	/// </summary>
	private IEnumerator CoGainReward(bool isDouble, Action<Vector3> callback)
	{
		coinText.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		checkIcon.SetActive(true);
		checkIcon.FadeIn(1f, 1f, null);
		yield return new WaitForSeconds(1.0f);
		if (isDouble)
		{
			PriveLio.Wallet.Gain("coin", coinValue * 2, null);
		}
		else
		{
			PriveLio.Wallet.Gain("coin", coinValue, null);
		}
		PriveLio.DailyReward.MarkTodayReward();

		if (callback != null)
			callback(coinIcon.transform.position);

		yield return null;
	}

	private int GetCoinCount(int day)
	{
		// Day 별 코인 갯수
		int coinCount = 0;

		// Any day outside 1 to 7 matches no case and gives 0 coins.
		switch (day)
		{
			case 1: coinCount = 40; break;
			case 2: coinCount = 50; break;
			case 3: coinCount = 60; break;

			case 4: coinCount = 70; break;
			case 5: coinCount = 80; break;
			case 6: coinCount = 100; break;

			case 7: coinCount = 150; break;
		}

		return coinCount;
	}
}
