/*
 * Runs the coin shop panel. TouchButton requests a purchase keyed by the touched button's sibling
 * index. Its completion callback marks the pack's first-buy flag, refreshes the tags and prices,
 * plays a sound and calls addCoin. addCoin stores the coins, bumps the achievement count, updates
 * the other coin display, animates this panel's label and flies a copy of the coin template from
 * the button to the icon. Enabling the panel hides ads and disabling it shows them again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopCoinController : MonoBehaviour
{
    [System.NonSerialized]
    public Text coinLabel;
    Transform coinIcon;
    public CollectedCoinController collectedCoinSimulate;
    TextValueCountTo countto;
    [System.NonSerialized]
    public bool changedWeapon = false;

    ShopCoinFirstBuyController firstBuy;
    public ShopCoinPriceUpdate priceUpdate;
    public AudioSource audioSource;
    Transform currentClick;

    public UnityEvent onCoinAdd = new UnityEvent();
    // Use this for initialization
    void Start()
    {
        firstBuy = GetComponent<ShopCoinFirstBuyController>();
        priceUpdate = GetComponentInChildren<ShopCoinPriceUpdate>(true);
        coinLabel = transform.Find("Panels/Coins/NumberOfCoins").GetComponent<Text>();
        coinIcon = coinLabel.transform.parent.Find("Icon");
        // The template stays hidden; addCoin only shows instantiated copies of it.
        collectedCoinSimulate.gameObject.SetActive(false);

        updateCoinUI();

        countto = coinLabel.gameObject.AddComponent<TextValueCountTo>();
    }

    public void TouchButton(Transform t)
    {
        currentClick = t.transform;
        UnityEvent onComplete = new UnityEvent();
        onComplete.AddListener(() =>
        {
            bool isNeedAddCoin = !ShopCoinFirstBuyController.isIDHadBought(currentClick.GetSiblingIndex());
            // The amount is read back from the button's own label, so that Text must hold a plain
            // integer or int.Parse throws.
            int addedCoin = int.Parse(currentClick.Find("Preview/NumberOfCoin").GetComponent<Text>().text);
            if (isNeedAddCoin)
            {
                ShopCoinFirstBuyController.setIDHadBought(currentClick.GetSiblingIndex());
            }
            firstBuy.UpdateView();
            priceUpdate.UpdatePrice();
            audioSource.Play();
            addCoin(addedCoin);
        });
        GlobalFunction.purchase(t.transform.GetSiblingIndex(), onComplete);

    }
    public void addCoin(int coin)
    {
        GamePref.addCoin(coin);
        bool isNewArchievementNotification = ArchievementList.instance.addBuyCoinsAchievement(1);

        CoinController coinController = FindObjectOfType(typeof(CoinController)) as CoinController;
        if (coinController != null)
        {
            coinController.updateUI();
        }
        updateCoinUI(1.5f, 0.6f);
        onCoinAdd.Invoke();
        //plus coin fly
        GameObject coinFromTopTemp = Instantiate(collectedCoinSimulate.transform, transform, false).gameObject;
        CollectedCoinController collectedCoin = coinFromTopTemp.GetComponent<CollectedCoinController>();

        Transform touchedButton = currentClick.Find("Preview");
        // The copy flies from the button's Preview to the coin icon. Its children converge in 0.4
        // s, the root moves over 0.7 s, and the copy is destroyed afterwards.
        collectedCoin.collectedCoinAnimation(collectedCoin.transform, touchedButton, coinIcon, 1.2f, 0.4f, 0.7f, true);
    }
    public void updateCoinUI(float delay = 0, float timeShow = 0)
    {
        if (coinLabel == null)
        {
            return;
        }
        // A non-zero delay passes the new value to the animated counter and resizes the label's
        // parent only after the delay; zero writes the text and resizes at once.
        if (delay != 0)
        {
            countto.newValueTo(GamePref.getCoin(), delay, timeShow);
            StartCoroutine(updateCoinLabelSize(delay));
        }
        else
        {
            coinLabel.text = GamePref.getCoin().ToString();
            coinLabel.transform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        }
    }

    IEnumerator updateCoinLabelSize(float delay)
    {
        yield return new WaitForSeconds(delay);
        coinLabel.transform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
    }

    public void close()
    {
        gameObject.SetActive(false);
        // After a weapon change, closing the shop resets the scene and clears the flag, so the
        // reset happens once per change.
        if (changedWeapon)
        {
            SceneManager.resetCurrentScene();
            changedWeapon = false;
        }
    }

    public void show(int index = 1)
    {
        updateCoinUI();
        transform.SetAsLastSibling();
        // Toggling off and on re-runs OnDisable and OnEnable even when the panel is already open;
        // SetAsLastSibling draws it above its siblings.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        Animator animator = GetComponent<Animator>();
        animator.SetInteger("TabID", index);
    }
    void OnEnable()
    {
        GlobalFunction.showAds(false);
    }
    void OnDisable()
    {
        GlobalFunction.showAds(true);
    }
    public void switchTab(int i = 1)
    {
        Animator animator = GetComponent<Animator>();
        animator.SetInteger("TabID", i);
    }
}
