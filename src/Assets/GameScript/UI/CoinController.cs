/*
 * Shows the player's coin total in a child Text and animates it toward the stored total through a
 * TextValueCountTo added in Start. It also opens the shop: the ShopCoins prefab is instantiated
 * under the upper canvas once and then reused, with tab 1 for coins and tab 0 for weapons.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinController : MonoBehaviour
{

    Text _textCoin;
    public int coin;

    public int addedCoin;
    TextValueCountTo countto;
    ShopCoinController shopCoin;

    void Start()
    {
        coin = GamePref.getCoin();
        _textCoin = transform.GetComponentInChildren<Text>();
        _textCoin.text = coin.ToString();
        countto = _textCoin.gameObject.AddComponent<TextValueCountTo>();
    }

    public void addCoin(int c, float delay = 0)
    {
        addedCoin += c;
        updateUI(delay);
    }

    public void updateUI(float delay = 0, float timeShow = 0.6f)
    {
        // countto exists only after Start, so earlier calls do nothing; the target is always the
        // total stored in GamePref, not the coin field.
        if (countto != null)
        {
            countto.newValueTo(GamePref.getCoin(), timeShow, delay);
        }
    }
    public void showShopCoin()
    {
        if (shopCoin == null)
        {
            Transform prefab = Instantiate(Resources.Load("ShopCoins", typeof(Transform)) as Transform, UniGOFunc.uppderCanvas().transform, false);
            shopCoin = prefab.GetComponent<ShopCoinController>();
        }
        shopCoin.show(1);
    }
    public void showWeapons()
    {
        if (shopCoin == null)
        {
            Transform prefab = Instantiate(Resources.Load("ShopCoins", typeof(Transform)) as Transform, UniGOFunc.uppderCanvas().transform, false);

            shopCoin = prefab.GetComponent<ShopCoinController>();
        }
        shopCoin.show(0);
    }
}
