/*
 * Loads a character prefab from Resources by stickmanName, reuses a child StickmanArcherCharacter
 * if one exists (otherwise instantiates the prefab under this transform), and configures it. Awake
 * sets facing, scales health, remaps layers and images by type, and relays the archer's arrow hits
 * and the character's death to this component's events. onInitialized fires at the end of Awake,
 * even when the resource is not found. updateType and setWatchRight use the stickman field
 * assigned in Awake, so they depend on it having been set. On death, onDie fires first; for a
 * non-immortal character the archer object is then scheduled for destruction and a child
 * ObjectBreakout is enabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StickmanUpdater : MonoBehaviour
{
    public string stickmanName;

    public bool dieforCoin;

    /// <summary>
    /// Not serialized; it is assigned only in Awake.
    /// </summary>
    [System.NonSerialized]
    public StickmanArcherCharacter stickman;

    public bool lowHealthAlert;
    public bool normalType = true;
    public float healthScale = 1f;

    public UnityEvent onInitialized = new UnityEvent();
    public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent();

    public bool watchRight = true;

    public float onDieDestroyTime = 1f;
    public UnityEvent onDie = new UnityEvent();

    /// <summary>
    /// These three arrays are matched by index: a layer found at index i in FriendLayers becomes
    /// FriendLayersType2[i] or FriendLayersType2B[i], so layer 5 becomes 8 for the normal type and
    /// 16 otherwise.
    /// </summary>
    private int[] FriendLayers = new int[] { 5 };
    private int[] FriendLayersType2 = new int[] { 8 };
    private int[] FriendLayersType2B = new int[] { 16 };

    public bool forceUseVideoReward = true;

    public bool isWatchRight { get => watchRight; set { watchRight = value; } }

    private void Awake()
    {      
        var _stickmanRaw = Resources.Load(stickmanName, typeof(StickmanArcherCharacter)) as StickmanArcherCharacter;
        if (_stickmanRaw != null)
        {
            StickmanArcherCharacter _stickman = null;

            // An existing child, even an inactive one, is used instead of a new instance, but only
            // when the Resources load succeeded.
            _stickman = GetComponentInChildren<StickmanArcherCharacter>(true);
            if (_stickman == null)
            {
                _stickman = Instantiate(_stickmanRaw, transform, false);
                // FindIndex returns -1 when no property code equals stickmanName. This is set only
                // on a freshly spawned instance.
                _stickman.weaponID = WeaponPref.propertyList.ToList().FindIndex(weapon => weapon.code.Equals(stickmanName));
            }

            stickman = _stickman;
            setWatchRight(watchRight);

            _stickman.transform.localPosition = new Vector3(0f,0f,0f);

            _stickman.onDie.AddListener(onStickmanDie);
            _stickman.dieforCoin = dieforCoin;

            var health = _stickman.GetComponentInChildren<HealthController>(true);
            // Both values are rescaled and health is refilled, so a maximum of 100 with
            // healthScale 1.5 starts at 150/150.
            health.maximumHealth = health.maximumHealth*healthScale;
            health.currentHealth = health.maximumHealth;

            updateType(normalType);
            _stickman.gameObject.SetActive(true);

            // Relays the archer's hit arguments unchanged.
            _stickman.archer.onArrowHit.AddListener((damageValue, arrowController, collision2d) =>
            {
                onArrowHit.Invoke(damageValue,arrowController, collision2d);
            });

            _stickman.forceUseVideoReward = forceUseVideoReward;
            _stickman.lowHealthAlert = lowHealthAlert;
        }
        onInitialized.Invoke();
    }

    public void updateType(bool _normalType){
        normalType = _normalType;
        var trans = stickman.GetComponentsInChildren<Transform>();
        foreach(var tran in trans)
        {
            // Only objects whose layer is still listed in FriendLayers are remapped; objects
            // already on 8 or 16 keep their layer.
            int myFriend = System.Array.IndexOf(FriendLayers,tran.gameObject.layer);
            if(myFriend >= 0){
                tran.gameObject.layer = _normalType ? FriendLayersType2[myFriend] : FriendLayersType2B[myFriend];
            }
        }
        
        var switchers = stickman.GetComponentsInChildren<ObjectSwitchImage>();
        foreach(var switcher in switchers){
            if(_normalType)
                switcher.type1();
            else
                switcher.type2();
        }
    }

    public void setWatchRight(bool _watchRight)
    {
        watchRight = _watchRight;
        // The x scale of the controller child mirrors the character: 1 faces right and -1 faces
        // left.
        stickman.GetComponentInChildren<StickmanArcherController>(true).transform.localScale = new Vector3(_watchRight ? 1 : -1, 1, 1);
    }

    private void onStickmanDie()
    {
        onDie.Invoke();
        //不是每次都是不能被打死的
        if (!stickman.immortal)
        {
            // A negative onDieDestroyTime keeps the archer object.
            if (onDieDestroyTime >= 0f)
            {
                Destroy(stickman.archer.gameObject, onDieDestroyTime);
            }

            var ob = GetComponentInChildren<ObjectBreakout>(true);
            ob.enabled = true;
        }
    }
}
