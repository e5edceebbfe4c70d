/*
 * Shows the play button tutorial on the start menu unless GuidePref.GuideStartGame is already set,
 * and waits for it to finish before deactivating itself. The wait loop polls a local flag every
 * 0.1 s. The callback that sets it also saves the preference, so the guide appears only until it
 * is completed once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using med;
using med.advertise;

public class StartMenuGuideController : MonoBehaviour
{
    public PlayButtonGuideController playButtonGuide;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(startGuide());

    }

    IEnumerator startGuide()
    {
        // waiting for other gameobject on Start
        yield return new WaitForEndOfFrame();
        // Together with the end-of-frame yield before it, this lets other objects finish Start
        // first.
        yield return new WaitForSeconds(0f);

        if (!GuidePref.GuideStartGame.getValue())
        {
            bool startGuideFinish = false;
            startPlayButtonGuide(() => { startGuideFinish = true; Debug.Log("Completed start guide"); });
            while (startGuideFinish == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0f);
        }
        gameObject.SetActive(false);
    }

    void startPlayButtonGuide(System.Action onComplete)
    {
        // Clearing listeners added from code means only this run's callback saves the flag and
        // resumes startGuide.
        playButtonGuide.onGuideCompleted.RemoveAllListeners();
        playButtonGuide.onGuideCompleted.AddListener(() =>
        {
            GuidePref.GuideStartGame.setValue(true);
            onComplete();
        });
        SingleActive(playButtonGuide.transform);
    }

    /// <summary>
    /// Activates t alone among its siblings, which triggers its OnEnable.
    /// </summary>
    void SingleActive(Transform t)
    {
        foreach (Transform st in t.parent)
        {
            if (st != t)
            {
                st.gameObject.SetActive(false);
            }
        }
        t.gameObject.SetActive(true);
    }
}
