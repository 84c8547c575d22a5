/*
 * Pause menu shown during play. It reports how it was closed through PAUSE_CLOSE_TYPE and toggles
 * sound effects and music. Home and Level also end the stage analytics event as not cleared before
 * closing. Close and escape only resume. On enter, both sound icons are synced to the current
 * flags.
 */
using PriveLio;
using UnityEngine;
using BMCommon;

public class PausePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dSprite bgmIcon;
	public tk2dSprite sfxIcon;

	/// <summary>
	/// Passed as the close result, so the opener can go home, go to level select or resume.
	/// </summary>
	public enum PAUSE_CLOSE_TYPE
	{
		HOME,
		LEVEL,
		CLOSE
	}

	//------------------------------------------------------------------
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		BMSoundHelper.Play("pop_up", false);
		SetPausePopup();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);
	}

	private void OnClickHome()
	{
		BMSoundHelper.Play("button", false);
		DWATTHelper.endStageEvent(false, 0);
		Scene.ClosePopup("PausePopup", PAUSE_CLOSE_TYPE.HOME);
	}

	private void OnClickLevel()
	{
		BMSoundHelper.Play("button", false);
		DWATTHelper.endStageEvent(false, 0);
		Scene.ClosePopup("PausePopup", PAUSE_CLOSE_TYPE.LEVEL);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("PausePopup", PAUSE_CLOSE_TYPE.CLOSE);
	}

	private void OnClickSFX()
	{
		BMSoundHelper.Play("button", false);
		// The stored flag is flipped and then the icon is redrawn from it.
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		SetSFX(BMSoundHelper.EnableSFX);
	}

	private void OnClickBGM()
	{
		BMSoundHelper.Play("button", false);
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		SetBGM(BMSoundHelper.EnableBGM);
	}

	private void SetPausePopup()
	{
		SetSFX(BMSoundHelper.EnableSFX);
		SetBGM(BMSoundHelper.EnableBGM);
	}

	private void SetSFX(bool isActive)
	{
		if (isActive)
			sfxIcon.spriteName = "icon_sfx_on";
		else
			sfxIcon.spriteName = "icon_sfx_off";
	}

	private void SetBGM(bool isActive)
	{
		if (isActive)
		{
			bgmIcon.spriteName = "icon_bgm_on";

			// play_bgm is started only when it is not already playing, and stopped only when it is
			// playing, so toggling never restarts a running track.
			if (!BMSoundHelper.IsPlaying("play_bgm"))
			{
				BMSoundHelper.PlayBGM("play_bgm", 0, true, true);
			}
		}
		else
		{
			bgmIcon.spriteName = "icon_bgm_off";

			if (BMSoundHelper.IsPlaying("play_bgm"))
			{
				BMSoundHelper.StopBGM(0, true, 0.5f);
			}
		}
	}

	//------------------------ 탭 관련 코드 ------------------------------
	private void OnClickTabButton(tk2dUIItem item)
	{
		BMSoundHelper.Play("button", false);

		// In tab mode the tab button's Icon child is shown with icon_more, otherwise it is hidden.
		if (Director.isTabMode)
		{
			item.transform.Find("Icon").gameObject.SetActive(true);
			item.transform.Find("Icon").GetComponent<tk2dSprite>().spriteName = "icon_more";
		}
		else
		{
			item.transform.Find("Icon").gameObject.SetActive(false);
		}
	}
	//------------------------ 탭 관련 코드 ------------------------------

	private void OnEscape()
	{
		Scene.ClosePopup("PausePopup", PAUSE_CLOSE_TYPE.CLOSE);
	}
}
