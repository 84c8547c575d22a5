/*
 * Gift popup that pays the coin amount passed as its parameter. OnEnterPopup resets the visuals,
 * parses the amount and prepares its "X" label. Get, close and escape all credit the coins and run
 * CoGetCoinAnimation, which sets disableButton so only the first press counts. The coroutine plays
 * the gift pop, reveals the coins and flare, fades the gift out, flies each coin object to the
 * counter and then closes. All of its timing comes from the inspector fields.
 */
using PriveLio;
using UnityEngine;
using System.Collections;
using TMPro;

public class RewardPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;
    public float animationSpeed;
    public float popDelay;
    public float afterPopDelay;
    public float hideCoinDelay;
    public float closePopupDelay;

    [SerializeField] private Animator giftAnim;
    [SerializeField] private Coin coin;
    [SerializeField] private GameObject[] coins;
    [SerializeField] private GameObject pangFlare;
    [SerializeField] private tk2dSprite giftImg;
    [SerializeField] private TextMeshPro coinCoint;

    private bool disableButton;
    private int rewardCoin;

    public void DoDataExchange()
    {
       
    }

    public void OnEnterPopup(System.Object param)
    {
        ResetUI();
        // If the parameter's text is not an integer, TryParse leaves rewardCoin at 0 and the label
        // reads "X0".
        int.TryParse(param.ToString(), out rewardCoin);

        coinCoint.text ="X"+rewardCoin.ToString();
        // Reset on every open, so a popup reused after an earlier claim accepts a tap again.
        disableButton = false;
        BMSoundHelper.Play("fanfare", false);

        coin.UpdateCoin(false);
        coin.DisablePlusButton();
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("pop_down", false);

        coinCoint.gameObject.SetActive(false);

        foreach (var coinObject in coins)
        {
            coinObject.SetActive(false);
        }
    }

    private void ResetUI()
    {
        coinCoint.gameObject.SetActive(false);
        giftImg.color = Color.white;
        pangFlare.SetActive(false);
    }

    private void OnClickGet()
    {
        if (disableButton)
            return;

        BMSoundHelper.Play("button", false);
        GetCoin();
    }

    private void OnClickClose()
    {
        if (disableButton)
            return;

        BMSoundHelper.Play("button", false);
        GetCoin();
    }

    private void OnEscape()
    {
        if (disableButton)
            return;

        BMSoundHelper.Play("button", false);
        GetCoin();
    }

    private void GetCoin()
    {
        // The wallet is credited before the animation starts, so the coins are already held while
        // they fly.
        Wallet.Gain("coin", rewardCoin, null);
        StartCoroutine(CoGetCoinAnimation());
    }

    private IEnumerator CoGetCoinAnimation()
    {
        disableButton = true;
        giftAnim.speed = animationSpeed;

        giftAnim.SetTrigger("pop");

        // The sound leads the reveal by 0.3 s, so the total wait before the reveal is popDelay.
        yield return new WaitForSeconds(popDelay-0.3f);

        BMSoundHelper.Play("collection_show", false);

        yield return new WaitForSeconds(0.3f);

        coinCoint.gameObject.SetActive(true);

        foreach(var coinObject in coins)
        {
            coinObject.SetActive(true);
        }

        pangFlare.SetActive(true);
        // Alpha 0 hides the gift sprite, and Rebind returns the animator to its default pose.
        // ResetUI makes the sprite white again on the next open.
        giftImg.color = new Color(1, 1, 1, 0);
        giftAnim.Rebind();

        yield return new WaitForSeconds(afterPopDelay);

        foreach (var coinObject in coins)
        {
            // One fly animation is started per coin object, all from their current positions.
            this.coin.GainAnimation(coinObject.transform.position, 1.0f, true);
        }

        yield return new WaitForSeconds(closePopupDelay);

        Scene.ClosePopup("RewardPopup");
    }
}
