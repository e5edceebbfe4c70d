/*
 * Runs queued actions on Unity's main loop. The static queue and flag are shared by every
 * instance. addAction from any code marks the queue, and the next Awake, Start, FixedUpdate,
 * Update or LateUpdate of any instance runs all queued actions in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineCountdownSequeneAction : MonoBehaviour
{


    /// <summary>
    /// These only control whether the queue runs during Awake or Start. The per-frame callbacks
    /// always run it.
    /// </summary>
    public bool UpdateOnAwake = true;
    public bool UpdateOnStart = true;
    static List<System.Action> sActions = new List<System.Action>();
    static bool sShouldUpdate = false;

    void Awake()
    {
        if (UpdateOnAwake)
        {
            UpdateAction();
        }
    }
    void Start()
    {
        if (UpdateOnStart)
        {
            UpdateAction();
        }
    }
    void FixedUpdate()
    {
        UpdateAction();
    }
    void Update()
    {
        UpdateAction();

    }
    void LateUpdate()
    {
        UpdateAction();

    }

    void UpdateAction()
    {
        if (!sShouldUpdate)
        {
            return;
        }
        sShouldUpdate = false;

        // Copies and clears the queue before invoking anything. An action added while these run is
        // kept for the next pass.
        var toinvoke = sActions.ToArray();
        sActions.Clear();
        for (int i = 0; i < toinvoke.Length; i++)
        {
            toinvoke[i]();
        }
    }

    static public void addAction(System.Action newAction)
    {
        sActions.Add(newAction);
        sShouldUpdate = true;
    }
    /// <summary>
    /// Removes pending actions without running them.
    /// </summary>
    static public void clearAll()
    {
        sActions.Clear();
        sShouldUpdate = false;
    }
}
