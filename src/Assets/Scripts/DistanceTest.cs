/*
 * Each frame, moves this object by the summed overlap vectors between its 2D collider and the
 * colliders it overlaps. Only layers that its own layer collides with are tested. It also draws
 * each overlap and logs the overlapping objects' names.
 */
using UnityEngine;

public class DistanceTest : MonoBehaviour
{
    private Collider2D collider;

    LayerMask theMask = -1;

    void Start()
    {
        collider = GetComponent<Collider2D>();
        // Takes the layer collision matrix row for this object's layer, so only layers set to
        // collide with it pass the filter.
        theMask = Physics2D.GetLayerCollisionMask(gameObject.layer);
    }

    void Update()
    {
        Vector2 pushDistance = this.contactDistance();
        transform.position += (Vector3)pushDistance;
    }

    Vector2 contactDistance()
    {
        // At most 20 overlapping colliders are read per frame; any beyond that are left out of the
        // push.
        Collider2D[] collList = new Collider2D[20];
        int num = collider.OverlapCollider(new ContactFilter2D { useLayerMask = true, layerMask = theMask }, collList);
        Vector2 pushDistance = new Vector2(0, 0);
        string name = string.Empty;
        for (int j = 0; j < num; j++)
        {
            Collider2D c1 = collList[j];
            ColliderDistance2D colliDistance = c1.Distance(collider);
            if (colliDistance.distance < 0f)
            {
                Vector2 pushVector = colliDistance.pointA - colliDistance.pointB;
                Debug.DrawLine(colliDistance.pointA, colliDistance.pointB, Color.green, 0.1f);
                pushDistance += pushVector;
                name += "_" + c1.transform.name;
            }
        }
        Debug.Log(name);
        return pushDistance;
    }
}
