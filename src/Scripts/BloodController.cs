/*
 * Plays a single blood particle burst and then removes itself. Start applies duration, lifeTime
 * and rateOverTimeScale to the child particle system; callers set these before Start runs. It then
 * tilts the system by angle, plays it, and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodController : MonoBehaviour {

	[System.NonSerialized] public float angle = 0f; //-plane angle enter to the body
	ParticleSystem bloodParticleSystem;
	[System.NonSerialized] public float duration = 1f;
	[System.NonSerialized] public float lifeTime = 5f;
    [System.NonSerialized] public float rateOverTimeScale = 1f;
    
	void Start ()
	{
		bloodParticleSystem = transform.Find("BloodParticleSystem").GetComponent<ParticleSystem>();
		bloodParticleSystem.Stop();

		//set rate over time
		var emission = bloodParticleSystem.emission;
		// Scales the constant rate: 50 per second at 0.5 becomes 25.
		emission.rateOverTime = emission.rateOverTime.constant * this.rateOverTimeScale;
		
		var main = bloodParticleSystem.main;
		main.duration = duration;
		main.startLifetime = lifeTime;


		// Replaces only the x rotation, with -angle.
		bloodParticleSystem.transform.rotation = Quaternion.Euler (-angle, bloodParticleSystem.transform.eulerAngles.y, bloodParticleSystem.transform.eulerAngles.z);
		bloodParticleSystem.Play();


		// Waits for emission plus the last particle's life, so the defaults give 1 + 5 = 6
		// seconds.
		StartCoroutine(autoDestroy(duration + lifeTime));

	}

	IEnumerator autoDestroy (float time)
	{
		yield return new WaitForSeconds (time);
		Destroy(this.gameObject);
	}

	//set collision for blood particle system ground
	void enableCollision(bool enable)
	{
		var collision = bloodParticleSystem.collision;
		collision.enabled = enable;
	}
}
