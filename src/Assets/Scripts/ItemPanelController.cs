/*
 * Drives the in-game item panel with shield, health, freeze and superarrow slots, each a child
 * found by name. Touching a slot first spends a stored item counted in ItemPref. Otherwise it pays
 * the price written in the slot's label out of GamePref coins. Either way, payment happens only
 * when the player action from getPlayer reports success, and with neither stock nor coins the coin
 * displays shake. Picked-up items raise GamePref counts and fly to their slot. updateUI writes
 * those GamePref counts into each slot and dims slots at zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemPanelController : MonoBehaviour
{

    void Start()
    {
    }

    public void UpdateItemNumber()
    {
        // Passing true also reaches inactive children, so hidden counters are refreshed too.
        ItemNumberCountController[] itemNumbers = GetComponentsInChildren<ItemNumberCountController>(true);
        foreach (ItemNumberCountController itemNumber in itemNumbers)
        {
            itemNumber.UpdateNumberCount();
        }
    }


    public void touchedShield()
    {
        // Price comes from the first Text under the slot, which must hold a plain integer such as
        // "30" or int.Parse throws.
        int price = int.Parse(transform.Find("shield").GetComponentInChildren<Text>().text);
        //check item shield number
        if (ItemPref.getShieldItem() > 0)
        {
            //add shield
            bool addShieldSuccess = getPlayer().addShield(false, 5.0f);

            //reduce item shield number
            if (addShieldSuccess)
            {
                // Stock, achievement and counters change only after addShield returned true, so a
                // refused shield costs nothing.
                ItemPref.addShieldItem(-1);
                ArchievementList.instance.addUseItemArchievement(1);
                UpdateItemNumber();
            }
        }
        else if (GamePref.getCoin() >= price)
        {
            // Paid path, charged only on success: with 120 coins and price 30, the balance becomes
            // 90 and the coin displays refresh.
            if (getPlayer().addShield(false, 5.0f))
            {
                GamePref.addCoin(-price);
                updateCoinUI();
            }
        }
        else
        {
            // Reached only when stock is zero and coins are below the price.
            notEnoughCoin();
        }
    }

    public void touchedHealth()
    {
        // Same order as touchedShield: stored item first, then coins, then the shake.
        int price = int.Parse(transform.Find("health").GetComponentInChildren<Text>().text);
        if (ItemPref.getHealthItem() > 0)
        {
            bool addHealthSuccess = getPlayer().addHealth(100.0f);

            if (addHealthSuccess)
            {
                ItemPref.addHealthItem(-1);
                ArchievementList.instance.addUseItemArchievement(1);
                UpdateItemNumber();
            }
        }
        else if (GamePref.getCoin() >= price)
        {
            if (getPlayer().addHealth(100.0f))
            {
                GamePref.addCoin(-price);
                updateCoinUI();
            }
        }
        else
        {
            notEnoughCoin();
        }
    }

    public void touchedFreeze()
    {
        int price = int.Parse(transform.Find("freeze").GetComponentInChildren<Text>().text);
        if (ItemPref.getFreezeItem() > 0)
        {
            bool freezeEnemySuccess = getPlayer().freezeEnemy(false);

            if (freezeEnemySuccess)
            {
                ItemPref.addFreezeItem(-1);
                ArchievementList.instance.addUseItemArchievement(1);
                UpdateItemNumber();
            }
        }
        else if (GamePref.getCoin() >= price)
        {

            if (getPlayer().freezeEnemy(false))
            {
                GamePref.addCoin(-price);
                updateCoinUI();
            }
        }
        else
        {
            notEnoughCoin();
        }
    }

    public void touchedSA()
    {
        int price = int.Parse(transform.Find("superarrow").GetComponentInChildren<Text>().text);
        if (ItemPref.getSuperDamageItem() > 0)
        {
            bool superArrowSuccess = getPlayer().superArrow();

            if (superArrowSuccess)
            {
                ItemPref.addSuperDamageItem(-1);
                ArchievementList.instance.addUseItemArchievement(1);
                UpdateItemNumber();
            }
        }
        else if (GamePref.getCoin() >= price)
        {

            if (getPlayer().superArrow())
            {
                GamePref.addCoin(-price);
                updateCoinUI();
            }
        }
        else
        {
            notEnoughCoin();
        }
    }

    public void takeHealthItem(Transform item, float time)
    {
        // The count rises at once, but the label refresh waits until the item finishes flying, via
        // Invoke after the same time.
        GamePref.addHealth(1);
        takeItem(item, transform.Find("health"), time);
        Invoke("updateUI", time);
    }


    public void takeShieldItem(Transform item, float time)
    {
        GamePref.addShield(1);
        takeItem(item, transform.Find("shield"), time);
        Invoke("updateUI", time);
    }

    public void takeFreezeItem(Transform item, float time)
    {
        GamePref.addFreeze(1);
        takeItem(item, transform.Find("freeze"), time);
        Invoke("updateUI", time);
    }

    public void takeSuperArrowItem(Transform item, float time)
    {
        GamePref.addSA(1);
        takeItem(item, transform.Find("superarrow"), time);
        Invoke("updateUI", time);
    }

    public void takeItem(Transform item, Transform targetUI, float time)
    {
        // Removing the physics body and collider stops gravity and further hits while the item is
        // tweened to the slot; it is destroyed as the tween ends.
        Destroy(item.GetComponent<Rigidbody2D>());
        Destroy(item.GetComponent<BoxCollider2D>());
        iTween.MoveTo(item.gameObject, iTween.Hash("position", targetUI.position, "easeType", "linear", "time", time));
        Destroy(item.gameObject, time);
    }

    void updateCoinUI()
    {
        CoinController[] coins = GameObject.FindObjectsOfType<CoinController>();
        foreach (CoinController coin in coins)
        {
            // Each coin display is told to refresh over 0.6 seconds.
            coin.updateUI(0, 0.6f);
        }
    }

    void notEnoughCoin()
    {
        CoinController[] coins = GameObject.FindObjectsOfType<CoinController>();
        foreach (CoinController coin in coins)
        {
            iTween.ShakePosition(coin.gameObject, new Vector2(8.0f, 8.0f), 0.5f);
        }
    }



    /// <summary>
    /// Refreshes all slots from GamePref counts, not from ItemPref stock.
    /// </summary>
    public void updateUI()
    {
        updateShield();
        updateHealth();
        updateFreeze();
        updateSA();
    }

    void updateShield()
    {
        Transform shield = transform.Find("shield");
        // A panel without this slot is skipped instead of failing.
        if (shield == null)
            return;
        int shieldCount = GamePref.getShield();
        updateUI(shield, shieldCount);
    }


    void updateHealth()
    {
        Transform health = transform.Find("health");
        if (health == null)
            return;
        int healthCount = GamePref.getHealth();
        updateUI(health, healthCount);
    }

    void updateFreeze()
    {
        Transform freeze = transform.Find("freeze");
        if (freeze == null)
            return;
        int freezeCount = GamePref.getFreeze();
        updateUI(freeze, freezeCount);
    }

    void updateSA()
    {
        Transform superarrow = transform.Find("superarrow");
        if (superarrow == null)
            return;
        int saCount = GamePref.getSA();
        updateUI(superarrow, saCount);
    }


    void updateUI(Transform itemPanel, int number)
    {
        // Each slot needs children "number/text" and "icon" plus a ButtonLurchController on
        // itself.
        Text numberText = itemPanel.Find("number/text").GetComponent<Text>();
        numberText.text = number.ToString();



        Image icon = itemPanel.Find("icon").GetComponent<Image>();
        Image img = itemPanel.GetComponent<Image>();
        Image number2 = itemPanel.Find("number").GetComponent<Image>();

        ButtonLurchController tmp = itemPanel.GetComponent<ButtonLurchController>();

        // Count 0 or below turns the button effect off and sets icon alpha to 0.3; count 2
        // restores alpha 1.0.
        if (number <= 0)
        {
            tmp.enabled = false;
            icon.color = changeAlpha(icon.color, 0.3f);
        }
        else
        {
            tmp.enabled = true;
            icon.color = changeAlpha(icon.color, 1.0f);
        }
    }

    Color changeAlpha(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }


    public void showPanel(bool show)
    {
        // Children are toggled only while the Animator bool "show" is false; while it is true the
        // call does nothing.
        if (!GetComponent<Animator>().GetBool("show"))
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(show);
            }
        }
    }

    public void _showPanel()
    {
        showPanel(true);
    }

    public void _hidePanel()
    {
        showPanel(false);
    }

    public StickmanArcherCharacter getPlayer()
    {
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // Matching is by substring in this order, so "PlayingSceneRight" also uses
        // PlayingSceneController; scenes matching none get null.
        if (sceneName.Contains("PlayingScene"))
            return PlayingSceneController.instance.player;

        if (sceneName.Contains("Countdown"))
            return OnlineCountdownSceneController.instance.player;

        if (sceneName.Contains("Survival"))
            return OnlineSurvivalSceneController.instance.player;

        return null;
    }
}
