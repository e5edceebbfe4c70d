/*
 * Drives one weapon card in the shop scroll list, bound by WeaponID to an entry in
 * WeaponPref.propertyList. Awake fills in the fixed parts: name, sprite loaded from Resources as
 * "img_" plus the code, cost and stats. updateUI switches between the Locked and Enabled children,
 * and between the active mark and the activate button, from the owned and active flags in
 * PlayerPrefs. Buying or activating changes those flags and then refreshes every card in the
 * scene, because the active key is shared and the previously active card must drop its mark. When
 * enabled, the active card scrolls itself toward the centre of its parent ScrollRect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WeaponItemController : MonoBehaviour {
    /// <summary>
    /// Index into WeaponPref.propertyList; a value outside its range makes Awake throw.
    /// </summary>
    public int WeaponID;

    RectTransform _rect;
    public RectTransform rect{
        get{
            if(_rect == null){
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    WeaponPref.WeaponProperty property;

    Transform locked;
    Transform enabled;

    GameObject coinLabel;

    void Awake()
    {
        property = WeaponPref.propertyList[WeaponID];
        transform.Find("Name").GetComponentInChildren<Text>().text = property.name;

        Sprite tmpSprite = Resources.Load("img_" + property.code, typeof(Sprite)) as Sprite;

        locked = transform.Find("Locked");
        enabled = transform.Find("Enabled");
        locked.Find("Image").GetComponent<Image>().sprite = tmpSprite;
        enabled.Find("Image").GetComponent<Image>().sprite = tmpSprite;
        locked.Find("Buy/Cost").GetComponentInChildren<Text>(true).text = property.cost + "   ";

        var tmpInfo = transform.Find("Info");
        // damagePoint is used directly as the bar's fill fraction, so it is expected to lie
        // between 0 and 1.
        tmpInfo.Find("Damage/Value/Image").GetComponent<Image>().fillAmount = property.damagePoint;
        tmpInfo.Find("Delay/Value").GetComponentInChildren<Text>().text = property.delayPerShot;
        tmpInfo.Find("Power/Value").GetComponentInChildren<Text>().text = property.power;
    }

    void Start () {
        updateUI();
    }

    void OnEnable()
    {
        // Only the active weapon's card centres itself in the scroller.
        if(property.isActive())
            StartCoroutine(setAtView());
        updateUI();
    }

    IEnumerator setAtView()
    {
        // Waiting for the end of the frame lets layout place the item and content rects before
        // their world corners are read.
        yield return new WaitForEndOfFrame();
        ScrollRect scroller = GetComponentInParent<ScrollRect>();
        RectTransform scrollerRect = scroller.GetComponent<RectTransform>();
        Vector2 itemPosition = transform.TransformPoint(rect.rect.center);
        Vector2 scrollerCenter = scroller.transform.TransformPoint(scrollerRect.rect.center);
        Vector2 scrollerMin = scroller.transform.TransformPoint(scrollerRect.rect.min);
        Vector2 scrollerMax = scroller.transform.TransformPoint(scrollerRect.rect.max);
        
        RectTransform contentRect = scroller.content.GetComponent<RectTransform>();
        Vector2 contentMin = contentRect.TransformPoint(contentRect.rect.min);
        Vector2 contentMax = contentRect.TransformPoint(contentRect.rect.max);

        // The shift that would bring the item's centre to the viewport centre is clamped so the
        // content edge never passes the viewport edge. For example, a shift of +300 when the
        // content extends only 120 past the viewport's left edge moves the content by 120.
        Vector2 distanceToShiftScroller = scrollerCenter - itemPosition;
        if( distanceToShiftScroller.x >= 0)
            distanceToShiftScroller.x = Mathf.Min(distanceToShiftScroller.x, scrollerMin.x - contentMin.x);
        else
            distanceToShiftScroller.x = -Mathf.Min(Mathf.Abs(distanceToShiftScroller.x), contentMax.x - scrollerMax.x);
        
        // Only x is changed; the content keeps its y and z.
        scroller.content.position = new Vector3(scroller.content.position.x + distanceToShiftScroller.x, scroller.content.position.y, scroller.content.position.z);
        
    }

    void updateUI()
    {
        if(property.isTakeOwn())
        {
            locked.gameObject.SetActive(false);
            enabled.gameObject.SetActive(true);

            Transform activeMark = enabled.Find("ActiveMark");
            Transform activeButton = enabled.Find("ActiveButton");
            activeMark.gameObject.SetActive(property.isActive());
            activeButton.gameObject.SetActive(!property.isActive());
        }
        else
        {
            locked.gameObject.SetActive(true);
            enabled.gameObject.SetActive(false);
        }
    }

    public void buyButtonClicked()
    {
        // A successful purchase also equips the weapon right away.
        if(property.buy())
        {
            property.setActive();
            // After the coin balance has changed, this calls updateCoinUI(0, 0) on the enclosing
            // ShopCoinController and flags changedWeapon.
            GetComponentInParent<ShopCoinController>().updateCoinUI(0, 0);
            GetComponentInParent<ShopCoinController>().changedWeapon = true;

            updateUIAll();
        }
        else
        {
            // When coins are short, the coin label shakes for 0.5 s, and its tweens are then
            // removed by destroyiTween.
            coinLabel = GetComponentInParent<ShopCoinController>().coinLabel.gameObject;
            iTween.ShakePosition( this.coinLabel, new Vector2(8, 8), 0.5f);
            StartCoroutine(destroyiTween(coinLabel, 0.5f));
        }
    }

    IEnumerator destroyiTween(GameObject target, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        iTween[] tweens = target.GetComponents<iTween>();

        for(int i = 0; i < tweens.Length; i ++)
            Destroy(tweens[i]);
    }

    /// <summary>
    /// Deactivating the card stops the destroyiTween coroutine, so any shake tweens left on the
    /// coin label are removed here instead.
    /// </summary>
    void OnDisable()
    {
        if(coinLabel != null)
        {
            iTween[] tweens = coinLabel.GetComponents<iTween>();

            for(int i = 0; i < tweens.Length; i ++)
                Destroy(tweens[i]);
        }
    }

    /// <summary>
    /// Ownership is not checked here; updateUI only shows the activate button on owned cards.
    /// </summary>
    public void activeButtonClicked()
    {
        property.setActive();

        updateUIAll();
        GetComponentInParent<ShopCoinController>().changedWeapon = true;
    }

    void updateUIAll()
    {
        // FindObjectsOfType returns only active cards; inactive ones catch up through OnEnable.
        WeaponItemController[] items = FindObjectsOfType<WeaponItemController>();

        for(int i = 0; i < items.Length; i ++)
            items[i].updateUI();
    }
}
