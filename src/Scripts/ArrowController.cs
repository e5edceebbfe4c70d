/*
 * Controls a 2D arrow. It stays idle with physics off until shot gives it a launch velocity and
 * can first advance it along a parabola. While it flies, Update keeps a record of its three most
 * recent transforms and applies torque that turns its nose toward its velocity. On a collision,
 * hit skips filtered targets, uses raycasts along the recorded path to estimate where the arrow
 * entered, and scores the impact from speed and angle. If the score is high enough, the arrow is
 * moved, reparented and fixed, and onHit fires. angleToSpeedToDestination solves for the launch
 * speed that shot expects, and every arrow's colliders share one static list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArrowController: MonoBehaviour
{
	//set this from WeaponGenerator, then WeaponGenerator.setGenerateTag exclude this
	[System.NonSerialized] public int weaponID;

	private RectTransform rectTrans;
	
	private Rigidbody2D rb;
	/// <summary>
	/// When true, hit skips all tag and shield filtering and sticks whatever the piercing score.
	/// </summary>
	public bool forceFixed = false;

	//厚度equal偏移量 push into enemy by forde 
	public float piercing = 0.3f;
	//锋利度 piercing效果代替部分伤害 0 ~ 1
	public float sharpness = 1f;
	public float lifeTime = 10f;
	/// <summary>
	/// Caps the speed returned by angleToSpeedToDestination.
	/// </summary>
	public float maxForce = 800f;
	/// <summary>
	/// Multiplied into the Rigidbody2D gravity scale in Awake. shot multiplies launch speed by its
	/// square root, so the path keeps its shape and is only flown faster. For example, 4 gives
	/// quadruple gravity and double speed.
	/// </summary>
	public float gravityScale = 1f;

	public bool arrowFixedIsTrigger = true;
	/// <summary>
	/// When true, fixedBias in hit uses 1 in place of the computed piercing score.
	/// </summary>
	public bool alwaysMaxPiercing = false;

	//destroy after fixed when set > 0
	public float destroyDelay = -1f;

	//ignore collision with gameobject has this tag
	public string[] ignoreTags;

	/// <summary>
	/// hit returns early, with no sticking and no onHit, when UniversalFunc.isExist matches the tag
	/// of the hit collider or of its rigidbody against this list, unless forceFixed is set.
	/// </summary>
	public string[] collidableTags;
	/// <summary>
	/// Gain on the steering torque in Update.
	/// </summary>
	private float angleVelocityEffect = 150f;
	/// <summary>
	/// Used in hit as the impact speed at or above which the speed factor reaches 1.
	/// </summary>
	private float maxTorqueAcceleration = 800f;
	public float damage = 100f; //power damage


	/// <summary>
	/// Serializable so listeners can be wired in the Inspector. onHit passes damage, this arrow and
	/// the collision that stuck it.
	/// </summary>
	[Serializable]
    public class ArrowEvent: UnityEvent<float, ArrowController, Collision2D>{}
	//damage must set and > 0, if not damage will = 0
	public ArrowEvent onHit = new ArrowEvent();
	
	/// <summary>
	/// Kept across hits: once a Shield-tagged collider is touched, later contacts with that same
	/// archer are ignored.
	/// </summary>
	private StickmanArcherController shieldHitController;
	/// <summary>
	/// idle until shot, simulating in flight, fixedjoint once stuck; OnJointBreak2D returns it to
	/// simulating.
	/// </summary>
	[System.NonSerialized] public ArrowStatus status = ArrowStatus.idle;

	public enum ArrowStatus
	{
		idle,
		simulating,
		fixedjoint,
	}


	/// <summary>
	/// Optional; receives the triggers "shot", "firstCollide" and "fixed".
	/// </summary>
	private Animator animator;

	/// <summary>
	/// Index 0 is the oldest snapshot and the last index the newest. hit reads both ends to
	/// extrapolate the flight path.
	/// </summary>
	private TransformRecord leastTransform;
	/// <summary>
	/// When false, hit leaves rotation and position as physics left them and only reparents and
	/// fixes.
	/// </summary>
	public bool refixPosition = true;

    //image line
    private Image image;

    /// <summary>
    /// Copies world position and rotation at construction, so later movement doesn't change it.
    /// </summary>
    private class TransformStatus
	{
		public Vector3 position;
		public Quaternion rotation;
		public TransformStatus (Transform target)
		{
			position = target.position;
			rotation = target.rotation;
		}
	}
	/// <summary>
	/// Starts filled with copies of the current transform so hit can read valid entries before the
	/// first update.
	/// </summary>
	class TransformRecord
	{
		public TransformStatus[] status;
		Transform transform;
		public TransformRecord (int numberOfRecord, Transform target)
		{
			status = new TransformStatus[numberOfRecord];
			transform = target;
			for (int i = 0; i < status.Length; i ++) {
				status[i] = new TransformStatus (target);
			}
		}
		/// <summary>
		/// Drops the oldest entry and appends the current transform: [a,b,c] becomes [b,c,d].
		/// </summary>
		public void updateRecord ()
		{
			status[0] = null;
			for (int i = 0; i < status.Length - 1; i ++) {
				status[i] = status[i + 1];
			}
			status[status.Length - 1] = new TransformStatus (transform);
		}
	}
	//start shot sound and arrow fixed sound
	public AudioClip arrowShotSound;
	public AudioClip arrowFixedSound;
	public AudioClip arrowFixedDamageSound;
	private AudioSource audioSource;

	/**
	 * will continue simulating even when time is stopped
	 */
	public float gravity {
		// Before Awake has cached the product, it is computed from the Rigidbody2D; after that the
		// cached value is returned.
		get {
			if (float.IsNaN (_gravityScale))
				return GetComponent<Rigidbody2D> ().gravityScale * gravityScale;
			else
				return _gravityScale;
		}
	}
	/// <summary>
	/// NaN marks that Awake has not yet cached the combined gravity scale.
	/// </summary>
	[System.NonSerialized] private float _gravityScale = float.NaN;

	void Awake ()
	{
		if (arrowFixedSound == null) {
			arrowFixedSound = Resources.Load ("arrowConnect", typeof(AudioClip)) as AudioClip;
		}
		if (arrowShotSound == null) {
			arrowShotSound = Resources.Load ("shoot", typeof(AudioClip)) as AudioClip;
		}
		// Each arrow adds its own AudioSource. playOnAwake is off so sounds play only from shot
		// and Fixed.
		audioSource = gameObject.AddComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		audioSource.volume = 0.4f;
        image = GetComponent<Image>();
        if (image == null)
        {
            image = transform.Find("Image").GetComponent<Image>();
        }
		rb = GetComponent<Rigidbody2D>();
		// Three snapshots, all equal to the spawn transform.
		leastTransform = new TransformRecord (3, transform);
		animator = GetComponent<Animator> ();
		// Turns simulation off so the arrow doesn't fall before shot; this expects a FixedJoint2D
		// on the object.
		Idle ();


		rectTrans = GetComponent<RectTransform>();

		//save all colliders to static list
		foreach(Collider2D collider in getColliders())
		{
			colliders.Add(collider);
		}

		
		// Awake runs once per instance, so the multiplier is applied once; the result is cached
		// for the gravity getter.
		rb.gravityScale = rb.gravityScale * gravityScale;
		_gravityScale = rb.gravityScale;
	}

	/// <summary>
	/// Shared by all arrows; each adds its colliders in Awake and removes them in OnDestroy.
	/// </summary>
	static List<Collider2D> colliders = new List<Collider2D>();

	void Start ()
	{
		// Only objects carrying these tags when Start runs are matched; objects tagged later still
		// collide.
		ignoreTagsCollision(ignoreTags);
	}

	/// <summary>
	/// Pairs every collider of this arrow, including inactive children, with every collider
	/// directly on each tagged object. Colliders on the tagged object's children are not included.
	/// </summary>
	void ignoreTagsCollision(string[] tags)
	{
		//all colliders of this game object
		Collider2D[] myColliders = GetComponentsInChildren<Collider2D> (true);
		foreach (Collider2D myCollider in myColliders) {
			foreach (string tag in tags) {
				//gameobjects has tag
				GameObject[] matchGOs = GameObject.FindGameObjectsWithTag (tag);
				foreach (GameObject matchGO in matchGOs) {
					Collider2D[] colliders = matchGO.GetComponents<Collider2D> ();
					foreach (Collider2D collider in colliders) {
						Physics2D.IgnoreCollision (myCollider, collider);
					}
				}
			}
		}
	}

	IEnumerator autoDestroy (float delay)
	{
		yield return new WaitForSeconds (delay);
		Destroy (this.gameObject);
	}

	Collider2D[] getColliders ()
	{
		return GetComponentsInChildren<Collider2D> (true);
	}

	void Update ()
	{
		// Paused time freezes both the record and the steering.
		if (Time.timeScale == 0)
			return;

		// The snapshots come only from flight frames, so hit extrapolates from the path before
		// contact.
		if (status == ArrowStatus.simulating && !collideEnter) {
			leastTransform.updateRecord ();
		}
		if (collideEnter) {
			Debug.Log ("It Update while collider Enter");
		}
		if (status == ArrowStatus.simulating) {
			Vector2 velocity = rb.velocity;
			// Below speed 5 no torque is applied, so a slow arrow is not spun by a poorly defined
			// direction.
			if (velocity.magnitude > 5f) {
				//angle from x => angle velocity vector
				float velocityAngle = UniversalFunc.vector2toQuaternion((transform.lossyScale.x < 0 ? -1 : 1) * rb.velocity, 0f).eulerAngles.z;
				float angle = transform.eulerAngles.z;
				float offsetOfAngle = this.offsetOfAngle (angle, velocityAngle);
				// Torque grows with speed and with the angle error. At speed 20 and a 90 degree
				// error, the factor beside laydau is 20*150*0.5 = 1500.
				rb.AddTorque (UniversalFunc.laydau (offsetOfAngle) * rb.velocity.magnitude * angleVelocityEffect * (Mathf.Abs (offsetOfAngle) / 180f));
			}
		}
	}

	//-180 - 180
	float offsetOfAngle (float u, float v)
	{
		// Returns the signed shortest turn from u to v, in [-180,180). For u=350 and v=10: a=-160,
		// then 200 after wrapping, then 20.
		float a = v - u + 180f;
		if (a >= 360)
			a %= 360;
		if (a < 0) {
			a %= 360;
			a += 360;
		}
		a -= 180;
		return a;
	}

	private void Idle ()
	{
		status = ArrowStatus.idle;
		rb.simulated = false;
		GetComponent<FixedJoint2D> ().enabled = false;
	}

	/// <summary>
	/// Returns NaN when the target is NaN or when no speed reaches it at this angle. The solve
	/// starts from the world position of the rect's center.
	/// </summary>
	public float angleToSpeedToDestination(float angle, Vector3 to)
	{
		if(float.IsNaN(to.x) || float.IsNaN(to.y))
		{
			return float.NaN;
		}
		Vector2 direction = Quaternion.Euler(0, 0, angle) * new Vector2(1, 0);

		Vector2 force = getForceByVector(direction, to - transform.TransformPoint(rectTrans.rect.center), Physics2D.gravity * rb.gravityScale);
		if(float.IsNaN(force.x) || float.IsNaN(force.y))
		{
			return float.NaN;
		}
		// Divided by sqrt(gravityScale) because shot multiplies by it again, so the resulting
		// velocity equals the solved one.
		return Mathf.Min(force.magnitude, maxForce) / Mathf.Sqrt(gravityScale);

	}

	/// <summary>
	/// A single-argument call binds here rather than to the optional-parameter overload, and passes
	/// 0 on.
	/// </summary>
	public void shot(float force)
		=> shot(force, 0f);

	/// <summary>
	/// The second parameter is used as a time: position and velocity are advanced that many seconds
	/// along the parabola. At 0 the arrow starts where it stands.
	/// </summary>
	public void shot (float force, float angle = 0f)
	{
		status = ArrowStatus.simulating;
		rb.simulated = true;

		// The local +x axis in world space. Dividing by its length makes the speed
		// force*sqrt(gravityScale); force 10 with gravityScale 4 gives 20.
		Vector2 directional = this.transform.TransformPoint(new Vector2(10, 0)) - this.transform.position;
		float scaleFactor = force/directional.magnitude;
		Vector2 initVelocity = directional * (scaleFactor) * Mathf.Sqrt(gravityScale);
		
		Vector2[] position = this.getPositionAfterTime(transform.position, initVelocity, Physics2D.gravity * this.rb.gravityScale, angle);
		this.transform.position = position[0];
		rb.velocity = position[1];

		if (animator != null) {
			animator.SetTrigger ("shot");
		}

		GetComponent<FixedJoint2D> ().enabled = false;
		enableTrigger (false);
		// A destroy timer starts at launch and restarts when the arrow sticks.
		if (destroyDelay >= 0) {
			invokeDestroy (destroyDelay);
		}

		// Weak shots of force 20 or less stay silent.
		if (arrowShotSound != null && force > 20f) {
			audioSource.PlayOneShot (arrowShotSound);
		}
	}

	private void Fixed (Collider2D collider)
	{
		status = ArrowStatus.fixedjoint;
		FixedJoint2D joint = GetComponent<FixedJoint2D> ();
		joint.autoConfigureConnectedAnchor = false;
		if (collider.attachedRigidbody) {
			joint.anchor = new Vector2 (0, 0);
			// The anchor is stored in the target's local space so the arrow follows the target as
			// it moves.
			joint.connectedAnchor = collider.attachedRigidbody.transform.InverseTransformPoint (transform.position);
			joint.connectedBody = collider.attachedRigidbody;
		} else {
			joint.connectedAnchor = transform.position;
		}

		joint.enabled = true;
		
		if (animator != null) {
			animator.SetTrigger ("fixed");
		}
		// A static collider plays arrowFixedSound; a hit on a rigidbody plays
		// arrowFixedDamageSound only if one is assigned.
		if (collider.attachedRigidbody == null) {
			audioSource.PlayOneShot (arrowFixedSound);
		} else {
			if (arrowFixedDamageSound != null) {
				audioSource.PlayOneShot (arrowFixedDamageSound);
			}
		}
		enableTrigger (arrowFixedIsTrigger);
		gameObject.layer = 13;
		//remove all joint					
		foreach (Joint2D oldJoint in GetComponents<Joint2D>()) {
			Destroy (oldJoint);
		}
		
		//remove all rigidbody
		foreach (Rigidbody2D rb in GetComponents<Rigidbody2D> ()) {
			rb.simulated = false;
		}
	}

	/// <summary>
	/// Only FixedJoint2D breaks are handled. A disabled replacement joint copies the broken one's
	/// settings, and status returns to simulating so a later hit can stick again.
	/// </summary>
	void OnJointBreak2D (Joint2D joint)
	{
		FixedJoint2D fixedJoint = joint as FixedJoint2D;
		if (fixedJoint == null)
			return;

		Debug.Log ("break");
		// Reparented to the transform UniGOFunc.getParent returns for Canvas.
		transform.SetParent(UniGOFunc.getParent(transform, typeof (Canvas)));
		enableTrigger (false);

		FixedJoint2D newFixedJoint = gameObject.AddComponent<FixedJoint2D> ();
		newFixedJoint.connectedBody = fixedJoint.connectedBody;
		newFixedJoint.enabled = false;
		newFixedJoint.frequency = outInfinity (fixedJoint.frequency);
		newFixedJoint.dampingRatio = outInfinity (fixedJoint.dampingRatio);
		newFixedJoint.breakForce = outInfinity (fixedJoint.breakForce);
		newFixedJoint.breakTorque = outInfinity (fixedJoint.breakTorque);
		status = ArrowStatus.simulating;
	}

	/// <summary>
	/// Infinite values come back as float.MaxValue; finite ones pass through unchanged.
	/// </summary>
	float outInfinity (float x)
	{
		if (float.IsInfinity (x))
			return float.MaxValue;
		else
			return x;
	}

	private void enableTrigger (bool enable)
	{
	}

	bool collideEnter;
	bool collideFirst;

	void OnCollisionEnter2D (Collision2D collision)
	{
		// Set only while hit runs inside this callback.
		collideEnter = true;
		hit(collision);
		collideEnter = false;
	}

	void hit(Collision2D collision)
	{
		// Needs at least two snapshots to form a path.
		if (leastTransform == null || leastTransform.status == null || leastTransform.status.Length <= 1)
			return;

		//since forceFixed == true ==> exceptTarget always false
		if (!forceFixed) {
			//exceptTarget shield of fighter
			if (collision.collider.tag.Equals ("Shield") || (collision.rigidbody != null && collision.rigidbody.tag.Equals ("Shield"))) {
				// Remembers the archer found under the shield's parent.
				shieldHitController = collision.collider.transform.parent.GetComponentInChildren<StickmanArcherController> ();
				
			}
			if (UniversalFunc.isExist (collision.collider.tag, this.collidableTags))
				return;
			if (collision.rigidbody != null && UniversalFunc.isExist (collision.rigidbody.tag, this.collidableTags))
				return;
			
			StickmanArcherController otherController = collision.collider.GetComponentInParent<StickmanArcherController> ();
			if (shieldHitController != null && otherController == shieldHitController)
				return;
			// An archer whose parent holds a ShieldController, even an inactive one, is never
			// stuck.
			if (otherController != null && otherController.transform.parent.GetComponentInChildren<ShieldController> (true) != null)
				return;
		}

		// Only the magnitude of this vector is used, as impact speed.
		Vector2 incidence = -UniGOFunc.collisionVelocity(collision);
		Rigidbody2D targetRigid = collision.collider.attachedRigidbody;
		Rigidbody2D myRigid = GetComponent<Rigidbody2D> ();

		Vector3 lastPoint = leastTransform.status [0].position;
		// Extends the recorded path to twice its length: oldest (0,0) and newest (1,0) give (2,0).
		Vector3 extendPoint = Vector2.LerpUnclamped (leastTransform.status [0].position, leastTransform.status [leastTransform.status.Length - 1].position, 2);

		Vector3 fixedPoint = getHitPoint (lastPoint, extendPoint, collision.collider.gameObject);
		// getHitPoint returns the end point when the ray found nothing on the hit object, so
		// equality means a miss.
		if (fixedPoint == extendPoint) {
			// The retry ray starts mirrored behind lastPoint and runs 100 units forward: in the
			// example, from (-2,0) to (100,0).
			var start = Vector3.LerpUnclamped (extendPoint, lastPoint, 2);
			var end = lastPoint + (extendPoint - lastPoint).normalized * 100;
			fixedPoint = getHitPoint (start, end, collision.collider.gameObject);
			//in the rigidbody not exist any collditor
			if (fixedPoint == end) {
				//touch point of collider
				if (collision.contacts.Length > 0)
					fixedPoint = collision.contacts [0].point;
				else
					fixedPoint = lastPoint;
			}
		}

		//rotate of arrow at fixed middle frame
		Quaternion fixedRotate = leastTransform.status [leastTransform.status.Length - 1].rotation;



		// The angle between the velocity direction and the arrow's rotation, folded into 0..90 so
		// a reversed arrow counts as aligned.
		float incidenceAngle = Quaternion.Angle (Quaternion.FromToRotation (Vector2.right, UniGOFunc.collisionVelocity (collision)), fixedRotate);
		if (incidenceAngle > 90)
			incidenceAngle = 180 - incidenceAngle;

		float v0 = maxTorqueAcceleration;
		// At speed 400 and 30 degrees: v1 = 0.5^0.95 ≈ 0.518 and v2 = (60/90)^4 ≈ 0.198, so the
		// score is about 0.102.
		float v1 = Mathf.Pow (Mathf.Min (v0, incidence.magnitude) / (v0), 0.95f);
		float v2 = Mathf.Pow ((90 - incidenceAngle) / 90, 4);

		//có value ổn định ~ dựa trên tốc độ và góc nghiêng
		//có giá trị va chạm tại 2 góc 89 và 90 khác nhau là 2 lần (và 2 giá trị lệch nhau)		
		float piercing = v1 * v2;


		// firstCollide fires once per arrow, even when the arrow does not stick.
		if (!collideFirst) {
			collideFirst = true;
			if (animator != null) {
				animator.SetTrigger ("firstCollide");
			}
		}
		
		// With sharpness 1 the score must exceed 0.1, which the 0.102 above does; sharpness 2
		// lowers the bar to 0.05. Sharpness 0 makes the threshold infinite, so only forceFixed or
		// infinite sharpness sticks.
		if(forceFixed || float.IsInfinity(sharpness) || (piercing > 0.1f / sharpness))
		{
			// Only a flying arrow sticks; later contacts are ignored.
			if (status != ArrowStatus.simulating)
				return;
			
			status = ArrowStatus.fixedjoint;
			//exchange position & rotation with actual and collision
			if (refixPosition)
				transform.rotation = fixedRotate;

			var rect = this.GetComponent<RectTransform> ();
			// Push depth along the arrow: 0.102 * width 100 * scale 1 * piercing 0.3 ≈ 3.07 units.
			// A negative x scale flips its direction.
			float fixedBias = (alwaysMaxPiercing ? 1 : piercing) * rect.rect.width * transform.lossyScale.x * this.piercing;
			
			if (refixPosition)
				transform.position = fixedPoint + transform.rotation * new Vector2 (fixedBias, 0);
			//set parent of arrow
			transform.SetParent (targetRigid != null && targetRigid.transform != null ? targetRigid.transform : collision.collider.transform);
			//fixed position and log
			Fixed (collision.collider);

			if (destroyDelay >= 0) {
				invokeDestroy (destroyDelay);
			}
			// onHit fires only when the arrow sticks.
			onHit.Invoke(damage, this, collision);
		}
		
	}




	/// <summary>
	/// Solves x = fx*t + gx*t²/2 and y = fy*t + gy*t²/2 with the velocity kept along direction;
	/// power is the flight time t. A negative value under the root yields NaN, and direction.y must
	/// be non-zero.
	/// </summary>
	private Vector2 getForceByVector (Vector2 direction, Vector2 toDestination, Vector2 gravity)
	{
		float x = toDestination.x;
		float y = toDestination.y;
		float dx = direction.x;
		float dy = direction.y;
		float gx = gravity.x;
		float gy = gravity.y;

		float power = Mathf.Sqrt (-2 * (x - y * dx / dy) / (gy * dx / dy - gx));
		float fx = (y / power - gy * power / 2) * dx / dy;
		float fy = fx / dx * dy;
		return new Vector2 (fx, fy);
	}


	//point and velocity after a time: x = io + act + act*act/2
	private Vector2[] getPositionAfterTime (Vector2 initPoint, Vector2 initVelocity, Vector2 gravity, float time)
	{
		// Index 0 is the position and index 1 the velocity after time under constant acceleration.
		Vector2 newPoint = new Vector2 (sAfterTime (initPoint.x, initVelocity.x, gravity.x, time), sAfterTime (initPoint.y, initVelocity.y, gravity.y, time));
		Vector2 newVelocity = new Vector2 (velocityAfterTime (initVelocity.x, gravity.x, time), velocityAfterTime (initVelocity.y, gravity.y, time));
		return new Vector2[] {newPoint, newVelocity};
	}

	//x = ban đầu + vận tốc *t + gia tốc *t*t/2
	private float sAfterTime (float x, float vx, float ax, float time)
	{
		return x + vx * time + ax * time * time / 2;
	}

	//vận tốc sau time = vận tốc hiện tại + gia tốc *time
	private float velocityAfterTime (float x, float ax, float time)
	{
		return x + ax * time;
	}

	//when start, stop, disable particle of arrow inside gameobject
	public void startParticle(string gameObjectNameParticle)
	{
		// A missing child or a missing ParticleSystem is silently ignored.
		Transform child = transform.Find(gameObjectNameParticle);
		if (child == null)
			return;
		ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
		if (particleSystem == null)
			return;
		
		particleSystem.Play();
	}

	public void stopParticle(string gameObjectNameParticle)
	{
		Transform child = transform.Find(gameObjectNameParticle);
		if (child == null)
			return;
		ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
		if (particleSystem == null)
			return;
		
		particleSystem.Stop();
	}

	public void stopParticleDelay(string gameObjectNameParticle)
	{
		//wait 0.4f for animation stop
		Transform child = transform.Find(gameObjectNameParticle);
		if (child == null)
			return;
		ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
		if (particleSystem == null)
			return;
		
		GameObject childGameObject = particleSystem.gameObject;
		// The tween's empty body only serves as a 0.4 s timer; its onFinish stops the particles.
		TweenAction delayAction = TweenAction.addTweenAction(childGameObject, (time) =>
		{

		}, new Vector2(0, 1), 0.4f);
		
		delayAction.onFinish = () => particleSystem.Stop();
		
	}

	public void stopParticleDelay0p2(string gameObjectNameParticle)
	{
		//wait 0.2f for animation stop
		Transform child = transform.Find(gameObjectNameParticle);
		if (child == null)
			return;
		ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
		if (particleSystem == null)
			return;
		
		GameObject childGameObject = particleSystem.gameObject;
		// The same timer pattern with 0.2 s.
		TweenAction delayAction = TweenAction.addTweenAction(childGameObject, (time) =>
		{
			//still need for action complete
		}, new Vector2(0, 1), 0.2f);
		
		delayAction.onFinish = () => particleSystem.Stop();
	}

	public void stopParticleDelay0p1(string gameObjectNameParticle)
	{
		//wait 0.1f for animation stop
		Transform child = transform.Find(gameObjectNameParticle);
		if (child == null)
			return;
		ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
		if (particleSystem == null)
			return;
		
		GameObject childGameObject = particleSystem.gameObject;
		// The same timer pattern with 0.1 s.
		TweenAction delayAction = TweenAction.addTweenAction(childGameObject, (time) =>
		{
			
		}, new Vector2(0, 1), 0.1f);
		
		delayAction.onFinish = () => particleSystem.Stop();

		
	}

	/// <summary>
	/// Keeps one pending destroy timer, so invokeDestroy replaces it instead of stacking another.
	/// </summary>
	Coroutine invoke;
	public void stopDestroy()
	{
		if (invoke != null)
			StopCoroutine (invoke);
		invoke = null;
	}

	public void invokeDestroy (float time)
	{
		stopDestroy ();
		invoke = StartCoroutine (Destroy (time));
	}

	/// <summary>
	/// Inside, Destroy(this.gameObject) takes a GameObject, so it calls UnityEngine.Object.Destroy
	/// and not this coroutine.
	/// </summary>
	IEnumerator Destroy (float time)
	{
		yield return new WaitForSeconds (time);
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Returns the first hit in RaycastAll's results whose GameObject is exactly the given one,
	/// ignoring its children; otherwise returns endPoint.
	/// </summary>
	Vector2 getHitPoint (Vector2 startPoint, Vector2 endPoint, GameObject gameObject)
	{
		Vector2 direction = endPoint - startPoint;
		RaycastHit2D[] raycast = Physics2D.RaycastAll (startPoint, direction, direction.magnitude);
		foreach (RaycastHit2D hit in raycast) {
			if (hit.collider.transform.gameObject == gameObject) {
				//fixed point
				return hit.point;				
			}
		}
		return endPoint;
	}

	void OnDestroy() 
	{
		//remove all arrow collider
		foreach(Collider2D collider in getColliders())
		{
			// Takes this arrow's colliders out of the shared static list.
			colliders.Remove(collider);
		}
	}
}
