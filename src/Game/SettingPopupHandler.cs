/*
 * Settings popup for notifications, sound effects, music, support feedback and the privacy notice.
 * On enter, SetSettingPopup syncs every control from its stored value. The notification flag lives
 * in PlayerPrefs, and toggling it either registers the daily alarm or unregisters all alarms. The
 * privacy notice button is shown only when BMGDPR.IsEU reports true.
 */
using PriveLio;
using UnityEngine;
using BMCommon;

public class SettingPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dSprite bgmIcon;
	public tk2dSprite sfxIcon;
	public GameObject checkIcon;
	public GameObject privacyPolicyNoticeButton;

	/// <summary>
	/// A missing key reads as 1, so notifications are on at first run. The setter writes out
	/// immediately.
	/// </summary>
	public static bool EnableNotification
	{
		get
		{
			return PlayerPrefs.GetInt("CSH_NOTIFICATION", 1) != 0;
		}

		set
		{
			PlayerPrefs.SetInt("CSH_NOTIFICATION", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	//------------------------------------------------------------------
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(System.Object param)
	{
		BMSoundHelper.Play("pop_up", false);
		SetSettingPopup();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down", false);
	}

	private void OnClickSupport()
	{
		BMSoundHelper.Play("button", false);

		Share.SendFeedback();
	}

	private void OnClickNotification()
	{
		BMSoundHelper.Play("button", false);
		EnableNotification = !EnableNotification;
		SetNotification(EnableNotification);
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button", false);
		Scene.ClosePopup("SettingPopup");
	}

	private void OnClickSFX()
	{
		BMSoundHelper.Play("button", false);
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		SetSFX(BMSoundHelper.EnableSFX);
	}

	private void OnClickBGM()
	{
		BMSoundHelper.Play("button", false);
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		SetBGM(BMSoundHelper.EnableBGM);
	}

	private void SetSettingPopup()
	{
		SetNotification(EnableNotification);
		SetSFX(BMSoundHelper.EnableSFX);
		SetBGM(BMSoundHelper.EnableBGM);
		SetPrivacyPolicyNotice();
	}

	private void SetPrivacyPolicyNotice()
    {
		if(BMGDPR.IsEU())
        {
			privacyPolicyNoticeButton.SetActive(true);
        }
        else
        {
			privacyPolicyNoticeButton.SetActive(false);
		}
    }


	/// <summary>
	/// Because this also runs on every open, an enabled flag re-registers the daily alarm each time
	/// the popup is shown.
	/// </summary>
	private void SetNotification(bool isActive)
	{
		checkIcon.SetActive(EnableNotification);

		if (EnableNotification)
		{
			CSHAlarm.RegisterDailyAlarm2();
		}
		else
		{
			CSHAlarm.UnregisterAll();
		}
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
		// Turning music on starts main_bgm when it is not already playing. Turning it off here
		// changes only the icon.
		if (isActive)
		{
			bgmIcon.spriteName = "icon_bgm_on";
			if(!BMSoundHelper.IsPlaying("main_bgm"))
            {
				BMSoundHelper.PlayBGM("main_bgm", 0, true, true);
			}
		}
		else
		{
			bgmIcon.spriteName = "icon_bgm_off";
		}
	}

	private void OnEscape()
	{
		Scene.ClosePopup("SettingPopup");
	}

	private void OnClickPrivacyPolicyNotice(tk2dUIItem item)
    {
		BMSoundHelper.Play("button", false);
		Share.ShowPrivacyPolicyNotice();
	}
}
