/*
 * Plays a coin flight. The root moves from the input transform to the output transform over tHide
 * seconds, while each child coin slides from its own offset to the root's center over tMove
 * seconds. All of these tweens ignore the time scale. Awake deactivates the object, and
 * collectedCoinAnimation switches it on again.
 */
using UnityEngine;

public class CollectedCoinController : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void collectedCoinAnimation(Transform source, Transform input, Transform output, float tScale, float tMove, float tHide, bool autoDestroy = false)
    {

        Transform start = input;
        Transform end = output;
        Transform rootPos = source;
        //add tween component
        TweenAction tweenRootConstantPos = TweenAction.addTweenAction(rootPos.gameObject, (float a) =>
        {
            rootPos.position = Vector3.Lerp(start.position, end.position, a);
        },
                new Vector2(0, 1), tHide);
        tweenRootConstantPos.ignoreTimeScale();

        rootPos.gameObject.SetActive(true);
        //coin particle move
        for (int i = 0; i < rootPos.childCount; i++)
        {
            Transform idCollectedCoin = rootPos.GetChild(i);
            Vector3 childBeginPos = idCollectedCoin.localPosition;
            TweenAction tweenMoveCoin = TweenAction.addTweenAction(idCollectedCoin.gameObject, (float a) =>
            {
                idCollectedCoin.localPosition = Vector3.Lerp(childBeginPos, new Vector3(0, 0, 0), a);
            }, new Vector2(0, 1), tMove);
            tweenMoveCoin.ignoreTimeScale();
        }

        // If source is this object's own transform and it is waking for the first time, activating
        // it runs Awake, which deactivates it again; this call turns it back on.
        gameObject.SetActive(true);
        if (autoDestroy)
        {
            // With autoDestroy, the root is destroyed after tHide seconds and also when its
            // position tween finishes.
            Destroy(rootPos.gameObject, tHide);
            tweenRootConstantPos.onFinish += () =>
            {
                Destroy(rootPos.gameObject);
            };
        }
    }
}
