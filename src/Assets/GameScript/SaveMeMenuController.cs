/*
 * Runs a timed continue offer. startUI shows the panel and starts a fresh 10-second countdown
 * whose end calls closeMenu, and the player can pay 500 coins or watch an ad. Each exit path
 * replaces the countdown's onCountFinish with an empty event, so the finished countdown no longer
 * reaches closeMenu. buyComplete sets isBuySuccess, which makes any later closeMenu return early,
 * and raises onBuyComplete, while closeMenu raises onClose. raycastTarget turns the panel's hit
 * testing on while it is shown and off afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class SaveMeMenuController : MonoBehaviour
{
    public UnityEvent onBuyComplete;
    public UnityEvent onClose;
    Animator m_Animator;
    CountdownController countDown;
    bool isSawAds = false;
    bool isBuySuccess = false;
    int PRICE = 500;
    void Awake()
    {
    }
    public void startUI()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        //Setup time remaining
        Text timeText = transform.Find("Panel/Time/Value").GetComponent<Text>();
        //clean old countdown

        foreach (CountdownController oldc in timeText.GetComponents<CountdownController>())
        {
            // Removes counters left by an earlier startUI so they can no longer call closeMenu.
            Destroy(oldc);
        }

        countDown = timeText.gameObject.AddComponent<CountdownController>();
        countDown.duration = 10;
        countDown.onCountFinish = new UnityEvent();
        countDown.onCountFinish.AddListener(closeMenu);
        countDown.resetTime(0);

        //play popup
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }
        m_Animator.SetBool("show", true);
        isBuySuccess = false;
        raycastTarget(true);
        var btnads = transform.Find("Panel/VideoButton").GetComponent<Button>();
        //check internet before
        btnads.interactable = false;

        StartCoroutine(checkInternetConnection((bool isConnected) =>
        {
            if (isConnected)
            {
                btnads.interactable = true;
            }
        }));
    }


    IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        // Any reported error makes the check report false.
        if (www.error != null && !www.error.Equals(string.Empty))
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    public void buyByCoin()
    {
        // Example: with 650 coins the price of 500 is deducted, leaving 150, and the purchase
        // completes; with 499 coins the coin displays shake instead.
        if (GamePref.getCoin() >= PRICE)
        {
            GamePref.addCoin(-PRICE);

            buyComplete();

            //update ui coin
            updateCoinUI();
        }
        else
        {
            notEnoughCoin();
        }
    }
    public void buyByAds()
    {
        isSawAds = true;

        UnityEvent onComplete = new UnityEvent();
        onComplete.AddListener(buyByAdsComplete);

        UnityEvent onFail = new UnityEvent();
        onFail.AddListener(buyByAdsFailed);

        // The countdown is paused and its finish listener dropped, so the menu cannot close while
        // the ad plays. saveMeRequest receives listeners for buyByAdsComplete and buyByAdsFailed.
        countDown.stop = true;
        countDown.onCountFinish = new UnityEvent();

        GlobalFunction.saveMeRequest(onComplete, onFail);
    }

    public void buyByAdsComplete()
    {
        isSawAds = false;
        buyComplete();
    }
    public void buyByAdsFailed()
    {
        isSawAds = false;
        // A failed ad gives the player a new full 10-second countdown that again ends in
        // closeMenu.
        countDown.duration = 10;
        countDown.onCountFinish = new UnityEvent();
        countDown.onCountFinish.AddListener(closeMenu);
        countDown.resetTime(0);
    }
    public void buyComplete()
    {
        isBuySuccess = true;

        //close popup
        m_Animator.SetBool("show", false);
        //stop time remaining
        countDown.stop = true;
        countDown.onCountFinish = new UnityEvent();
        // StartCoroutine needs an active object, so an inactive panel is switched off directly
        // instead of waiting 1 second for the hide animation.
        if (gameObject.activeInHierarchy && gameObject.activeSelf)
        {
            //wait for hide animation finish
            StartCoroutine(deactiveGameObject(1f));
        }
        else
        {
            gameObject.SetActive(false);
        }
        onBuyComplete.Invoke();
        raycastTarget(false);
    }

    IEnumerator deactiveGameObject(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
    public void closeMenu()
    {
        if (isBuySuccess)
        {
            return;
        }
        gameObject.SetActive(false);
        countDown.onCountFinish = new UnityEvent();
        countDown.stop = true;
        onClose.Invoke();
        raycastTarget(false);
    }

    private void updateCoinUI()
    {
        foreach (CoinController coin in FindObjectsOfType<CoinController>())
        {
            coin.updateUI(0, 0.6f);
        }
    }
    void notEnoughCoin()
    {
        foreach (CoinController coin in FindObjectsOfType<CoinController>())
        {
            iTween.ShakePosition(coin.gameObject, new Vector2(8, 8), 0.5f);
        }
    }
    void raycastTarget(bool activity)
    {
        // Children are searched including inactive ones; objects carrying ChangeExclude keep their
        // raycastTarget setting.
        foreach (Text text in GetComponentsInChildren<Text>(true))
        {
            if (text.GetComponent<ChangeExclude>() == null)
            {
                text.raycastTarget = activity;
            }
        }
        foreach (Image image in GetComponentsInChildren<Image>(true))
        {
            if (image.GetComponent<ChangeExclude>() == null)
            {
                image.raycastTarget = activity;
            }
        }
    }
}
