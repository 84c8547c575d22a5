using UnityEngine;
using System;
using PriveLio;
using PriveLio.UI;
using TMPro;

/// <summary>
/// Popup showing the app version. Opening it records that version so the popup is not offered again
/// for it.
/// </summary>
public class UpdatePopupHandler : MonoBehaviour, IPopupWnd {
	[SerializeField]
	Camera cam = null;
	[SerializeField]
	GameObject curtain = null;
    
    public TextMeshPro versionText = null;

	public void DoDataExchange () {
	}

	public void OnEnterPopup (object param) {
		BMSoundHelper.Play ("pop_up", false, 1.0f);

        versionText.text = string.Format ("v{0}", NativeInterface.GetBundleVersion());

        SetUpdatePopupVersion ();
	}

	public void OnLeavePopup () {
		BMSoundHelper.Play ("pop_down", false, 1.0f);
	}

	void OnClickClose () {
		BMSoundHelper.Play ("button", false, 1.0f);
        Scene.ClosePopup ("UpdatePopup");
	}

    void OnEscape () {
        Scene.ClosePopup ("UpdatePopup");
    }

    private void SetUpdatePopupVersion () {
        string currentVersion = GetComparableVersion ();
        if (currentVersion != null && currentVersion != string.Empty) {
            int intCurrentVersion = Convert.ToInt32 (currentVersion);
            PlayerPrefs.SetInt ("SavedUpdatePopupVersion", intCurrentVersion);
        }
    }

    // Each part is padded to two digits and the dots removed, so the version compares as an
    // integer, e.g. "1.2.3" becomes 10203 and "1.0.10" 10010.
    private static string GetComparableVersion () {
        return string.Concat (Array.ConvertAll (PriveLio.NativeInterface.GetBundleVersion ().Split ('.'), part => part.PadLeft (2, '0')));
    }

    /// <summary>
    /// True when the bundle version, as an integer of two-digit parts, is greater than the one last
    /// saved.
    /// </summary>
    public static bool IsAvailableUpdatePopup () {
        string currentVersion = GetComparableVersion ();
        
        // 초기 실행 플래그값은 savedVersion은 없어야 하고 lastPlayed도 없어야함 그래서 if 하나로 처리 가능
        if (!PlayerPrefs.HasKey ("lastPlayed") && !PlayerPrefs.HasKey ("SavedUpdatePopupVersion")) {
            // 첫 실행일때는 아무것도 없기때문에 이때 팝업을 방지하기 위해 먼저 저장
            if (currentVersion != null && currentVersion != string.Empty) {
                int intCurrentVersion = Convert.ToInt32 (currentVersion);
                PlayerPrefs.SetInt ("SavedUpdatePopupVersion", intCurrentVersion);
            }
            return false;
        } else {
            // When only "lastPlayed" exists, saved is 0, so any non-empty version shows the popup.
            int intSavedVersion = PlayerPrefs.GetInt ("SavedUpdatePopupVersion", 0);
            if (currentVersion != null && currentVersion != string.Empty) {
                int intCurrentVersion = Convert.ToInt32 (currentVersion);
                return intCurrentVersion > intSavedVersion;
            } else {
                return false;
            }
        }
    }
}
