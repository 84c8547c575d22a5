/*
 * Shows one collection slot: an empty "coming soon" slot for a null pack, the pack's silhouette
 * until it is cleared, and after that the full image, a one-time "new" badge and a coin gift.
 * Claiming the gift pays coins by pack id, marks the reward in the pack's record, saves it and
 * raises OnGainGift. InitCollectionItem must run with a non-null pack before the gift handler,
 * since that handler reads the stored package.
 */
using System;
using UnityEngine;
using TMPro;

public class CollectionItem : BMRecycler
{
    public tk2dSprite collectionImage;
    public tk2dSprite silhouetteImage;
    public TextMeshPro titleText;
    public GameObject newBadge;
    public GameObject bg;
    public GameObject comingSoon;
    public GameObject gift;

    /// <summary>
    /// Raised with the gift's world position once coins have been paid. It is checked for null
    /// because it may have no subscribers.
    /// </summary>
    public static Action<Vector3> OnGainGift;

    /// <summary>
    /// Set only by InitCollectionItem for a non-null pack; the gift handler and GetCoinByPackage
    /// read it.
    /// </summary>
    private Data.Package package;

    public void InitCollectionItem(Data.Package pack)
    {
        // A null pack is the trailing empty slot. Every other visual is hidden, and package is
        // left as it was.
        if (pack == null)
        {
            comingSoon.SetActive(true);
            silhouetteImage.gameObject.SetActive(false);
            bg.SetActive(false);
            collectionImage.gameObject.SetActive(false);
            titleText.gameObject.SetActive(false);
            newBadge.SetActive(false);
            gift.SetActive(false);
            return;
        }
        else
        {
            comingSoon.SetActive(false);
            bg.SetActive(true);
            titleText.gameObject.SetActive(true);
            titleText.text = pack.name;

            package = pack;

            if (pack.record.Cleared)
            {
                silhouetteImage.gameObject.SetActive(false);
                collectionImage.gameObject.SetActive(true);

                collectionImage.spriteName = GetCollectionImageName(pack.id);


                // The badge shows only the first time a cleared pack is displayed. The flag is set
                // and saved at once, so later visits hide the badge.
                if (pack.record.ShownCollectionScene)
                {
                    newBadge.SetActive(false);
                }
                else
                {
                    newBadge.SetActive(true);
                    pack.record.ShownCollectionScene = true;
                    pack.SaveContext();
                }

                if (pack.record.IsRewared)
                {
                    gift.SetActive(false);
                }
                else
                {
                    gift.SetActive(true);
                }
            }
            else
            {
                // Uncleared packs show the silhouette using the same sprite name as the full
                // image, with no badge and no gift.
                silhouetteImage.gameObject.SetActive(true);
                silhouetteImage.spriteName = GetCollectionImageName(pack.id);

                collectionImage.gameObject.SetActive(false);
                newBadge.SetActive(false);
                gift.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps "package1" to "package6" onto 1–6, and any other id falls back to 1. For example,
    /// "package3" gives "pack03_cha" and an unknown id gives "pack01_cha".
    /// </summary>
    private string GetCollectionImageName(string _packageId)
    {
        int id = 0;
        switch (_packageId)
        {
            case "package1":
                id = 1;
                break;
            case "package2":
                id = 2;
                break;
            case "package3":
                id = 3;
                break;
            case "package4":
                id = 4;
                break;
            case "package5":
                id = 5;
                break;
            case "package6":
                id = 6;
                break;
            default:
                id = 1;
                break;
        }

        return string.Format("pack0{0}_cha", id);
    }

    private void OnClickGift(tk2dUIItem item)
    {
        BMSoundHelper.Play("button", false, 1.0f);

        // Unknown pack ids give 0 coins, which returns before any payment, record change or event.
        int gain = GetCoinByPackage();
        if (gain <= 0)
            return;

        // The reward flag is set before saving, so the claim is stored with the coin gain. Hiding
        // the gift afterwards removes the button from this slot.
        PriveLio.Wallet.Gain("coin", gain, "CollectionGift");
        package.record.IsRewared = true;
        package.SaveContext();

        if (OnGainGift != null)
            OnGainGift(gift.transform.position);

        gift.SetActive(false);
    }

    /// <summary>
    /// Coins per pack: package1 gives 50, packages 2–4 give 70, packages 5–6 give 80 and any other
    /// id gives 0.
    /// </summary>
    private int GetCoinByPackage()
    {
        int gain = 0;
        switch (package.id)
        {
            case "package1":
                gain = 50;
                break;
            case "package2":
                gain = 70;
                break;
            case "package3":
                gain = 70;
                break;
            case "package4":
                gain = 70;
                break;
            case "package5":
                gain = 80;
                break;
            case "package6":
                gain = 80;
                break;
            default:
                gain = 0;
                break;
        }
        return gain;
    }
}
