/*
 * Turns arrow hits and item pickups into effects for one stickman archer, linking its health,
 * animation controller and damage receiver. Awake loads clips and prefabs from Resources, finds
 * the "Health" and "Stickman" children, and subscribes to the archer's arrow trigger, the health
 * death event and a damage receiver's hit event. Items an arrow touches are either applied at once
 * or handed to an item panel. Hits scale damage for listed colliders, spawn blood and lower
 * health, and when health reports death, die() applies knockback, drops coins and schedules
 * destruction. Freeze state lives in _freeze and is mirrored onto the archer's animator.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StickmanArcherCharacter : MonoBehaviour
{
    [System.NonSerialized]
    public int weaponID; 
    /// <summary>
    /// Seconds until the whole object is destroyed after a non-immortal death; a negative value
    /// keeps it in the scene.
    /// </summary>
    public float destroyDelay;
    [System.NonSerialized]
    public HealthController health;
    [System.NonSerialized]
    public StickmanArcherController archer;
    private FreezeElement itemFreeze;
    private ShieldController itemShield;
    private CoinTakeController coinTake;
    /// <summary>
    /// When set, die() leaves the body intact and sets archer.alive back to true, but still raises
    /// onDie.
    /// </summary>
    public bool immortal;
    /// <summary>
    /// Drops a coin object on death, but only while PlayingSceneController.playing is true; it is
    /// worth 15 after a fatal headshot, 10 otherwise.
    /// </summary>
    public bool dieforCoin;

    [System.NonSerialized]
    public UnityEvent onDie = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onFreeze = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onUnfreeze = new UnityEvent();
    public float automaticStickmanStartBowing;
    private bool _freeze;
    /// <summary>
    /// True applies pickups hit by arrows immediately; false passes them to the ItemPanelController
    /// instead.
    /// </summary>
    public bool forceUseItem = true;
    public bool forceUseVideoReward = true;
    [System.NonSerialized]
    public bool headshot;

    /// <summary>
    /// Collider names, or their parents' names, whose hits triple the damage and can count as a
    /// headshot.
    /// </summary>
    public string[] x2DamageName;
    private RectTransform blood;
    private Transform prefabHealthUpAnim;
    private Transform prefabHeadShotTip;

    private AudioClip _sound_hitted;
    private AudioClip _sound_died;
    private AudioSource _audioSource;
    public bool 
        lowHealthAlert;

    /// <summary>
    /// Last collision passed to beHit; die() aims the knockback from it, and null makes die() use a
    /// fixed force.
    /// </summary>
    private Collision2D collision = null;

    [System.NonSerialized]
    public bool
        lastHitHeadshot;

    /// <summary>
    /// The setter disables the archer animator while frozen and raises onFreeze or onUnfreeze
    /// before storing the value, so it needs archer assigned by Awake first.
    /// </summary>
    public bool isFreeze
    {
        get
        {
            return _freeze;
        }
        set
        {
            archer.anim.enabled = !value;
            if (value)
            {
                onFreeze.Invoke();
            }
            else
            {
                onUnfreeze.Invoke();
            }
            _freeze = value;
        }
    }

    private void Awake()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.volume = 1f;
        _sound_hitted = Resources.Load("behit", typeof(AudioClip)) as AudioClip;
        _sound_died = Resources.Load("die", typeof(AudioClip)) as AudioClip;

        // Prefab components kept only as templates for Instantiate in addShield, addFreeze and
        // die.
        coinTake = ((Transform)Resources.Load("CoinTake", typeof(Transform))).GetComponent<CoinTakeController>();
        itemFreeze = ((Transform)Resources.Load("freeze", typeof(Transform))).GetComponent<FreezeElement>();
        itemShield = ((Transform)Resources.Load("shield", typeof(Transform))).GetComponent<ShieldController>();

        // Relies on children named exactly "Health" and "Stickman"; both must be found before the
        // listeners below are added.
        health = transform.Find("Health").GetComponent<HealthController>();

        archer = transform.Find("Stickman").GetComponent<StickmanArcherController>();

        blood = Resources.Load("Blood", typeof(RectTransform)) as RectTransform;
        prefabHeadShotTip = Resources.Load("HeadshotTip", typeof(Transform)) as Transform;
        prefabHealthUpAnim = Resources.Load("HealthUpAnimation", typeof(Transform)) as Transform;

        archer.onArrowTriggerEnter.AddListener(OnArrowTriggerEnter);
        health.onDie.AddListener(delegate { die(); });
        // The damage receiver is added at runtime to the Stickman child, and its onBeHit routes
        // into beHit.
        archer.gameObject.AddComponent<CharacterDamageReceiver>().onBeHit.AddListener(beHit);
    }

    private void Start()
    {
        // Start runs after every Awake, so archer is set; unfreezing then returns the archer to
        // idle.
        onUnfreeze.AddListener(archer.idle);
        // Prevent clicking of button
        foreach (Image image in GetComponentsInChildren<Image>())
        {
            image.raycastTarget = false;
        }
        // Copies the inspector flag onto the health controller.
        health.lowHealthAlert = lowHealthAlert;
    }

    /// <summary>
    /// Items are recognised first by a HealthItemController component, then by lowercase name
    /// substrings. "video" is tested before the item names, so a name containing both "video" and
    /// "shield" is treated as a video reward.
    /// </summary>
    private void OnArrowTriggerEnter(GameObject arrow, Collider2D otherCollider2D)
    {
        if (otherCollider2D.GetComponent<HealthItemController>())
        {
            HealthItemController healthItemController = otherCollider2D.GetComponent<HealthItemController>();
            // Heals by the full maximumHealth only when setOwner reports that this character
            // claimed the item.
            if (healthItemController.setOwner(gameObject))
                this.addHealth(health.maximumHealth);
        }
        else
        {
            ItemPanelController itemPanelController = FindObjectOfType<ItemPanelController>();
            string name = otherCollider2D.transform.name.ToLower();
            float itemPinSize = 0.7f;
            if (name.Contains("video"))
            {
                // 广告
                if(forceUseVideoReward){
                    // The integer Random.Range excludes its upper bound, so tmp is 0 to 3 and each
                    // of the four rewards has equal chance.
                    int tmp = Random.Range(0, 4);
                    if (tmp == 0)
                    {
                        this.addShield(true);
                    }
                    else if (tmp == 1)
                    {
                        this.addHealth(100);
                    }
                    else if (tmp == 2)
                    {
                        this.freezeEnemy(true);
                    }
                    else
                    {
                        this.superArrow();
                    }
                }
                else
                {
                    VideoRewardController.potentialVideoReward();
                }
                // The video object is destroyed whichever reward branch ran.
                Destroy(otherCollider2D.gameObject);
            }
            else if (forceUseItem)
            {
                // Only a matching name applies and destroys the object; an unmatched object is
                // left in place.
                if (name.Contains("shield"))
                {
                    this.addShield(true);
                    Destroy(otherCollider2D.gameObject);
                }
                else if (name.Contains("health"))
                {
                    this.addHealth(100);
                    Destroy(otherCollider2D.gameObject);
                }
                else if (name.Contains("freeze"))
                {
                    this.freezeEnemy(true);
                    Destroy(otherCollider2D.gameObject);
                }
                else if (name.Contains("superarrow"))
                {
                    this.superArrow();
                    Destroy(otherCollider2D.gameObject);
                }
            }
            else
            {
                // This branch leaves the object alive for the panel to take, with a pin size of
                // 0.7.
                if (name.Contains("shield"))
                {
                    itemPanelController.takeShieldItem(otherCollider2D.transform, itemPinSize);
                }
                else if (name.Contains("health"))
                {
                    itemPanelController.takeHealthItem(otherCollider2D.transform, itemPinSize);
                }
                else if (name.Contains("freeze"))
                {
                    itemPanelController.takeFreezeItem(otherCollider2D.transform, itemPinSize);
                }
                else if (name.Contains("superarrow"))
                {
                    itemPanelController.takeSuperArrowItem(otherCollider2D.transform, itemPinSize);
                }
            }
        }
    }

    private void beHitSoundPlay(bool isDie = false)
    {
        // No sound once the archer is dead; die() plays the death clip before calling archer.die,
        // while this check still passes.
        if (!archer.alive)
        {
            return;
        }
        _audioSource.PlayOneShot(isDie ? _sound_died : _sound_hitted);
    }

    /// <summary>
    /// Freezes every other character on a different layer, skipping those on this object's layer,
    /// and returns true if at least one accepted the freeze.
    /// </summary>
    public bool freezeEnemy(bool isItem = false)
    {
        if (!archer.alive)
        {
            return false;
        }
        bool success = false;
        StickmanArcherCharacter[] characters = FindObjectsOfType<StickmanArcherCharacter>();

        foreach (StickmanArcherCharacter character in characters)
        {
            if (character != this)
            {
                if(character.gameObject.layer.Equals(this.gameObject.layer)){
                    continue;
                }
                if (character.addFreeze(isItem))
                {
                    success = true;
                }
            }
        }
        return success;
    }

    /// <summary>
    /// A pickup replaces any existing shield with a fresh one, restarting its duration. A non-item
    /// call is refused while a shield already exists.
    /// </summary>
    public bool addShield(bool isItem = false, float duration = 5.0f)
    {
        if (!archer.alive)
        {
            return false;
        }
        ShieldController shieldController = transform.GetComponentInChildren<ShieldController>();
        if (shieldController != null && !isItem)
        {
            return false;
        }
        // Destroys the whole GameObject of each ShieldController found under this transform.
        destroyComponent(typeof(ShieldController)); // Remove old object

        ShieldController shield = Instantiate(itemShield, transform, false);
        // Resets rotation and anchored position so the shield sits centred on the character.
        shield.transform.rotation = Quaternion.identity;
        shield.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        shield.duration = duration;
        return true;
    }

    /// <summary>
    /// A non-item freeze is refused while already frozen; an item freeze replaces any current
    /// freeze element.
    /// </summary>
    public bool addFreeze(bool isItem = false)
    {
        if (!archer.alive)
        {
            return false;
        }
        if (!isItem)
        {
            if (isFreeze)
            {
                return false;
            }
        }
        destroyComponent(typeof(FreezeElement)); // Remove old object
        Instantiate(itemFreeze.transform, transform, false);
        return true;
    }

    /// <summary>
    /// Refused at full health. With current 80 of 100, addHealth(100) still passes the full 100 to
    /// the health controller. The popup sits at the archer's top centre under the nearest Canvas
    /// and is destroyed after 5 seconds.
    /// </summary>
    public bool addHealth(float health)
    {
        if (!archer.alive)
        {
            return false;
        }
        if (this.health.currentHealth >= this.health.maximumHealth)
        {
            return false;
        }
        this.health.addHealth(health);
        Transform healthUpAnim = Instantiate(prefabHealthUpAnim, UniGOFunc.getParent(transform, typeof(Canvas)), false);
        healthUpAnim.position = archer.transform.TransformPoint(new Vector2(archer.rectTransform.rect.center.x, archer.rectTransform.rect.max.y));
        Destroy(healthUpAnim.gameObject, 5.0f);
        return true;
    }

    /// <summary>
    /// Grants a super arrow only when the archer holds none, so this call never stacks them.
    /// </summary>
    public bool superArrow()
    {
        if (!archer.alive)
        {
            return false;
        }
        if (archer.superArrow > 0)
        {
            return false;
        }
        archer.addSuperArrow(1);
        return true;
    }

    /// <summary>
    /// Example: 40 damage on a listed collider becomes 120; with currentHealth 100, 100 - 120 &lt;=
    /// 0 and 100 &gt; 0, so the hit is flagged as a headshot and the tip is shown. A non-lethal
    /// tripled hit leaves both flags unchanged.
    /// </summary>
    private void beHit(float damege, Collision2D collision)
    {
        if (collision != null && (UniversalFunc.isExist(collision.collider.transform.name, x2DamageName) || UniversalFunc.isExist(collision.collider.transform.parent.name, x2DamageName)))
        {
            damege = damege * 3;
            //以charater.health作为判定致死的标准不太合理，此处修正
            if (health.currentHealth - damege <= 0 && health.currentHealth > 0)
            {
                lastHitHeadshot = true;
                headShotTip();
                headshot = true;
            }
        }
        else
        {
            lastHitHeadshot = false;
        }
        // Stored before health is reduced below, so a death reached from that reduction reads this
        // hit in die().
        this.collision = collision;
        if (collision != null)
        {
            RectTransform rectTF = UnityEngine.Object.Instantiate(blood, collision.collider.transform, false);
            rectTF.position = collision.contacts[0].point;
            rectTF.rotation = Quaternion.identity;

            var emission = rectTF.GetComponent<BloodController>();
            // Points the blood along the negated collision velocity, with the sign flipped by
            // which way the archer faces.
            emission.transform.rotation = Quaternion.FromToRotation(new Vector2(1, 0), (archer.transform.localScale.x < 0 ? 1 : -1) * -UniGOFunc.collisionVelocity(collision));
            // A fatal hit gets a slightly longer burst, 0.13 seconds against 0.12.
            emission.duration = health.currentHealth - damege <= 0 ? 0.13f : 0.12f;

            // Emission scales linearly with damage: 140 gives 2.0 and 70 gives 1.0.
            emission.rateOverTimeScale = damege * 2.0f / 140;

            //determining emission's duration and destroy object after that
            Destroy(rectTF.gameObject, emission.duration + emission.lifeTime);
        }
        // The hit clip plays only for non-fatal damage; a fatal hit gets the death clip from
        // die().
        if (health.currentHealth - damege > 0)
        {
            beHitSoundPlay();
        }
        archer.beHit();
        health.addHealth(-damege);
    }

    /// <summary>
    /// Places the tip 30 units outside the character rect, on the side the archer faces, at its top
    /// edge.
    /// </summary>
    public void headShotTip()
    {
        Transform headShotTip = Instantiate(prefabHeadShotTip, transform, false);
        RectTransform rectTransform = GetComponent<RectTransform>();
        if (archer.transform.localScale.x < 0)
        {
            headShotTip.position = rectTransform.TransformPoint(new Vector2(rectTransform.rect.min.x - 30, rectTransform.rect.max.y));
        }
        else
        {
            headShotTip.position = rectTransform.TransformPoint(new Vector2(rectTransform.rect.max.x + 30, rectTransform.rect.max.y));
        }
    }

    /// <summary>
    /// Knockback is a random 1.0 to 1.7 times the negated collision velocity plus 50 upward.
    /// Example: velocity (200, 0) with factor 1.5 gives (-300, 75).
    /// </summary>
    public void die()
    {
        destroyComponent(typeof(ShieldController));
        destroyComponent(typeof(FreezeElement)); // Remove old object

        if (this.collision != null)
        {
            Rigidbody2D rigidbody = this.collision.rigidbody;
            Vector2 pos = collision.collider.transform.TransformPoint(collision.collider.GetComponent<RectTransform>().rect.center);
            Vector2 l = archer.transform.InverseTransformPoint(pos);
            float y = (l.y - archer.rectTransform.rect.min.y) / (archer.rectTransform.rect.max.y - archer.rectTransform.rect.min.y);
            Vector2 force = Random.Range(1.0f, 1.7f) * (-UniGOFunc.collisionVelocity(this.collision) * 1 + new Vector2(0, 50));
            die(rigidbody, force);
        }
        else
        {
            // With no recorded collision, a fixed force of (50, 50) is used.
            die(null, new Vector2(50, 50));
        }
    }

    public void die(Rigidbody2D rigidbody, Vector2 force)
    {
        // Returns without raising onDie when the archer is already not alive.
        if (!archer.alive)
        {
            return;
        }
        if (!immortal)
        {
            stopMove();
            beHitSoundPlay(true);
            // Includes inactive children, so every breakout piece is switched on.
            foreach (ObjectBreakout ob in GetComponentsInChildren<ObjectBreakout>(true))
            {
                ob.enabled = true;
            }
            archer.StopAllCoroutines(); // Stop aiming and idle animation
            archer.CancelInvoke(); // Stop invoking
            archer.die(rigidbody, force);
            // Subtracting maximumHealth empties health whatever its current value.
            health.addHealth(-health.maximumHealth);

            if (dieforCoin && PlayingSceneController.playing)
            {
                var dropCoin = Instantiate(coinTake.transform, UniGOFunc.getParent(transform, typeof(Canvas)), false).GetComponent<CoinTakeController>();
                // The coin spawns 35 units above the archer's top centre.
                dropCoin.transform.position = archer.rectTransform.TransformPoint(new Vector2(archer.rectTransform.rect.center.x, archer.rectTransform.rect.max.y) + new Vector2(0, 35));
                dropCoin.cost = headshot ? 15 : 10;
            }
            if (destroyDelay >= 0)
            {
                Destroy(transform.gameObject, destroyDelay);
            }
        }
        else
        {
            // An immortal character is flagged alive again so later hits keep being processed.
            archer.alive = true;
        }
        onDie.Invoke();
    }

    /// <summary>
    /// Destroys the GameObjects carrying the component, searched on this object and its children.
    /// </summary>
    private void destroyComponent(System.Type type)
    {
        foreach (Component component in transform.GetComponentsInChildren(type))
        {
            Destroy(component.gameObject);
        }
    }

    /// <summary>
    /// Removes MovableObject and iTween components on this object only, not on its children, so the
    /// body stops moving.
    /// </summary>
    private void stopMove()
    {
        foreach (MovableObject movable in GetComponents<MovableObject>())
        {
            Destroy(movable);
        }
        foreach (iTween itween in GetComponents<iTween>())
        {
            Destroy(itween);
        }
    }
}
