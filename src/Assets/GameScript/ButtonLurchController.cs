/*
 * Gives a UI element a press animation and click sound, and turns pointer input into onTouched on
 * press and onClicked on release. Input comes either through EventTrigger entries added in Awake
 * or, when animateonEventTrigger is false, through a rectangle hit test in Update. Both paths lead
 * to onPointerEnter, which restarts the PlayAnimation coroutine, and to onPointerClicked. Awake
 * registers the Lurch clip and OnEnable rewinds it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonLurchController : MonoBehaviour
{
    /// <summary>
    /// Raised after PointerClick, or when the manual hit test sees both the press and the release
    /// inside the rect.
    /// </summary>
    public UnityEvent onClicked = new UnityEvent();
    public UnityEvent onTouched = new UnityEvent();
    public bool animateonEventTrigger = true;

    Animation animation;
    AnimationClip source;
    AudioSource audioSource;
    AudioClip media;
    /// <summary>
    /// Records whether the last press landed inside the rect; a release counts as a click only when
    /// it is set.
    /// </summary>
    bool mouseEnter;
    // Use this for initialization
    void Awake()
    {
        media = Resources.Load("click", typeof(AudioClip)) as AudioClip;
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        source = Resources.Load("Lurch", typeof(AnimationClip)) as AnimationClip;
        animation = GetComponent<Animation>();
        if (animation == null)
        {
            animation = gameObject.AddComponent<Animation>();
        }

        // Awake reads the loaded clip's name, so a Lurch AnimationClip must be loadable from
        // Resources; WrapMode.Once stops it after one pass.
        animation.AddClip(source, source.name);
        animation[source.name].wrapMode = WrapMode.Once;
        animation[source.name].layer = 100;

        if (animateonEventTrigger)
        {
            //add image for raycast
            if (GetComponent<Image>() == null)
            {
                // Alpha 0 keeps the Image invisible but still gives the raycaster a graphic to
                // hit, which the EventTrigger needs.
                var image = gameObject.AddComponent<Image>();
                image.color = new Color(1, 1, 1, 0);
            }

            //event lurch
            EventTrigger trigger = GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { onPointerEnter(data); });
            trigger.triggers.Add(entry);

            //event click
            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerClick;
            entry2.callback.AddListener((data) => { onPointerClicked(data); });
            trigger.triggers.Add(entry2);
        }

    }

    void OnEnable()
    {
        // Playing, sampling and then stopping at normalized time 0 poses the object on the clip's
        // first frame without running it.
        animation[source.name].normalizedTime = 0;
        animation.Play(source.name);
        animation.Sample();
        animation.Stop();
    }

    void OnDisable()
    {
    }


    void Update()
    {
        if (!animateonEventTrigger)
        {
            if (Input.GetMouseButtonDown(0))
            {
                RectTransform rect = GetComponent<RectTransform>();
                Vector2 pos1 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 min_rect = transform.TransformPoint(rect.rect.min);
                Vector2 max_rect = transform.TransformPoint(rect.rect.max);
                if (pos1.x > min_rect.x && pos1.x < max_rect.x && pos1.y > min_rect.y && pos1.y < max_rect.y)
                {
                    onPointerEnter(null);
                    mouseEnter = true;
                }
                else
                {
                    mouseEnter = false;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                RectTransform rect = GetComponent<RectTransform>();
                Vector2 pos1 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 min_rect = transform.TransformPoint(rect.rect.min);
                Vector2 max_rect = transform.TransformPoint(rect.rect.max);

                if (pos1.x > min_rect.x && pos1.x < max_rect.x && pos1.y > min_rect.y && pos1.y < max_rect.y && mouseEnter)
                {
                    onPointerClicked(null);
                }
                mouseEnter = false;
            }
        }
    }

    void onPointerClicked(BaseEventData eventData = null)
    {
        onClicked.Invoke();
    }
    void onPointerEnter(BaseEventData eventData = null)
    {
        // EventTrigger callbacks still arrive while this component is disabled, so a disabled
        // button neither animates nor raises onTouched.
        if (!enabled)
        {
            return;
        }
        // Stopping the running coroutine lets a quick second press restart the lurch from time 0.
        StopAllCoroutines();
        StartCoroutine(PlayAnimation(animation, source.name, false, null));

        onTouched.Invoke();
        audioSource.PlayOneShot(media);
    }

    /// <summary>
    /// With waitEndOfFrame true it only calls Play and ends, and actionFinish is never called.
    /// Otherwise it steps the clip by hand with Time.realtimeSinceStartup, so the clip plays even
    /// when Time.timeScale is 0. Loop clips restart from 0 and keep playing.
    /// </summary>
    public IEnumerator PlayAnimation(Animation anima, string stateAnim, bool waitEndOfFrame, System.Action actionFinish = null)
    {
        if (waitEndOfFrame)
        {
            anima.Play(stateAnim);
            yield break;
        }

        var animState = anima[stateAnim];


        bool running = true;
        float timeRun = 0, tprev = 0;
        float timeTmp = 0, tDelta = 0;
        anima.Play(stateAnim);
        tprev = Time.realtimeSinceStartup;
        while (running)
        {
            timeTmp = Time.realtimeSinceStartup;
            tDelta = timeTmp - tprev;
            tprev = timeTmp;
            timeRun += tDelta;

            // Example: a 0.5 s clip with 0.25 s elapsed gets normalizedTime 0.5, and Sample
            // applies that pose at once.
            animState.normalizedTime = timeRun / animState.length;
            anima.Sample();
            if (timeRun >= animState.length)
            {
                if (animState.wrapMode != WrapMode.Loop)
                {
                    running = false;

                }
                else
                {
                    timeRun = 0;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        yield return null;

        if (actionFinish != null)
        {
            actionFinish.Invoke();
        }
    }
}
