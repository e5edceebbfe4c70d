using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onTriggerEnter / onExit (this object, the other collider) for the colliders that pass the tag filters:
/// an ignored tag never passes; with acceptTags, only an accepted tag passes.
/// With affectToParent, the other collider's parents' tags count as its own.
/// </summary>
public class TriggerEnterExitCallback2D : ColliderCallbackInterface
{
	[Serializable] public class TriggerEvent2D : UnityEvent<GameObject, Collider2D> { }

	public string[] ignoreTags;
	public string[] acceptTags;
	public bool affectToParent;
	public TriggerEvent2D onTriggerEnter = new TriggerEvent2D();
	public TriggerEvent2D onExit = new TriggerEvent2D();

	void OnTriggerEnter2D(Collider2D other)
	{
		if (isAccepted(other)) onTriggerEnter.Invoke(gameObject, other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (isAccepted(other)) onExit.Invoke(gameObject, other);
	}

	bool isAccepted(Collider2D other)
	{
		// Ignoring wins: a tag in both lists never passes. A null list counts as empty.
		if (hasTag(other.transform, ignoreTags)) return false;
		return acceptTags == null || acceptTags.Length == 0 || hasTag(other.transform, acceptTags);
	}

	bool hasTag(Transform tf, string[] tags)
	{
		// Without affectToParent, only the other collider's own object is checked.
		for (; tf != null; tf = affectToParent ? tf.parent : null)
		{
			if (UniversalFunc.isExist(tf.tag, tags)) return true;
		}
		return false;
	}
}
