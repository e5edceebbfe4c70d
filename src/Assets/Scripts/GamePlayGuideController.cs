/*
 * Runs the in-game tutorials in a fixed order: aiming, then bomb, then super damage, skipping each
 * one whose GuidePref flag is already set. Each step activates its guide object alone among its
 * siblings and subscribes a callback that saves the flag. It then polls a local flag every 0.1 s
 * until that callback runs. A congratulation view appears only if at least one step ran, and the
 * object then deactivates itself. The static inGuide lets other code see that a sequence is under
 * way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using med;
using med.advertise;

public class GamePlayGuideController : MonoBehaviour
{
    public AimingGuideController aimGuide;
    public BoomGuideController boomGuide;
    public SuperDamageGuideController superDamageGuide;
    public ItemPanelButton itemPanelButton;
    public Transform congratulationView;
    /// <summary>
    /// Set by OnEnable, OnDisable and startGuide; static, so any code can read it without a
    /// reference to this object.
    /// </summary>
    public static bool inGuide = false;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(startGuide());
    }

    IEnumerator startGuide()
    {
        // waiting for other gameobject on Start
        inGuide = false;
        // The short waits and end-of-frame yields let other objects run Start before the guides
        // look them up.
        yield return new WaitForSeconds(0.01f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.01f);
        yield return new WaitForEndOfFrame();

        bool guideStarted = false;
        inGuide = true;

        // Aiming Action Guide
        if (!GuidePref.GuideAimingAction.getValue())
        {
            bool aimingGuideFinish = false;
            // The aiming guide needs weapon 0 in the scene named PlayingScene, compared ignoring
            // case. Otherwise it selects weapon 0, sets left hand and loads the playing scene.
            if (!(WeaponPref.getCurrentActiveWeapon().ID == 0 && gameObject.scene.name.Equals("PlayingScene", System.StringComparison.OrdinalIgnoreCase)))
            {
                WeaponPref.propertyList[0].setActive();
                GamePref.setLeftHand(true);

                SceneManager.playingScene();
                yield return new WaitForEndOfFrame();
                yield return null;
            }

            guideStarted = true;
            startAimingGuide(() =>
            {
                aimingGuideFinish = true;
            });
            // Polling every 0.1 s means completion is noticed up to a tenth of a second late.
            while (!aimingGuideFinish)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // Boom Guide
        if (!GuidePref.GuideBoomAction.getValue())
        {
            bool boomGuideFinish = false;
            guideStarted = true;
            startBoomGuide(() =>
            {
                boomGuideFinish = true;
            });
            while (!boomGuideFinish)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Waits 1 s if the player is still alive after the bomb, 3 s otherwise.
            yield return new WaitForSeconds(PlayingSceneController.instance.playerAlive?1f:3f);
        }

        // Super Damage Guide
        if (!GuidePref.GuideAimingItem.getValue())
        {
            // Opens the item panel before the super damage step.
            itemPanelButton.showPanel();
            bool superDamageGuideFinish = false;
            guideStarted = true;
            startSuperDamageGuide(() =>
            {
                superDamageGuideFinish = true;
            });
            while (!superDamageGuideFinish)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0f);
        }

        // Congratulation
        if (guideStarted)
        {
            yield return new WaitForSeconds(.8f);
            congratulationView.gameObject.SetActive(true);
            Debug.Log("Done guide");
        }
        // Deactivating triggers OnDisable, which clears inGuide.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        inGuide = true;
    }

    void OnDisable()
    {
        inGuide = false;
    }

    void startAimingGuide(System.Action onComplete)
    {
        // Clearing listeners added from code keeps callbacks from an earlier run from firing; the
        // new one saves the flag before resuming startGuide.
        aimGuide.onGuideCompleted.RemoveAllListeners();
        aimGuide.onGuideCompleted.AddListener(() =>
        {
            GuidePref.GuideAimingAction.setValue(true);
            onComplete();
        });
        SingleActive(aimGuide.transform);
    }

    void startBoomGuide(System.Action onComplete)
    {
        boomGuide.onGuideCompleted.RemoveAllListeners();
        boomGuide.onGuideCompleted.AddListener(() =>
        {
            GuidePref.GuideBoomAction.setValue(true);
            onComplete();
        });
        SingleActive(boomGuide.transform);
    }

    void startSuperDamageGuide(System.Action onComplete)
    {
        superDamageGuide.onGuideCompleted.RemoveAllListeners();
        superDamageGuide.onGuideCompleted.AddListener(() =>
        {
            GuidePref.GuideAimingItem.setValue(true);
            onComplete();
        });
        SingleActive(superDamageGuide.transform);
    }

    /// <summary>
    /// Deactivates every sibling of t and activates t, which triggers the chosen guide's OnEnable
    /// setup and the OnDisable cleanup of any active sibling.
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
