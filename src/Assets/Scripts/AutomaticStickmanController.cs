/*
 * Drives a computer-controlled stickman archer that shoots at the first archer found on a
 * different layer. Start takes the archer from stickmanUpdater and subscribes to its die, freeze
 * and unfreeze events. It then schedules orderShot to repeat. Each orderShot picks a random force
 * and aim and decides whether the shot aims inside or outside the rival's rect. It then starts a
 * chain of coroutines: the bow angle is tweened, then the string is pulled, then the arrow is
 * fired. Freezing cancels the schedule and pending coroutines, and unfreezing restarts them. When
 * the archer dies, this component raises its own onDie and destroys itself.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.SceneManagement;

public class AutomaticStickmanController : MonoBehaviour
{
	[NonSerialized]
	public UnityEvent onDie = new UnityEvent();
	/// <summary>
	/// Bounds for the integer Random.Range that perfectShotCount is compared with on each shot; the
	/// upper bound is exclusive, so 3 and 6 give a threshold of 3, 4 or 5.
	/// </summary>
	public static int perfectShotCountMin = 3;
	public static int perfectShotCountMax = 6;
	
	/// <summary>
	/// Base repeat interval, scaled by arrowLoadingTime / 0.2 in orderShootable; a loading time of
	/// 0.4 gives 4.5 * 2 = 9 seconds between shots.
	/// </summary>
	public static float shootDelay = 4.5f;
	
	public StickmanUpdater stickmanUpdater;	
	[System.NonSerialized]
	public StickmanArcherCharacter archer;
	public string[] rivalsTag; 
	
	/// <summary>
	/// Force is computed as minForce + random * maxForce, so with these defaults it falls between
	/// 200 and 600.
	/// </summary>
	public float minForce = 200;
	public float maxForce = 400;
	/// <summary>
	/// Normalized aim in 0..1, turned into degrees by normalizedToAngle.
	/// </summary>
	public float minNAngle = 0.3f;
	public float maxNAngle = 1f;
	
	/// <summary>
	/// Degrees used by normalizedToAngle; a normalized 0.5 maps to -0.1 here.
	/// </summary>
	public float minimumAngle = -50.1f;
	public float maximumAngle = 49.9f;

	StickmanArcherCharacter rival;

	Transform masterStand;
	
	int shotCount;
	int randomAfterSpecific = 3;
	/// <summary>
	/// Counts shots since the last inside shot; after such a shot it is reset to 0 and then
	/// incremented back to 1.
	/// </summary>
	int perfectShotCount = 1;
	

	void Start()
	{
		archer = stickmanUpdater.stickman;
		
		// Takes the first child named exactly "Hand_HHHAND"; indexing [0] throws if the generator
		// has no such child.
		masterStand = getAllChildByName(archer.archer.GetComponent<StickmanStartGenerator>().childs, "Hand_HHHAND", true)[0].transform;
		archer.onDie.AddListener(onStickmanArcherDie);
		updateRival();
		randomAfterSpecific = UnityEngine.Random.Range(3, 6);
		// Must run after updateRival and the listener setup so the first scheduled shot has a
		// rival to look for.
		orderShootable();
		archer.onFreeze.AddListener(orderFreeze);
		archer.onUnfreeze.AddListener(orderShootable);
	}

	void orderShootable()
	{
		// Cancelling first keeps repeated unfreeze events from stacking several repeating
		// schedules.
		orderFreeze();
		// The first shot comes 0.5 s after scheduling.
		InvokeRepeating("orderShot", 0.5f, shootDelay * (stickmanUpdater.stickman.archer.arrowLoadingTime / 0.2f));
	}

	void orderFreeze()
	{
		// Stops pending orderShot, bow, pull and shot coroutines so a frozen archer does not fire
		// a shot already in progress.
		StopAllCoroutines();
		CancelInvoke();
	}

	void onStickmanArcherDie()
	{
		onDie.Invoke();
		// Only this component is destroyed, not the GameObject; OnDestroy then removes the
		// listeners.
		Destroy(this);
	}

	void OnDestroy()
	{
		// archer is still null if Start never ran, so there is nothing to unsubscribe.
		if(archer == null) return;
		archer.onDie.RemoveListener(onStickmanArcherDie);
		archer.onFreeze.RemoveListener(orderFreeze);
		archer.onUnfreeze.RemoveListener(orderShootable);
	}

	void updateRival()
	{
		// Picks the first StickmanArcherCharacter on another layer, or null when there is none.
		rival = FindObjectsOfType<StickmanArcherCharacter>().Where(a => a.gameObject.layer != archer.gameObject.layer).FirstOrDefault();
	}
	
	void orderShot()
	{
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// Skips the shot while a PlayingScene or an active Loading scene reports not playing; in
		// scenes with any other name the archer always shoots.
		if((sceneName.Contains("PlayingScene") && !PlayingSceneController.playing)
			|| (sceneName.Contains("Loading") && OnlineLoadingSceneController.instance != null && !OnlineLoadingSceneController.playing))
		{
			return;
		}
		
		// The rival is looked up again on every shot, because the previous one may have died or
		// been replaced.
		updateRival();
		if(rival == null)
		{
			return;
		}
		
		float random = UnityEngine.Random.Range(0f, 1f);
		float force = minForce + (random * maxForce);
		float normalizedAngle = UnityEngine.Random.Range(minNAngle, maxNAngle);
		// A rival that is not more than 100 units below this archer, or that stands on a
		// MovableObject, gets the middle angle of 0.5.
		if(rival.archer.transform.position.y >= archer.transform.position.y - 100 || rival.GetComponentInParent<MovableObject>() != null)
		{			
			normalizedAngle = 0.5f;
		}
		// An archer that is not on a MovableObject and whose local y is above 100 rolls a random
		// angle again, overriding the 0.5.
		if(archer.GetComponentInParent<MovableObject>() == null)
		{
			if(archer.transform.localPosition.y > 100)
			{
				normalizedAngle = UnityEngine.Random.Range(minNAngle, maxNAngle);
			}
		}
		shotCount = shotCount + 1;
		float perfectRate = 0;
		// The threshold is re-rolled each shot. Tracing from the start: counts 1 and 2 are below
		// any threshold, so the first inside shot comes on the third shot at the earliest and the
		// fifth at the latest.
		if (perfectShotCount >= UnityEngine.Random.Range(perfectShotCountMin, perfectShotCountMax)) {
			perfectShotCount = 0;
			randomAfterSpecific = UnityEngine.Random.Range (3, 6);
			// A rate of 1 aims anywhere inside the target rect; -1 makes getRandomPosition aim
			// above or below it.
			perfectRate = 1;
		} else {
			perfectRate = -1;
		}
		perfectShotCount = perfectShotCount + 1;
		
		// pullDuration and freezeDuration are both 1 second.
		StartCoroutine(orderShot(normalizedAngle, force, 1, 1, rival.archer.transform, perfectRate));
	}

	/// <summary>
	/// Returns a world point to shoot at. For a target not on a MovableObject, the point is taken
	/// along the rect's min-to-max diagonal, with x forced to the target's x so only the height
	/// varies. With rate 1, t spans 0..1. With rate -1, r spans -1..1: a negative r is used as is,
	/// below min, and a positive r becomes 1 + r, above max, so the point lies outside the rect.
	/// </summary>
	Vector2 getRandomPosition(RectTransform rt, float rate)
	{
		Vector2 targetPos = new Vector2();		
		MovableObject movable = rt.GetComponentInParent<MovableObject>();
		if(movable == null)
		{
			RectTransform transform = rt;
			if(rate >= 0)
			{
				targetPos = transform.TransformPoint(Vector2.LerpUnclamped(transform.rect.min, transform.rect.max, UnityEngine.Random.Range(0.5f - rate*0.5f, 0.5f+rate*0.5f)));
			}
			else
			{
				float random = UnityEngine.Random.Range(rate, -rate);
				targetPos = transform.TransformPoint(Vector2.LerpUnclamped(transform.rect.min, transform.rect.max, random < 0 ? random : 1 + random));
			}
			targetPos.x = rt.position.x;
			return targetPos;
		}
		
		// For a target on a MovableObject, rate is ignored and the point is picked at random
		// between the first two children of the sibling "StickmanMovePoint".
		Transform top = movable.transform.parent.Find("StickmanMovePoint");

		RectTransform rect = rt;
		Vector2 offset = rect.TransformVector(rect.rect.size / 2);
		
		Vector2 to = top.GetChild(0).position;
		Vector2 from = top.GetChild(1).position;
		// Swapping puts the lower point in to; both points are then raised by half the rect's
		// world height.
		if(from.y < to.y)
		{
			Vector2 temp = to;
			to = from;
			from = temp;
		}
		to += new Vector2(0, offset.y);
		from += new Vector2(0, offset.y);
		
		return Vector2.Lerp(to, from, UnityEngine.Random.Range(0f, 1f));
	}

	/// <summary>
	/// After freezeDuration, the bow tween starts at once, the pull starts after bowTime, and the
	/// shot fires after bowTime + pullTime + pullDuration. For example, an angle of 0.5 gives 0.25
	/// + 0.3 + 1 = 1.55 s.
	/// </summary>
	IEnumerator orderShot(float normalizedAngle, float force, float pullDuration, float freezeDuration, Transform target, float rate)
	{
		yield return new WaitForSeconds(freezeDuration);
		float maxValue = Mathf.Max(Mathf.Min(1f, (force - minForce) / maxForce));
		float bowTime = normalizedAngle * 0.5f;
		float pullTime = 0.3f;
		StartCoroutine(bow(normalizedAngle, bowTime, 0.0f));
		
		float pullValue = minForce / (minForce + maxForce);			
		StartCoroutine(pull(1.0f, pullTime, bowTime));
		StartCoroutine(shot(force, normalizedToAngle(normalizedAngle), target, rate, bowTime + pullTime + pullDuration));
	}

	/// <summary>
	/// When the archer's x scale is negative, both limits are mirrored as 180 - a, so 0 maps to
	/// 230.1 and 1 maps to 130.1.
	/// </summary>
	float normalizedToAngle(float normalizedAngle)
	{		
		float minimumAngle = this.minimumAngle;
		float maximumAngle = this.maximumAngle;
		if(archer.archer.transform.lossyScale.x < 0)
		{
			minimumAngle = 180f - minimumAngle;
			maximumAngle = 180f - maximumAngle;
			return Mathf.Lerp(minimumAngle, maximumAngle, normalizedAngle);						
		}
		else
		{
			return Mathf.Lerp(minimumAngle, maximumAngle, normalizedAngle);			
		}
	}

	/// <summary>
	/// iTween.ValueTo calls the method named in "onupdate" on this GameObject each frame, so
	/// renaming bowingUpdate or pullingUpdate breaks the tween.
	/// </summary>
	IEnumerator bow(float angle, float buildTime, float delay)
	{
		yield return new WaitForSeconds(delay);
		Hashtable args = new Hashtable();
		args.Add("from", archer.automaticStickmanStartBowing);
		args.Add("to", angle);
		args.Add("time", buildTime);
		args.Add("easeType", "linear");
		args.Add("onupdate", "bowingUpdate");
		iTween.ValueTo(gameObject, args);		
	}

	void bowingUpdate(float normalizedAngle)
	{
		// Each update passes -1 in the slot it is not driving: the bow tween sets only the angle,
		// and the pull tween sets only the pull.
		archer.archer.bowling(-1, normalizedAngle);
	}

	IEnumerator pull(float power, float fillTime, float delay)
	{
		yield return new WaitForSeconds(delay);
		Hashtable args = new Hashtable();
		args.Add("from", 0);
		args.Add("to", power);
		args.Add("time", fillTime);
		args.Add("easeType", "linear");
		args.Add("onupdate", "pullingUpdate");
		iTween.ValueTo(gameObject, args);
	}

	void pullingUpdate(float percent)
	{
		archer.archer.bowling(percent, -1);
	}
	
	IEnumerator shot(float force, float swingAngle, Transform target, float rate, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// A NaN position is passed to the archer when there is no target.
		Vector2 targetPos = new Vector2(float.NaN, float.NaN);
		if(target != null)
		{
			targetPos = getRandomPosition(target.GetComponent<RectTransform>(), rate);
		}
		
		archer.archer.shot(force, swingAngle, targetPos);
	}
	
	Vector2 getForceByVector(Vector2 target, Vector2 lineOOne, Vector2 lineTwo)
	{
		float ax = lineOOne.x;
		float ay = lineOOne.y;
		float cosT1 = (target.x/target.y);
		float x3 = lineTwo.x;
		float y3 = lineTwo.y;
		
		float vx = Mathf.Sqrt((-2f*(ax-ay*cosT1))/(y3*cosT1-x3));
		float vy = (ay/vx - y3*vx/2f)*cosT1;
		float tanT0 = vy/cosT1;
		
		return new Vector2(vy, tanT0);
	}

	/// <summary>
	/// With exactMatch the name must match exactly, case included; otherwise a case-insensitive
	/// substring match is used. Returns an empty array when nothing matches.
	/// </summary>
	GameObject[] getAllChildByName(GameObject[] children, string name, bool exactMatch = true)
	{
		List<GameObject> result = new List<GameObject>();
		foreach(GameObject child in children)
		{
			if(exactMatch ? child.name.Equals(name) : child.name.ToLower().Contains(name.ToLower()))
			{
				result.Add(child);
			}
		}
		return result.ToArray();
	}
}
