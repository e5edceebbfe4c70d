/*
 * Counts down from duration, shows the time as mm:ss in the Text every 0.2 s, and fires
 * onCountFinish when it reaches zero, then removes itself. stop pauses both counting and display.
 * resetTime restarts from duration less an optional amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CountdownController : MonoBehaviour
{
    public float duration;

    private Text timer;

    public UnityEvent onCountFinish = new UnityEvent();
    [System.NonSerialized]
    public bool stop;


    /// <summary>
    /// NaN marks the time as unset, so Awake fills in duration only if nothing set it earlier.
    /// </summary>
    private float _time = float.NaN;


    /// <summary>
    /// The first two Update calls are skipped, so no time is taken off on the opening frames.
    /// </summary>
    private int frameSkip = 2;

    void Awake()
    {
        if (float.IsNaN(_time))
        {
            _time = duration;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        timer = GetComponent<Text>();
        StartCoroutine(updateTime(0));
        timer.text = secondsToString(_time);
    }

    IEnumerator updateTime(float sec)
    {
        yield return new WaitForSeconds(sec);

        if (!stop)
        {
            timer.text = secondsToString(_time);
        }

        // Each run schedules the next, so refreshing continues even while stopped.
        StartCoroutine(updateTime(0.2f));
    }

    // Update is called once per frame
    void Update()
    {
        if (frameSkip > 0)
        {
            frameSkip--;
            return;
        }

        if (stop)
        {
            return;
        }

        _time = _time - Time.deltaTime;

        if (_time <= 0)
        {
            onCountFinish.Invoke();

            Destroy(this);
        }
    }

    public static string secondsToString(float time)
    {
        // Only the Minutes and Seconds parts are shown, so 3725 s displays as 02:05 with the hour
        // dropped.
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);

        //since a minute can't be over 60 minutes, we don't show more than 2 digits for minutes. no point.
        string timeString = string.Format("{0:D2}:{1:D2}",
        t.Minutes,
        t.Seconds);

        return timeString;
    }

    public void resetTime(float additionalTime = 0)
    {
        // The amount is subtracted: resetTime(5) with a duration of 60 restarts at 55.
        _time = duration - additionalTime;
        stop = false;
    }
}
