using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts elapsed seconds while not stopped and shows them as mm:ss in text.
/// </summary>
public class CountupController : MonoBehaviour
{
    public Text text;
    [System.NonSerialized]
    public bool stop;

    /// <summary>
    /// NaN means unset, so a resetTime call made before Awake keeps its value.
    /// </summary>
    private float _time = float.NaN;

    void Awake()
    {
        if (float.IsNaN(_time))
        {
            _time = 0;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(updateTime(0));
        text.text = secondsToString(_time);
    }

    /// <summary>
    /// Refreshes every 0.2 seconds. When stopped, the text keeps the value from the last refresh,
    /// not the exact stop time.
    /// </summary>
    IEnumerator updateTime(float sec)
    {
        yield return new WaitForSeconds(sec);

        if (!stop)
        {
            text.text = secondsToString(_time);
        }

        StartCoroutine(updateTime(0.2f));
    }

    // Update is called once per frame
    void Update()
    {
        if (stop)
        {
            return;
        }

        _time = _time + Time.deltaTime;
    }

    /// <summary>
    /// Hours are dropped, so 3725 seconds shows 02:05.
    /// </summary>
    public static string secondsToString(float time)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);

        //since a minute can't be over 60 minutes, we don't show more than 2 digits for minutes. no point.
        string timeString = string.Format("{0:D2}:{1:D2}",
        t.Minutes,
        t.Seconds);

        return timeString;
    }

    /// <summary>
    /// Counting restarts from time and resumes even if it was stopped.
    /// </summary>
    public void resetTime(float time = 0)
    {
        this._time = time;
        this.stop = false;
    }

    public void stopCount()
    {
        this.stop = true;
    }
}
