using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The coin counter of a screen: it shows the wallet's coins, and its plus button opens the store
/// where the screen allows it.
/// </summary>
public class Coin : MonoBehaviour {
	public TextMeshPro coinText;
	public GameObject plusButton;

	public void UpdateCoin(bool isAnimation) {
		coinText.text = string.Format("{0:n0}", PriveLio.Wallet.GetItemCount("coin"));
	}

	public void EnablePlusButton() {
		plusButton.SetActive(true);
	}

	public void DisablePlusButton() {
		plusButton.SetActive(false);
	}

	/// <summary>
	/// Coins fly from the given place to the counter for the given time; then the counter shows the
	/// wallet and the callback runs.
	/// </summary>
	public void GainAnimation(Vector3 from, float time, bool updateCoin = true, Action callback = null) {
		StartCoroutine(CoGainAnimation(time, updateCoin, callback));
	}

	IEnumerator CoGainAnimation(float time, bool updateCoin, Action callback) {
		yield return new WaitForSeconds(time);
		if (updateCoin) {
			UpdateCoin(false);
		}
		if (callback != null) {
			callback();
		}
	}
}
