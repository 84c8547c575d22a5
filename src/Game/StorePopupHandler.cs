/*
 * Builds the store list from the shop catalogue each time the popup opens and returns the rows to
 * the pool when it closes. Rows are stacked downward, skipping the special offer and an ad-free
 * item that is already owned. While the popup is open it listens to StoreItem purchase events to
 * animate coins, rebuild the list and set the static buyItem flag, which CommonOverlayHandler
 * reads after the store closes. Restore asks the store for past purchases, grants non-consumable
 * ones the wallet lacks and rebuilds the list.
 */
using System;
using PriveLio.UI;
using System.Collections.Generic;
using UnityEngine;

using PriveLio;

public class StorePopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    Camera cam = null;
    [SerializeField]
    GameObject curtain = null;
    
    public tk2dUIScrollableArea scroll = null;
    public GameObject contents = null;

    public Coin coin = null;

    /// <summary>
    /// Rows currently shown. Their count sets each new row's position and the scroll length, so the
    /// list must be emptied before rebuilding.
    /// </summary>
    List<StoreItem> storeItems = new List<StoreItem> ();

    /// <summary>
    /// Static and shared: set on any completed purchase and read by CommonOverlayHandler's store
    /// close callback.
    /// </summary>
    static public bool buyItem = false;

    public void DoDataExchange () {
    }

    public void OnEnterPopup (object param) {
        BMSoundHelper.Play ("pop_up", false, 1.0f);

        MakeStoreItems ();
        
        coin.UpdateCoin (false);
        coin.DisablePlusButton ();
        
        // The event is static, so OnLeavePopup removes this handler; each enter must be matched by
        // a leave.
        StoreItem.OnCompleteBuy += OnCompleteItemBuy;
    }

    public void OnLeavePopup () {
        BMSoundHelper.Play ("pop_down", false, 1.0f);

        ClearItems ();
        
        StoreItem.OnCompleteBuy -= OnCompleteItemBuy;
    }

    void MakeStoreItems () {
        ShopItem[] allItems = Store.UncleBill.shopItems;
        // Rows start at y 5.0 and step down by 2.04, so the third shown row sits at 5.0 - 2 × 2.04
        // = 0.92, and six rows give a scroll length of 12.24.
        float topPos = 5.0f;
        float interval = 2.04f;
        
        for (int i=0; i<allItems.Length; i++) {
            if (allItems [i].id == "specialoffer")
                continue;
                
            if (allItems [i].id == "adsfree" && Wallet.GetItemCount ("adsfree") > 0) {
                continue;
            }
                
            StoreItem si = BMPool.GetItem<StoreItem> ("StoreItem", contents.transform);
            // Position uses the count of rows made so far, so a skipped item leaves no gap.
            si.transform.localPosition = new Vector3 (0.0f, topPos - storeItems.Count * interval, -0.3f);
            si.InitStoreItem (allItems [i]);
            storeItems.Add (si);
        }
        
        scroll.ContentLength = interval * storeItems.Count;
    }

#region Button Event
    void OnClickRestore () {
        BMSoundHelper.Play ("button", false, 1.0f);

        Scene.Lock ("Loading");

        // 구매 내역 가져오기
        Store.UncleBill.RestoreAllPurchases ((items) => {
            Scene.Unlock ();
            if (items != null) {
                foreach (string item in items) {
                    ShopItem targetItem = Store.UncleBill.GetShopItemByPriceID (item);
                    if (targetItem != null && !targetItem.consumable) {

                        // Ownership is judged from the first reward only, but Wallet.Gain receives
                        // the whole shop item.
                        ShopItem.Package pkg = targetItem.rewards [0];
                        InventoryItem ownedItem = Wallet.Get (pkg.itemId);
                        // 목록에만 있고 실제 아이템은 없을때 갱신
                        if (ownedItem == null || ownedItem.count == 0) {
                            Wallet.Gain (targetItem, "restore");
                            Wallet.Save ();
                        }
                    } else {
                        Debug.Log ("UncleBill.UpdateInventory Skipping Item : " + item);
                    }
                }

                // The list is rebuilt so a restored ad-free item drops out; the Restored flag
                // below is set even when no list came back.
                ClearItems ();
                MakeStoreItems ();
            }
            PlayerPrefs.SetInt ("PriveLioPlatform.UncleBill.Restored", 1);
        });
    }

    void OnClickClose () {
        BMSoundHelper.Play ("button", false, 1.0f);

        Scene.SendMessage<CommonOverlayHandler> ("UpdateCoin", false);
        Scene.ClosePopup ("StorePopup");
    }

#endregion

#region Internal Function
    void OnCompleteItemBuy (string itemId, Vector3 coinIconPos) {
        buyItem = true;

        // Any id containing coin plays the gain animation from the position passed with the event,
        // and buying adsfree rebuilds the list without that row.
        if (itemId.Contains ("coin")) {
            coin.GainAnimation (coinIconPos, 1.0f, true);
        }
        if (itemId == "adsfree") {
            ClearItems ();
            MakeStoreItems ();
        }
    }

    void OnEscape () {
        // The overlay coin count is refreshed before closing, as OnClickClose does.
        Scene.SendMessage<CommonOverlayHandler> ("UpdateCoin", false);
        Scene.ClosePopup ("StorePopup");
    }

    /// <summary>
    /// Returns each row to the pool, then empties the list; without the Clear, rebuilt rows would
    /// be placed below the old ones.
    /// </summary>
    void ClearItems () {
        for (int i=0; i<storeItems.Count; ++i) {
            BMPool.Abandon (storeItems [i].gameObject);
        }
        storeItems.Clear ();
    }
#endregion

}
