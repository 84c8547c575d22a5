/*
 * Asks whether the player is enjoying the game. Love It closes with true, while Not Really, the
 * close button and escape close with false, and the opener receives that result. Escape skips the
 * click sound that the buttons play.
 */
using PriveLio;
using BMCommon;
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IPopupWnd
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

	private void OnClickLoveIt()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("HavingFunPopup", true);
	}

	private void OnClickNotReally()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("HavingFunPopup", false);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("HavingFunPopup", false);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("HavingFunPopup", false);
	}
}
