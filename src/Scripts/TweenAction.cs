using System;
using UnityEngine;

/// <summary>
/// Tweens a value from fromTo.x to fromTo.y over time and hands it to the action each frame;
/// at the end the action gets fromTo.y, then onFinish is called and the component removes itself.
/// </summary>
public class TweenAction : MonoBehaviour
{
	[NonSerialized] public Action onFinish;
	Action<float> action;
	Vector2 fromTo;
	float time;
	float passedTime;
	AnimationCurve curve;
	bool isIgnoreTimeScale;

	/// <summary>
	/// isIgnoreTimeScale starts false, so a StopTimeRegister freezes the tween until
	/// ignoreTimeScale is called.
	/// </summary>
	public static TweenAction addTweenAction(GameObject go, Action<float> action, Vector2 fromTo, float time, AnimationCurve curve = null)
	{
		TweenAction tween = go.AddComponent<TweenAction>();
		tween.action = action;
		tween.fromTo = fromTo;
		tween.time = time;
		tween.curve = curve;
		return tween;
	}

	/// <summary>
	/// Keep tweening while time is stopped
	/// </summary>
	public void ignoreTimeScale()
	{
		isIgnoreTimeScale = true;
	}

	void Update()
	{
		passedTime += isIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		// A time of zero or less ends on the first Update without dividing by it.
		if (passedTime < time)
		{
			// For example, with fromTo (0, 10) and time 2, the action gets 2.5 at 0.5 s.
			float t = passedTime / time;
			if (curve != null) t = curve.Evaluate(t);
			action(fromTo.x + (fromTo.y - fromTo.x) * t);
			return;
		}
		action(fromTo.y);
		if (onFinish != null) onFinish();
		// Removes only this component; the GameObject stays.
		Destroy(this);
	}
}
