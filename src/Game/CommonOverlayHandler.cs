/*
 * Drives the shared heads-up overlay. On each enter it reads the boxed overlay type, refreshes the
 * coin display and switches on the controls for that screen. On leave it hides every control and
 * stops the offer countdown. Button handlers play a click sound and then change scene or open
 * popups, and the close callbacks route on what the store or pause popup reports. The type field
 * ties these together, since back navigation, gift-event removal and the visible controls all
 * depend on it, while UpdateCoin and RefreshSpecialOfferButton are invoked by name from the
 * popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio.UI;

using PriveLio;

using TMPro;
using UnityEngine;

public class CommonOverlayHandler : MonoBehaviour, IUIOverlay {
	public enum OVERLAY_TYPE {
		MAIN,
        PLAY,
		PACKAGE,
        LEVEL,
        COLLECTION
	}

	[SerializeField]
	Camera cam = null;
	[SerializeField]
	GameObject curtain = null;

	public TextMeshPro levelText = null;
	public TextMeshPro starText = null;
	public TextMeshPro coinText = null;
    public TextMeshPro specialOfferTimeText = null;

	public GameObject coinInfo = null;
	public GameObject starInfo = null;
	public GameObject pauseButton = null;
	public GameObject backButton = null;
    public GameObject collectionButton = null;
    public GameObject settingButton = null;
	public GameObject contactButton = null;
    public GameObject mainSceneCollectionButton = null;
    public GameObject storeButton = null;
    public GameObject specialOfferButton = null;

	public Coin coin = null;

	/// <summary>
	/// Last type passed to OnEnterUIOverlay. TurnOffAll and OnClickBack read it, so it must still
	/// hold the previous screen's value when TurnOffAll runs; before any enter it is MAIN, the
	/// first enum member.
	/// </summary>
	private OVERLAY_TYPE type;

    /// <summary>
    /// Handle of the running countdown, kept so it can be stopped before a new one starts or when
    /// the overlay is left.
    /// </summary>
    private Coroutine specialOfferTimerRoutine = null;

	/// <summary>
	/// Hides every control at load so only what a later enter turns on is visible; type is still
	/// MAIN here, so no gift handler is removed.
	/// </summary>
	void Awake () {
		TurnOffAll ();
	}

	void Start () {
	}
	
	void Update () {
	}

	/// <summary>
	/// param must box an OVERLAY_TYPE, and a null throws on the cast. Nothing is hidden here, so
	/// the controls shown rely on an earlier TurnOffAll from Awake or OnLeaveUIOverlay.
	/// </summary>
	public void OnEnterUIOverlay (object param) {
		type = (OVERLAY_TYPE)param;
		// Redraws the coin count without animation before any branch runs, so every type shows the
		// current balance.
		coin.UpdateCoin (false);
		if (type == OVERLAY_TYPE.PLAY) {
			SetPlayOverlay ();
		} else if (type == OVERLAY_TYPE.PACKAGE) {
			SetPackageOverlay ();
		} else if (type == OVERLAY_TYPE.LEVEL) {
			SetLevelOverlay ();
		} else if (type == OVERLAY_TYPE.MAIN) {
            SetMainOverlay ();
        } else if (type == OVERLAY_TYPE.COLLECTION) {
            SetCollectionOverlay ();
        } else {
		}
	}

	/// <summary>
	/// Hides controls before the next enter replaces type, which lets TurnOffAll still see
	/// COLLECTION and drop the gift handler.
	/// </summary>
	public void OnLeaveUIOverlay () {
		TurnOffAll ();
		StopSpecialOfferTimer ();
	}

	public void DoDataExchange () {
	}
	
	void OnClickCoinMore () {
		BMSoundHelper.Play ("button", false, 1.0f);

        // Logs the coin button and the current scene name as the store source; OnClickStore logs
        // the same event with a different source label.
        DWATTHelper.logEvent("StoreSource", "CoinButton", Scene.CurrentScene().name);
        Scene.ShowPopup ("StorePopup", null, OnCloseStorePopup);
    }

    void OnClickPause () {
		BMSoundHelper.Play ("button", false, 1.0f);

		Scene.ShowPopup ("PausePopup", null, OnClosePausePopup);
	}

	/// <summary>
	/// Back goes one fixed step up, package to main and level to package, while collection returns
	/// to whatever scene came before; other types do nothing.
	/// </summary>
	void OnClickBack () {
		BMSoundHelper.Play ("button", false, 1.0f);
		if (type == OVERLAY_TYPE.PACKAGE) {
			Scene.ChangeTo ("MainScene");
		} else if (type == OVERLAY_TYPE.LEVEL) {
			Scene.ChangeTo ("PackageScene");
		} else if (type == OVERLAY_TYPE.COLLECTION) {
			Scene.Back ();
		}
	}

    void OnClickCollection () {
        BMSoundHelper.Play ("button", false, 1.0f);
        Scene.ChangeTo ("CollectionScene");
    }

    void OnClickSetting () {
        BMSoundHelper.Play ("button", false, 1.0f);
        Scene.ShowPopup ("SettingPopup");
    }

	void OnClickContact () {
		BMSoundHelper.Play ("button", false, 1.0f);
		
        BMCommon.Share.SendFeedback();
	}

    void OnClickStore () {
        BMSoundHelper.Play ("button", false, 1.0f);
        DWATTHelper.logEvent("StoreSource", "StoreButton", Scene.CurrentScene().name);
        Scene.ShowPopup ( "StorePopup", null, OnCloseStorePopup );
    }

    void OnClickSpecialOffer () {
        BMSoundHelper.Play ("button", false, 1.0f);
        Scene.ShowPopup ( "SpecialOfferPopup" );

    }

	public void UpdateCoin (bool isAnimation) {
		coin.UpdateCoin (isAnimation);
	}

	void SetPlayOverlay () {
		coinInfo.SetActive (true);
		coin.EnablePlusButton ();
        levelText.gameObject.SetActive (true);
        SetLevelText ();
		pauseButton.SetActive (true);
	}

	void SetPackageOverlay () {
		coinInfo.SetActive (true);
		coin.EnablePlusButton ();
		starInfo.SetActive (true);
		// Stars are totalled over all packages each time, so an empty list shows 0. The n0 format
		// adds group separators by culture, e.g. 12345 becomes 12,345 in en-US.
		int totalStar = 0;
		Data.Package[] packages = DataContainer<Data.Root>.Data.packages;
		for (int i = 0; i < packages.Length; ++i) {
			totalStar += packages [i].StarCount;
		}
		starText.text = string.Format ("{0:n0}", totalStar);
		backButton.SetActive (true);
        collectionButton.SetActive (true);
        RefreshCollectionButton ();
	}

	void SetLevelOverlay () {
		coinInfo.SetActive (true);
		coin.EnablePlusButton ();
		backButton.SetActive (true);
        collectionButton.SetActive (true);
        RefreshCollectionButton ();
	}

    void SetMainOverlay () {
        coinInfo.SetActive (true);
        coin.EnablePlusButton ();
        settingButton.SetActive (true);
        storeButton.SetActive (true);
        mainSceneCollectionButton.SetActive (true);

        // The New marker is a child object named New; Transform.Find returns null if it is absent,
        // which would throw here.
        if (IsNewCollection ()) {
            mainSceneCollectionButton.transform.Find ("New").gameObject.SetActive (true);
        } else {
            mainSceneCollectionButton.transform.Find ("New").gameObject.SetActive (false);
        }

        // Stopping first keeps at most one countdown running when the main overlay is entered
        // again; if no offer is available the button stays hidden from TurnOffAll.
        if (IsAvailableSpecialOffer ()) {
            specialOfferButton.SetActive (true);
            StopSpecialOfferTimer ();
            specialOfferTimerRoutine = StartCoroutine (CoSpecialOfferTimer());
        }
    }

    void SetCollectionOverlay () {

        // The event is static, so this handler stays attached until TurnOffAll removes it while
        // type is still COLLECTION.
        CollectionItem.OnGainGift += OnGainedGift;
        coinInfo.SetActive (true);
        coin.DisablePlusButton ();
        backButton.SetActive (true);
    }

	void TurnOffAll () {
        if (type == OVERLAY_TYPE.COLLECTION) {
            CollectionItem.OnGainGift -= OnGainedGift;
        }
        levelText.gameObject.SetActive (false);
		pauseButton.SetActive (false);
		starInfo.SetActive (false);
		coinInfo.SetActive (false);
		backButton.SetActive (false);
        collectionButton.SetActive (false);
        settingButton.SetActive (false);
		contactButton.SetActive (false);
        storeButton.SetActive (false);
        specialOfferButton.SetActive (false);
        mainSceneCollectionButton.SetActive (false);
	}

    private void StopSpecialOfferTimer () {
        if (specialOfferTimerRoutine != null) {
            StopCoroutine (specialOfferTimerRoutine);
            specialOfferTimerRoutine = null;
        }
    }

    /// <summary>
    /// Recomputes the remaining time every second, folding days into the hour field, so 2 days 5 h
    /// 7 m 9 s shows 53:07:09. Once every component is zero or below it shows zeros and hides the
    /// button itself.
    /// </summary>
    private IEnumerator CoSpecialOfferTimer() {
        TimeSpan remainTime = CommonFunc.SpecialOfferSaleEndTime - DateTime.Now;

        while (remainTime.Seconds > 0 || remainTime.Minutes > 0 || remainTime.Hours > 0 || remainTime.Days > 0) {
            remainTime = CommonFunc.SpecialOfferSaleEndTime - DateTime.Now;
            specialOfferTimeText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours + remainTime.Days * 24, remainTime.Minutes, remainTime.Seconds);
            yield return new WaitForSeconds (1f);
        }

        specialOfferTimeText.text = string.Format ("00:00:00");
        specialOfferButton.SetActive (false);
    }

    public Vector3 GetCoinGlobalPos () {
        Transform coinIconTransform = coinInfo.transform.Find ("Icon");
        Vector3 screenPos = cam.WorldToScreenPoint (coinIconTransform.position);
        return cam.ScreenToWorldPoint (screenPos);
    }

    public void SetLevelText () {
        // currentLevel.index is zero-based here, so index 0 shows Level 1.
        levelText.text = string.Format ("Level {0}", DataContainer<Data.Root>.Data.currentLevel.index + 1);
    }

    /// <summary>
    /// True as soon as one cleared package has not yet shown its collection scene or not given its
    /// reward; uncleared packages are ignored and an empty list gives false.
    /// </summary>
    private bool IsNewCollection () {
        bool isNewCollection = false;
        Data.Package[] packages = DataContainer<Data.Root>.Data.packages;

        for (int i = 0; i < packages.Length; ++i) {
            Data.Package pack = packages [i];
            if (pack.record.Cleared) {
                if (!pack.record.ShownCollectionScene || !pack.record.IsRewared) {
                    isNewCollection = true;
                    break;
                }
            }
        }

        return isNewCollection;
    }

    public void RefreshCollectionButton () {
        if (IsNewCollection ()) {
            collectionButton.transform.Find ("New").gameObject.SetActive (true);
        } else {
            collectionButton.transform.Find ("New").gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// This only ever hides the button and stops its timer; the button is shown again only in
    /// SetMainOverlay.
    /// </summary>
    public void RefreshSpecialOfferButton () {
        if (!IsAvailableSpecialOffer ()) {
            StopSpecialOfferTimer ();
            specialOfferButton.SetActive (false);
        }
    }

    /// <summary>
    /// Static, so it can be checked without an overlay instance. All three must hold: the
    /// SpecialOfferOpened key exists whatever its value, SpecialOfferGot is not 1, and the sale end
    /// time is strictly later than now.
    /// </summary>
    public static bool IsAvailableSpecialOffer () {
        if (!PlayerPrefs.HasKey ("SpecialOfferOpened")) {
            return false;
        }

        int getSpecialOffer = PlayerPrefs.GetInt ("SpecialOfferGot", 0);
        if (getSpecialOffer == 1) {
            return false;
        }
        
        int result = DateTime.Compare (CommonFunc.SpecialOfferSaleEndTime, DateTime.Now);
        if (result <= 0) {
            return false;
        }

        return true;
    }

    #region Popup Close Callback

    /// <summary>
    /// StorePopupHandler.buyItem is set by any completed store purchase; the coins prompt opens
    /// only when nothing was bought and a store reward ad is available.
    /// </summary>
    void OnCloseStorePopup (object obj) {
        if (!StorePopupHandler.buyItem && RewardVideoAds.IsAvailableStoreRewardAds ()) {
            Scene.ShowPopup ("NeedCoinsPopup");
        }
    }

    void OnClosePausePopup (object obj) {
        // The pause popup reports how it was closed; home and level change scene, and any other
        // value leaves the scene as it is.
        PausePopupHandler.PAUSE_CLOSE_TYPE closeType = (PausePopupHandler.PAUSE_CLOSE_TYPE)obj;
        if (closeType == PausePopupHandler.PAUSE_CLOSE_TYPE.HOME) {
            Scene.ChangeTo ("MainScene");
        } else if ( closeType == PausePopupHandler.PAUSE_CLOSE_TYPE.LEVEL ) {
			Scene.ChangeTo( "LevelScene" );
        } else {
            // Nothing
        }
    }

    /// <summary>
    /// The gift position is in the scene camera's world space; passing it through screen space into
    /// this overlay camera starts the coin animation where the gift appears on screen.
    /// </summary>
    void OnGainedGift (Vector3 pos) {
        Vector3 screenPos = Scene.SceneCamera.WorldToScreenPoint (pos);
        Vector3 iconPos = cam.ScreenToWorldPoint (screenPos);
        coin.GainAnimation (iconPos, 1f);
    }
    #endregion
}
