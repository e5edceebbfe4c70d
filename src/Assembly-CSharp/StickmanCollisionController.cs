/*
 * Turns hard hits on a stickman body part into a blood effect. OnCollisionEnter2D scores each
 * impact from collision speed, a mass ratio and the other object's sharpness, and ignores scores
 * below minimumDamage. For the rest it spawns the Blood prefab loaded in Awake at the contact
 * point, with emission scaled by how strong the impact was.
 */
using UnityEngine;
using System.Linq;

public class StickmanCollisionController : MonoBehaviour {
    public float minimumDamage = 200f;
    public float maximumDamage = 800f;
    public float maximumRateOverTime = 2f;

    public float duration = 0.5f;

    private RectTransform   blood;

    void Awake()
    {
        blood   = Resources.Load("Blood", typeof(RectTransform)) as RectTransform;
    }

    void Update()
    {
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        var cs  = other.gameObject.GetComponent<ColliderShapness>();
        var sharpness = (cs == null) ? 1f : cs.sharpness;

        float _mass;

        if(other.collider.attachedRigidbody == null){
            _mass = 1f;

        }
        else{
            _mass = other.collider.attachedRigidbody.mass;
        }

        float _otherMass;

        if(other.contacts[0].otherCollider.attachedRigidbody == null){
            _otherMass = 1f;
        }
        else{
            _otherMass = other.contacts[0].otherCollider.attachedRigidbody.mass;
        }

        // _mass belongs to the other collider and _otherMass to this one. If the other is 1 and
        // this is 4, the rate is 0.25; if the other is 4 and this is 1, it is 1.75; equal masses
        // give 1.
        float weightRate = (_otherMass > _mass) ? _mass / _otherMass : 2 - _otherMass / _mass;

        float hitDamage = other.collisionVelocity().magnitude * weightRate * sharpness;
        if(hitDamage < minimumDamage)
        {
            return;
        }
        
        // With the default limits, a hitDamage of 500 gives 300/600 = 0.5, so rateOverTimeScale is
        // Lerp(1, 2, 0.5) = 1.5; scores above maximumDamage are capped at 1.
        float percent = Mathf.Min((hitDamage - minimumDamage) / (maximumDamage - minimumDamage), 1f);

        Vector2 point = other.contacts[0].point;
        Vector2 normal = -other.contacts[0].normal;
        float MomentumAngle = UniversalFunc.vector2ToAngle(-other.collisionVelocity()); 
        float normalAngle = UniversalFunc.vector2ToAngle(normal);

        var _blood  = Instantiate(blood, transform.getParent(typeof(Canvas)), false);
        _blood.position = point;
        _blood.rotation = Quaternion.identity;
        var bc  = _blood.GetComponent<BloodController>();
        // Adds half of offsetOfAngle(normalAngle, MomentumAngle) to the momentum angle.
        bc.angle  = MomentumAngle + UniversalFunc.offsetOfAngle(normalAngle, MomentumAngle) / 2f;
        bc.duration = duration;
        bc.rateOverTimeScale = Mathf.Lerp(1f, maximumRateOverTime, percent);
    }
}
