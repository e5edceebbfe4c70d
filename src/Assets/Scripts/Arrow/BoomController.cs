/*
 * Turns this object into a one-shot bomb that goes off when the added trigger helper reports that
 * a solid collider has left it. On that report it raises onExplode and kills every unshielded
 * character inside affectArea. It also hides its own Image, shows the Exploder and Image children,
 * and plays a hit or miss sound. The exploded flag turns every later report into a no-op.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoomController : MonoBehaviour
{
    /// <summary>
    /// Latches on the first solid exit, so the explosion, sounds and destroys run only once even if
    /// more colliders leave before the object is gone.
    /// </summary>
    private bool exploded;

    public string[] ignoreTags;

    public AudioClip freeExplode;
    public AudioClip damageExplode;
    private AudioSource soundSource;

    //explodable area
    public CircleCollider2D affectArea;

    public UnityEvent onExplode = new UnityEvent();

    void Awake()
    {
        // The source lives on this object, so any clip still playing ends when the object is
        // destroyed one second after the blast.
        soundSource = gameObject.AddComponent<AudioSource>();
        soundSource.volume = 0.6f;

        TriggerEnterExitCallback2D triggerCallback = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        // The array reference is handed over in Awake, so assigning a new array to ignoreTags
        // later is not seen by the helper.
        triggerCallback.ignoreTags = ignoreTags;
        triggerCallback.onExit.AddListener(OnBoomCollision);
    }

    private void OnBoomCollision(GameObject obj, Collider2D collider)
    {
        // Trigger colliders never set the bomb off; only solid ones do.
        if (collider.isTrigger)
        {
            return;
        }

        if (exploded)
        {
            return;
        }
        exploded = true;
        onExplode.Invoke();
        bool collideWithEnemy = calculateExplosion(collider);
        var exploder = transform.Find("Exploder");
        var image = transform.Find("Image");
        GetComponent<Image>().enabled = false;
        exploder.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        // Exploder shows for 0.2 s, and the Image child stays until the whole object goes at 1 s.
        Destroy(exploder.gameObject, 0.2f);
        Destroy(gameObject, 1f);

        //sound
        if (collideWithEnemy)
        {
            soundSource.PlayOneShot(damageExplode);
        }
        else
        {
            soundSource.PlayOneShot(freeExplode);
        }
    }

    private bool calculateExplosion(Collider2D collider)
    {
        bool hasDamage = false;


        // An arrow that set the bomb off is removed along with it.
        if (collider.transform.GetComponent<ArrowController>() != null)
        {
            Destroy(collider.gameObject);
        }

        CircleCollider2D damageRange = affectArea;
        Vector2 point = damageRange.transform.TransformPoint(damageRange.offset);
        // World radius scales by lossyScale.x only: radius 40 under scale 0.5 gives 20.
        float radius = damageRange.radius * damageRange.transform.lossyScale.x;

        Collider2D[] under = Physics2D.OverlapCircleAll(point, radius);
        foreach (Collider2D current in under)
        {
            var obj = current.transform.getParent(typeof(StickmanArcherCharacter));
            StickmanArcherCharacter character = obj.GetComponent<StickmanArcherCharacter>();
            if (character != null)
            {
                var shield = character.GetComponentInChildren<ShieldController>();
                // A ShieldController anywhere under the character saves it; only unshielded
                // characters die and switch on the damage sound.
                if (shield == null)
                {
                    character.die(null, current.transform.position - transform.position);
                    //for sound
                    hasDamage = true;
                }
            }
        }

        return hasDamage;
    }
}
