/*
 * Asks for a store rating. Sure opens the store page, records RatedUs = 1 and closes with true. No
 * Thanks, the close button and escape close with false.
 */
using PriveLio;
using UnityEngine;

public class RateUsPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	//------------------------------------------------------------------
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		BMSoundHelper.Play("pop_up", false);
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);
	}

	private void OnClickSure()
	{
		BMSoundHelper.Play("button", false);

		Store.UncleBill.OpenStore(null, true);
		// The flag is written out at once, before the popup closes, so it persists even though the
		// player is sent off to the store.
		PlayerPrefs.SetInt("RatedUs", 1);
		PlayerPrefs.Save();

		Scene.ClosePopup("RateUsPopup", true);
	}

	private void OnClickNoThanks()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("RateUsPopup", false);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("RateUsPopup", false);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("RateUsPopup", false);
	}
}
