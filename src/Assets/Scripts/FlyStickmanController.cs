/*
 * Stands in for a stickman while it flies: the flying copy takes over the passenger's health,
 * type, facing and position, and the passenger object stays hidden until the flight ends. Flight
 * ends through stopFlight, through the copy's death, or through an arrow hit. An arrow hit places
 * both figures at the arrow, pushed out of any overlaps, and swaps them back. The copy's collider
 * stays off except while contactDistance measures overlaps against layers that collide with
 * PhysicsWorld.
 */
using UnityEngine;

public class FlyStickmanController : MonoBehaviour
{
    private StickmanUpdater stickman;
    private StickmanUpdater passenger;
    private Transform passengerReal;

    private Collider2D collider;

    LayerMask theMask = -1;

    void Awake()
    {
        stickman = GetComponentInChildren<StickmanUpdater>(true);
        stickman.onArrowHit.AddListener(onArrowHit);
        collider = stickman.transform.Find("Collider").GetComponent<Collider2D>();
        collider.enabled = false;

        theMask = Physics2D.GetLayerCollisionMask(LayerMask.NameToLayer("PhysicsWorld"));
        stickman.onDie.AddListener(passengerDie);
    }

    void Start()
    {
        // Starts hidden; applyFlight is what shows it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the passenger and copies its health (only if it has a HealthController), type, facing
    /// and position onto the flying stickman before showing it.
    /// </summary>
    public void applyFlight(Transform obj)
    {
        obj.gameObject.SetActive(false);
        passengerReal = obj;

        HealthController healthThis = stickman.GetComponentInChildren<HealthController>();
        HealthController healthPassenger = obj.GetComponentInChildren<HealthController>();

        if(healthPassenger != null)
        {
            healthThis.maximumHealth = healthPassenger.maximumHealth;
            healthThis.currentHealth = healthPassenger.currentHealth;

            healthThis.updateUI();
        }

        passenger = obj.GetComponentInChildren<StickmanUpdater>(true);
        stickman.updateType(passenger.normalType);
        stickman.setWatchRight(passenger.watchRight);
        stickman.transform.position = passenger.transform.position;
        gameObject.SetActive(true);
    }

    void passengerDie()
    {
        if(passenger == null)
        {
            return;
        }

        passengerReal.gameObject.SetActive(true);

        gameObject.SetActive(false);

        // The death is passed on to the passenger's own stickman after the passenger object is
        // shown again.
        if (passenger.stickman == null)
            return;

        passenger.stickman.die();
    }

    public void onArrowHit(float angle, ArrowController arrow, Collision2D other)
    {
        // The flying stickman is moved to the arrow first so the overlap test runs at the landing
        // spot; the returned push then offsets both figures.
        stickman.transform.position = arrow.transform.position;
        Vector3 pushDistance = contactDistance();
        stickman.transform.position = arrow.transform.position + pushDistance;
        passenger.transform.position = arrow.transform.position + pushDistance;

        StickmanMover mover = passengerReal.GetComponentInChildren<StickmanMover>(true);
        if (mover != null)
        {
            mover.resetPosition();
        }

        passenger.setWatchRight(stickman.watchRight);

        passengerReal.gameObject.SetActive(true);

        gameObject.SetActive(false);

        Destroy(arrow.gameObject);
    }

    public void stopFlight()
    {
        if (passenger != null)
        {
            passenger.setWatchRight(stickman.watchRight);
            passengerReal.gameObject.SetActive(true);
        }
        

        gameObject.SetActive(false);
    }

    Vector2 contactDistance()
    {
        // The collider is switched on only around the overlap query and switched off again before
        // returning.
        collider.enabled = true;

        Collider2D[] collList = new Collider2D[20];
        int num = collider.OverlapCollider(new ContactFilter2D { useLayerMask = true, layerMask = theMask }, collList);
        Vector2 pushDistance = new Vector2(0, 0);
        for (int j = 0; j < num; j++)
        {
            Collider2D c1 = collList[j];
            ColliderDistance2D colliDistance = c1.Distance(collider);
            if (colliDistance.distance < 0f)
            {
                Vector2 pushVector = colliDistance.pointA - colliDistance.pointB;
                pushDistance += pushVector;
            }
        }
        collider.enabled = false;
        return pushDistance;
    }
}
