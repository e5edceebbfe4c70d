/*
 * Re-exposes the MonoBehaviour lifecycle callbacks as UnityEvents, so handlers wired in the
 * Inspector run on awake, start, enable, disable and destroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlankBehaviour : MonoBehaviour
{
    public UnityEvent onAwake = new UnityEvent();
    public UnityEvent onStart = new UnityEvent();
    public UnityEvent onEnable = new UnityEvent();
    public UnityEvent onDisable = new UnityEvent();
    public UnityEvent onDestroy = new UnityEvent();
    void Awake()
    {
        onAwake.Invoke();
    }

    void Start()
    {
        onStart.Invoke();
    }
    void OnEnable()
    {
        onEnable.Invoke();
    }
    void OnDisable()
    {
        onDisable.Invoke();
    }
    void OnDestroy()
    {
        onDestroy.Invoke();
    }
    public void Destroy(UnityEngine.Object obj)
    {
        // Lets an Inspector-wired event destroy any object; Unity removes it at the end of the
        // frame.
        UnityEngine.Object.Destroy(obj);
    }
}
