/*
 * Exit confirmation. Quit asks the native layer to end the app and then closes the popup. Keep,
 * the close button and escape only close it.
 */
using PriveLio;
using UnityEngine;
using System;
using BMCommon;

public class QuitPopupHandler : MonoBehaviour, IPopupWnd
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

	private void OnClickKeep()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("QuitPopup");
	}

	private void OnClickQuit()
	{
		BMSoundHelper.Play("button", false);

		// ClosePopup still runs after the quit request, so the popup is dismissed whatever the
		// native call does next.
		NativeInterface.ApplicationQuit();

		Scene.ClosePopup("QuitPopup");
	}

	private void OnClickClose()
    {
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("QuitPopup");
	}

	private void OnEscape()
	{
		Scene.ClosePopup("QuitPopup");
	}
}
