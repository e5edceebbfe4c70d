/*
 * Drives one stickman archer's bow, arrows and death. Start sets up the Animation layers, shows
 * the weapon children that match superArrow and finds the owning StickmanArcherCharacter. Input
 * code calls bowling or setBow to scrub the pull and bow clips, then calls shot. After a delay,
 * shot spawns one arrow for each active WeaponGenerator and hides that generator until reloadArrow
 * shows it again. Arrows report hits through OnArrowHit and arrowHit, which pass damage to the
 * struck CharacterDamageReceiver and update achievement counters, while die turns the body into a
 * ragdoll and moves it under the Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class StickmanArcherController : MonoBehaviour
{
    /// <summary>
    /// Start and the animation methods index anim by these names, so each one must exist as a clip
    /// on the Animation component.
    /// </summary>
    private string anim_idle                = "Idle";
    private string anim_startShoting        = "Bowing";
    private string anim_pullingBow          = "Pulling";
    private string anim_shot                = "Shot";
    private string anim_beHit               = "beHit";
    private string anim_walkToWard          = "WalkToWard";
    private string anim_walkBackWard        = "WalkBackWard";
    private string anim_walkStop            = "WalkStop";

    /// <summary>
    /// Seconds after each spawned arrow before reloadArrow shows every weapon generator again.
    /// </summary>
    public float arrowLoadingTime;

    [System.NonSerialized]
    public StickmanStartGenerator   startGenerator;
    [System.NonSerialized]
    public Animation                anim;

    /// <summary>
    /// Seconds after die before this GameObject is destroyed; a negative value keeps it.
    /// </summary>
    public float destroyDelay;

    [System.NonSerialized]
    public RectTransform            rectTransform;

    [System.NonSerialized]
    public List<Collider2D>         ignoreList  = new List<Collider2D>();

    [System.NonSerialized]
    public bool                     alive       = true;

    private StickmanArcherCharacter cs;

    /// <summary>
    /// When true, _shot puts every transform of each new arrow on layer ArrowA or ArrowB, chosen by
    /// the archer's own layer.
    /// </summary>
    public bool controlArrowLayer = true;

    [System.Serializable] public class TriggerEvent2D : UnityEvent<GameObject, Collider2D> { }
    public TriggerEvent2D onArrowTriggerEnter = new TriggerEvent2D();
    /// <summary>
    /// Multiplies the shot clip's length to give the wait before arrows spawn; with a 0.5 s clip
    /// and 1, arrows appear 0.5 s after shot.
    /// </summary>
    public float delayShot = 1f;
    public UnityEvent onBowPulling = new UnityEvent();
    public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent();

    /// <summary>
    /// Count of super shots left: above zero selects weapon identifier 1, otherwise 0; each shot
    /// lowers it by one, down to no less than zero.
    /// </summary>
    public int superArrow;

    public BowGuideController bowGuide;

    /// <summary>
    /// Finds the BowGuideController among the children, inactive ones included, on first use and
    /// caches it; it stays null if none exists, so callers check for null.
    /// </summary>
    public BowGuideController bowGuideController
    {
        get
        {
            if (bowGuide == null)
            {
                bowGuide = GetComponentInChildren<BowGuideController>(true);
            }
            return bowGuide;
        }
    }
    
    /// <summary>
    /// Layers run idle 0, pulling 1, bowing 2, beHit 3 and walks 4, and higher layers win. Pulling
    /// and bowing get speed 0 so they move only when setBow sets their normalizedTime. Joints stay
    /// off and the body stays static until die.
    /// </summary>
    void Start ()
    {
        startGenerator = GetComponent<StickmanStartGenerator>();
        rectTransform = GetComponent<RectTransform>();
        
        startGenerator.enableJoints(false);

        anim = GetComponent<Animation>();
        anim[anim_startShoting].layer = 2;
        anim[anim_startShoting].speed = 0f;
        anim[anim_pullingBow].layer = 1;
        anim[anim_pullingBow].speed = 0f;
        anim[anim_beHit].layer = 3;
        anim[anim_idle].weight = 0.1f;
        anim[anim_walkToWard].layer = 4;
        anim[anim_walkBackWard].layer = 4;
        anim[anim_walkStop].layer = 4;
        anim[anim_walkToWard].weight = 0.2f;
        anim[anim_walkBackWard].weight = 0.2f;
        anim[anim_walkStop].weight = 0.2f;
        startGenerator.beStatic(true);

        // This expects an ancestor that carries StickmanArcherCharacter; _shot, healthEnd and
        // genNewArrow read cs.
        cs = transform.getParent(typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter>();

        // setWeapon also fills weaponGenerators, which isShootable and _shot loop over.
        setWeapon(superArrow > 0 ? 1 : 0);
    }

    /// <summary>
    /// If children have identifiers 0 and 1 and 1 is asked for, the 1 objects are shown and the 0
    /// objects hidden. If 1 is asked for but only 0 and 2 exist, the first child's identifier is
    /// used. With no WeaponIdentifier children it returns without refreshing weaponGenerators.
    /// </summary>
    private void setWeapon(int identifier)
    {
        var ident = identifier;
        var idents = transform.GetComponentsInChildren<WeaponIdentifier>(true);
        if (idents.Length == 0) return;

        var activateIdents  = idents.Where(x => x.identifier == ident).ToArray();
        if (activateIdents == null || activateIdents.Length == 0)
        {
            activateIdents  = idents.Where(x => x.identifier == idents[0].identifier).ToArray();
        }
        if (activateIdents == null || activateIdents.Length == 0) return;

        var deactivateIdents    = idents.Where(x => x.identifier != activateIdents[0].identifier).ToArray();
        foreach(var x in activateIdents)
        {
            x.gameObject.SetActive(true);
        }
        foreach(var x in deactivateIdents)
        {
            x.gameObject.SetActive(false);
        }

        // Without the includeInactive flag this finds only generators on active objects, so it
        // holds just the selected weapon's generators.
        weaponGenerators = transform.GetComponentsInChildren<WeaponGenerator>();
    }

    private void OnArrowTriggerEnter(UnityEngine.GameObject trigger, UnityEngine.Collider2D other)
    {
        onArrowTriggerEnter.Invoke(trigger, other);
    }

    /// <summary>
    /// When the struck object belongs to a character, healthEnd checks that character's health
    /// later. The hit is then passed to listeners, and after that the arrow's
    /// ColliderCallbackInterface components are destroyed.
    /// </summary>
    private void OnArrowHit(float damage, ArrowController arrow, Collision2D other)
    {
        var hc = other.transform.GetComponentInParent<StickmanArcherCharacter>();
        if(hc != null) StartCoroutine(healthEnd(hc, hc.health));
        onArrowHit.Invoke(damage, arrow, other);

        var interfaces  = arrow.GetComponents<ColliderCallbackInterface>();
        foreach(var x in interfaces) 
        {
            Destroy(x);
        }
    }

    /// <summary>
    /// Waiting for the end of the frame lets damage from this hit reach currentHealth first. The
    /// parameter cs is the victim, while this.cs is the shooter. Counts change only in the named
    /// scenes and only when the shooter's dieforCoin is false. The weapon kill counts when the
    /// shooter's weaponID matches the achievement's weapon, and the headshot flag is read from the
    /// victim. The plain kill counter leaves out TwoPlayer.
    /// </summary>
    private IEnumerator healthEnd(StickmanArcherCharacter cs, HealthController hc)
    {
            yield return new WaitForEndOfFrame();

            if (hc.currentHealth <= 0f)
            {
                var currentSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

                if(!this.cs.dieforCoin)
                {
                    if (currentSceneName.Equals("PlayingScene") || currentSceneName.Equals("PlayingSceneRight") || currentSceneName.Equals("TwoPlayer"))
                    {
                        var weaponType = ArchievementList.instance.AchievementWeaponKillEnemy();
                        if(this.cs.weaponID == weaponType)
                            ArchievementList.instance.addWeaponKillEnemyAchievement(1);

                        if(cs.headshot)
                            ArchievementList.instance.addHeadshotArchievement(1);
                    }
                }

                
                if(!this.cs.dieforCoin)
                {
                    if (currentSceneName.Equals("PlayingScene") || currentSceneName.Equals("PlayingSceneRight"))
                    {
                        ArchievementList.instance.addKillEnemyArchievement(1);
                    }
                }
                

            }
    }

    public void beHit()
    {
        anim.Play(anim_beHit);
    }

    /// <summary>
    /// A negative argument leaves that clip's time alone; other values are clamped to 0..1, so 1.4
    /// becomes 1. Pulling, bowing and stopping idle happen only while pulling isn't already
    /// playing. Sample applies the pose now, because both clips have zero speed.
    /// </summary>
    public void setBow(float shotTime, float pullingTime)
    {
        if (!alive)
        {
            return;
        }

        if (!anim.IsPlaying(anim_pullingBow))
        {
            anim.Play(anim_pullingBow);
            anim.Play(anim_startShoting);
            anim.Stop(anim_idle);
        }

        if (shotTime >= 0)
        {
            anim[anim_startShoting].normalizedTime = Mathf.Max(0f, Mathf.Min(1f, shotTime));
        }
        if (pullingTime >= 0)
        {
            anim[anim_pullingBow].normalizedTime = Mathf.Max(0f, Mathf.Min(1f, pullingTime));
        }
        
        anim.Sample();
    }
    
    public void showGuide(Vector2 start, Vector2 end, Color color)
    {
        var guide   = bowGuideController;
        if(guide == null) return;

        guide.preview(start, end, color);
    }

    public void hideGuide()
    {
        var guide   = bowGuideController;
        if(guide == null) return;

        guide.hide();
    }

    /// <summary>
    /// Resets idle to frame 0 and samples it, so the pose snaps back at once.
    /// </summary>
    public void idle()
    {
        anim.Stop(anim_startShoting);
        anim.Stop(anim_pullingBow);
        anim[anim_idle].time = 0f;
        anim.Play(anim_idle);
        anim.Sample();
    }

    public void shotAnim()
    {
        anim.Stop(anim_startShoting);
        anim.Stop(anim_pullingBow);
        anim.Play(anim_shot);
        // Returns to idle once the shot clip ends.
        anim.PlayQueued(anim_idle);
    }

    /// <summary>
    /// Waits the given seconds, then disables the Animation component when stop is true and enables
    /// it otherwise.
    /// </summary>
    public IEnumerator stopAnimation(bool stop, float time)
    {
        yield return new WaitForSeconds(time);

        anim.enabled    = !stop;
    }

    public void walkToWard()
    {
        anim.Play(anim_walkToWard);
    }

    public void walkBackWard()
    {
        anim.Play(anim_walkBackWard);
    }

    public void walkStop()
    {
        anim.Play(anim_walkStop);
    }

    /// <summary>
    /// The body is made dynamic and its joints enabled before the impulse, so the hit part can
    /// respond. Idle is frozen at frame 0, and the Animation component is disabled 0.02 s later.
    /// </summary>
    public void die(Rigidbody2D hitBodyPart, Vector2 force)
    {
        if (!alive)
        {
            return;
        }

        startGenerator.beStatic(false);
        startGenerator.enableJoints(true);
        startGenerator.resetHingeJoint2D();

        alive = false;

        anim.Play(anim_idle);
        anim[anim_idle].speed = 0f;
        anim[anim_idle].normalizedTime = 0f;
        StartCoroutine(stopAnimation(true, 0.02f));

        if (hitBodyPart != null)
        {
            hitBodyPart.AddForce(force, ForceMode2D.Impulse);
        }

        float hitPart_minForce = 20f;
        float hitPart_maxForce = 50f;

        float hitRest_minForce = 20f;
        float hitRest_maxForce = 30f;

        //Hit Body Part
        float hitPartForce = Random.Range(hitPart_minForce, hitPart_maxForce);

        //Hit Rest
        float hitRestForce = Random.Range(hitRest_minForce, hitRest_maxForce);
        float hitRestAngle = Random.Range(-45f, 60f);
        float hitPartAngle = Random.Range(45f + 90f, -45f + 90f);

        if (force.x < 90f)
        {
            hitRestAngle = 180f - hitRestAngle;
            hitPartAngle = 180f - hitPartAngle;
        }

        
        var canvas  = transform.getParent(typeof(Canvas));
        // SetParent keeps the world position by default, so the body stays in place when it leaves
        // the character hierarchy.
        transform.SetParent(canvas);

        if(destroyDelay >= 0) Destroy(gameObject, destroyDelay);
    }

    private IEnumerator minusSuperArrow(float time)
    {
        yield return new WaitForSeconds(time);

        addSuperArrow(-1);
    }

    /// <summary>
    /// The result is clamped at zero; with superArrow 0, adding -1 leaves 0 and setWeapon is not
    /// called. The weapon swaps only when the count changes.
    /// </summary>
    public void addSuperArrow(int value)
    {
        var _num    = Mathf.Max(superArrow + value, 0);
        if(_num != superArrow)
        {
            superArrow  = _num;
            setWeapon(superArrow > 0 ? 1 : 0);
        }
    }

    private int randomSign()
    {
        // Random.Range(0, 100) on ints gives 0..99, so odd gives -1 and even gives 1, each with 50
        // of the 100 values.
        return (Random.Range(0, 100) % 2 != 0) ? -1 : 1;
    }

    /// <summary>
    /// A negative velocity or no active generator plays idle instead. minusSuperArrow runs after
    /// the plain shot clip length, which does not depend on delayShot.
    /// </summary>
    public void shot(float velocity, float targetAngle, Vector3 target)
    {
        if (!alive)
        {
            return;
        }

        if (velocity >= 0f && isShootable())
        {
            StartCoroutine(_shot(targetAngle, velocity, target, anim[anim_shot].length * delayShot));

            StartCoroutine(minusSuperArrow(anim[anim_shot].length));

            shotAnim();

        }
        else
        {
            idle();
        }
    }

    public void bowling(float pullingTime, float shotTime)
    {
        if (!alive)
        {
            return;
        }

        onBowPulling.Invoke();

        setBow(shotTime, pullingTime);
    }
    
    /// <summary>
    /// While a call is waiting, the shooting flag makes any further call return at once. Each
    /// active generator is hidden and spawns an arrow at targetAngle plus its angleOffset.
    /// </summary>
    private IEnumerator _shot(float targetAngle, float velocity, Vector3 target, float shootDelay)
    {
        if (shooting)
        {
            yield break;
        }
        shooting    = true;
        yield return new WaitForSeconds(shootDelay);

        foreach(var x in weaponGenerators)
        {
            if(!x.gameObject.activeSelf) continue;

            x.gameObject.SetActive(false);
            var relativeAngle   = x.angleOffset;
            var arrowGO   = genNewArrow(x.arrowPrefab, transform.getParent(typeof(Canvas)), x.castIgnoreTransform, targetAngle + relativeAngle);
            if(controlArrowLayer)
            {
                if(cs.archer.gameObject.layer == LayerMask.NameToLayer("StickmanA"))
                {
                    foreach(var last in arrowGO.GetComponentsInChildren<Transform>())
                    {
                        last.gameObject.layer   = LayerMask.NameToLayer("ArrowA");
                    }
                }
                else
                {
                    foreach(var last in arrowGO.GetComponentsInChildren<Transform>())
                    {
                        last.gameObject.layer   = LayerMask.NameToLayer("ArrowB");
                    }
                }
            }

            var shot    = arrowGO.GetComponent<ArrowController>();
            var speed   = shot.angleToSpeedToDestination(targetAngle, target);
            // A NaN speed from the target calculation falls back to the velocity passed in.
            shot.shot(!float.IsNaN(speed) ? speed : velocity);
            
            // Each arrow starts its own reload timer.
            StartCoroutine(reloadArrow(arrowLoadingTime));

            // This is in addition to the OnArrowHit listener that genNewArrow adds, so both run on
            // each hit.
            shot.onHit.AddListener(arrowHit);

            shooting    = false;
        }
    }

    bool shooting = false;

    /// <summary>
    /// Shows every generator in the list again, including ones that were inactive before the shot.
    /// </summary>
    private IEnumerator reloadArrow(float time)
    {
        yield return new WaitForSeconds(time);

        foreach(var x in weaponGenerators)
        {
            x.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// When the archer is mirrored (negative x lossy scale), the arrow is flipped and turned by 180
    /// degrees. Its rect centre is placed on the starter's rect centre in world space. Trails are
    /// cleared so no streak is drawn from the prefab's position.
    /// </summary>
    private RectTransform genNewArrow(RectTransform prefab, Transform parent, RectTransform starter, float angle)
    {
        RectTransform arrow     = Instantiate(prefab, parent, false);
        arrow.GetComponent<ArrowController>().onHit.AddListener(OnArrowHit);
        var lossyScale  = transform.lossyScale;
        if(lossyScale.x < 0)
        {
            arrow.localScale    = new Vector3(-UniversalFunc.laydau(arrow.parent.lossyScale.x) * arrow.localScale.x, arrow.localScale.y, arrow.localScale.z);
            arrow.rotation      = Quaternion.Euler(0f, 0f, angle - 180f);
        }
        else
        {
            arrow.rotation      = Quaternion.Euler(0f, 0f, angle);
        }
        arrow.position      = starter.TransformPoint(starter.rect.center) - arrow.TransformVector(arrow.rect.center);
        
        arrow.gameObject.AddComponent<TriggerEnterExitCallback2D>().onTriggerEnter.AddListener(OnArrowTriggerEnter);
        var collders    = arrow.GetComponentsInChildren<Collider2D>(true);
        foreach(var _this in ignoreList)
        {
            foreach(var that in collders)
            {
                Physics2D.IgnoreCollision(that, _this);
            }
        }
        // Arrows also ignore the collider of the ShieldController under the owning character.
        if(cs != null && cs.GetComponentInChildren<ShieldController>() != null)
        {
            var shieldColl  = cs.GetComponentInChildren<ShieldController>().GetComponent<Collider2D>();
            foreach(var x in collders)
            {
                Physics2D.IgnoreCollision(x, shieldColl);
            }
        }

        foreach(var x in arrow.GetComponentsInChildren<TrailRenderer>(true))
        {
            x.Clear();
        }
        return arrow;
    }

    /// <summary>
    /// Looks for the CharacterDamageReceiver ancestor of the hit collider; stopDestroy and the
    /// damage are applied only when that receiver is found.
    /// </summary>
    public void arrowHit(float damage, ArrowController arrow, Collision2D other)
    {
        var co      = other.collider.transform.getParent(typeof(CharacterDamageReceiver));
        var receiver   = co.GetComponent<CharacterDamageReceiver>();
        if(receiver == null)
        {
            return;
        }
        arrow.stopDestroy();
        receiver.beHit(damage, other);
    }

    /// <summary>
    /// True while at least one weapon generator's GameObject is active.
    /// </summary>
    public bool isShootable()
    {
        foreach(var x in weaponGenerators)
        {
            if(x.gameObject.activeSelf) return true;
        }
        return false;
    }

    private WeaponGenerator[]   weaponGenerators;
}
