using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class DelayCallback : MonoBehaviour
{
    public float time = 1f;
    public UnityEvent onTimeFinished = new UnityEvent();

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(callback(time));
    }

    IEnumerator callback(float time)
    {
        // Realtime wait ignores Time.timeScale, so the callback still fires while paused.
        yield return new WaitForSecondsRealtime(time);
        onTimeFinished.Invoke();
        // Removes only this component, so the event fires once.
        Destroy(this);
    }
    
}
