/*
 * Relays each hit by passing the damage amount and collision unchanged to the onBeHit listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class CharacterDamageReceiver : MonoBehaviour {
	public DamageEvent onBeHit = new DamageEvent();
	#region DamageEvent
	[Serializable]
	public class DamageEvent : UnityEvent<float, Collision2D> { }
	#endregion
	public void beHit(float damage, Collision2D collision)
	{
		onBeHit.Invoke(damage, collision);
	}
}
