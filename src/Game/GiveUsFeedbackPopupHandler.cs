/*
 * Asks the player for feedback. Send opens feedback through Share.SendFeedback and closes with
 * true. No Thanks, the close button and escape close with false, so the opener can tell from the
 * result whether feedback was sent. Escape closes without the button sound.
 */
using PriveLio;
using BMCommon;
using UnityEngine;

public class GiveUsFeedbackPopupHandler : MonoBehaviour, IPopupWnd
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

	private void OnClickSend()
	{
		BMSoundHelper.Play("button", false);
		Share.SendFeedback();
		Scene.ClosePopup("GiveUsFeedbackPopup", true);
	}

	private void OnClickNoThanks()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("GiveUsFeedbackPopup", false);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("GiveUsFeedbackPopup", false);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("GiveUsFeedbackPopup", false);
	}
}
