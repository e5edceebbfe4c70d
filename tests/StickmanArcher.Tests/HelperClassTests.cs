/*
 * Checks two helper classes through the test host. TweenAction feeds interpolated values to a
 * callback over time, then fires onFinish and removes its component. The trigger callback raises
 * enter and exit only for colliders whose tag is accepted and not ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The rules of the game's own helper classes: TweenAction and the trigger callback.
public class HelperClassTests : GameTest
{
    [Fact]
    public void TweenActionReachesItsEndValueThenCallsOnFinishAndRemovesItself()
    {
        Host.Reset();
        GameObject go = null;
        Host.Build(() => go = new GameObject("tweened"));
        var values = new List<float>();
        int finished = 0;
        // Tweens from 2 to 10 over one second, passing each value to the list.
        TweenAction tween = TweenAction.addTweenAction(go, values.Add, new Vector2(2, 10), 1f);
        tween.onFinish += () => finished++;

        Host.Wait(0.5f);
        // Halfway, 2 + 0.5 × 8 = 6; the range allows for frame steps.
        Assert.InRange(values[values.Count - 1], 5f, 7f);
        Assert.Equal(0, finished);
        Host.Wait(1f);
        Assert.Equal(10f, values[values.Count - 1]);
        Assert.Equal(1, finished);
        // At the end the value is exactly 10, onFinish ran once, and the component is gone.
        Assert.Null(go.GetComponent<TweenAction>());
    }

    [Fact]
    public void TriggerCallbackRaisesItsEventsOnlyForAcceptedNotIgnoredTags()
    {
        Host.Reset();
        TriggerEnterExitCallback2D callback = null;
        Collider2D arrow = null, shield = null, ground = null;
        Host.Build(() =>
        {
            callback = new GameObject("item").AddComponent<TriggerEnterExitCallback2D>();
            callback.acceptTags = new[] { "Arrow", "Shield" };
            // Shield is both accepted and ignored; ignoring wins. The ground collider has no
            // accepted tag.
            callback.ignoreTags = new[] { "Shield" };
            arrow = new GameObject("arrow").AddComponent<BoxCollider2D>();
            arrow.tag = "Arrow";
            shield = new GameObject("shield").AddComponent<BoxCollider2D>();
            shield.tag = "Shield";
            ground = new GameObject("ground").AddComponent<BoxCollider2D>();
        });
        var entered = new List<Collider2D>();
        var exited = new List<Collider2D>();
        callback.onTriggerEnter.AddListener((go, other) => entered.Add(other));
        callback.onExit.AddListener((go, other) => exited.Add(other));

        foreach (Collider2D other in new[] { arrow, shield, ground })
        {
            // Each collider enters and then exits, but only the arrow raises either event.
            Host.SendTrigger(callback.gameObject, other, true);
            Host.SendTrigger(callback.gameObject, other, false);
        }
        Assert.Equal(new[] { arrow }, entered);
        Assert.Equal(new[] { arrow }, exited);
    }
}
