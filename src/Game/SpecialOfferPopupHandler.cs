/*
 * Shows the one-time special offer with a live countdown and buys it through the store. Entering
 * re-enables the buy button and starts the timer, which closes the popup itself when the sale
 * ends, and leaving stops the timer. A purchase locks the scene until the store answers. On
 * success it grants the rewards and records the offer as bought so the overlay check treats it as
 * gone, and the popup closes on success or failure.
 */
using System;
using System.Collections;
using PriveLio;
using PriveLio.UI;
using TMPro;

using UnityEngine;

public class SpecialOfferPopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    Camera cam = null;
    [SerializeField]
    GameObject curtain = null;
    
    public TextMeshPro timeText = null;
    public GameObject getButton = null;

    Coroutine timerRoutine = null;

    public void DoDataExchange () {
    }

    public void OnEnterPopup (object param) {
        BMSoundHelper.Play ("pop_up", false, 1.0f);

        // OnClickGet disables this collider to block repeat taps during a purchase, so each
        // opening must turn it back on.
        getButton.GetComponent<Collider> ().enabled = true;
        timerRoutine = StartCoroutine(CoSpecialOfferTimer());
    }

    public void OnLeavePopup () {
        BMSoundHelper.Play ("pop_down", false, 1.0f);

        if (timerRoutine != null) {
            StopCoroutine(timerRoutine);
            timerRoutine = null;
        }
    }

    void OnClickClose () {
        BMSoundHelper.Play ("button", false, 1.0f);
        Scene.ClosePopup ("SpecialOfferPopup");
    }

    void OnClickGet() {
        BMSoundHelper.Play ("button", false, 1.0f);
        getButton.GetComponent<Collider> ().enabled = false;

        ShopItem item = Store.UncleBill.GetShopItemByID ("specialoffer");

        Scene.Lock ("Loading...");
        // The callback runs once the store answers; Scene.Unlock comes first so the scene is
        // released on both outcomes.
        Store.UncleBill.AskForBuy (item.GetPriceID(), item.consumable, (success) => {
            Scene.Unlock ();

            if (success) {
                // 보상 지급 
                for (int i=0; i < item.rewards.Length; ++i) {
                    Wallet.Gain (item.rewards [i].itemId, item.rewards [i].count, "iap"); 
                    Wallet.Save ();
                }
                // A bought offer also turns off banner ads if they are showing.
                if (BannerAnchor.BannerActive) {
                    BannerAnchor.BannerActive = false;
                    AdManager.Stop ();
                }
                
                Scene.SendMessage<CommonOverlayHandler> ("UpdateCoin", false);
                
                // Setting SpecialOfferGot to 1 makes CommonOverlayHandler.IsAvailableSpecialOffer
                // false from now on. The refresh below then hides the main scene button and stops
                // its countdown.
                PlayerPrefs.SetInt ("SpecialOfferGot", 1);
                PlayerPrefs.Save ();

                if (Scene.CurrentScene().name == "MainScene") {
                    Scene.SendMessage<CommonOverlayHandler> ("RefreshSpecialOfferButton");
                }

                Scene.ClosePopup ("SpecialOfferPopup");

            } else {
                Scene.ClosePopup ("SpecialOfferPopup");
            }
        });
    }

    IEnumerator CoSpecialOfferTimer() {

        // Days are added back as hours below, so 1 day 2 h 3 m 4 s shows "26:03:04".
        TimeSpan remainTime = CommonFunc.SpecialOfferSaleEndTime - DateTime.Now;

        // The loop ends when days, hours, minutes and seconds are all zero or negative, so an end
        // time already past closes the popup at once.
        while (remainTime.Seconds > 0 || remainTime.Minutes > 0 || remainTime.Hours > 0 || remainTime.Days > 0) {
            remainTime = CommonFunc.SpecialOfferSaleEndTime - DateTime.Now;
            timeText.text = string.Format ("{0:D2}:{1:D2}:{2:D2} left", remainTime.Hours + remainTime.Days * 24, remainTime.Minutes, remainTime.Seconds);
            yield return new WaitForSeconds (1f);
        }

        timeText.text = string.Format ("00:00:00 left");
        Scene.ClosePopup ("SpecialOfferPopup");
    }

    /// <summary>
    /// Escape closes without the click sound that OnClickClose plays.
    /// </summary>
    void OnEscape () {
        Scene.ClosePopup ("SpecialOfferPopup");
    }
}
