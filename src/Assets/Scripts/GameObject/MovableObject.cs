/*
 * Moves its object to the first child of points at a fixed speed, then has iTween follow the whole
 * chain of children with the chosen loop type. Start builds the point array and the approach
 * tween. The tween's oncomplete message calls move, which turns path length into a duration so the
 * speed stays the same.
 */
using UnityEngine;

public class MovableObject : MonoBehaviour {

    public float speed;
    public Transform points;
    Transform[] childs;
    public iTween.LoopType loopType = iTween.LoopType.loop;

    // Use this for initialization
    void Start() {
        childs = new Transform[points.childCount];
        for (int i = 0; i < points.childCount; i++) {
            childs[i] = points.GetChild(i);
        }
        var time = (transform.position - childs[0].position).magnitude / speed;
        iTween.MoveTo(gameObject,
                                 iTween.Hash(new object[]{
                                                 "position",childs[0].position,
                                                 "movetopath",false,
                                                 "speed",speed,
                                                 "easeType", "linear",
                                                "oncomplete","move"
                                                 }));
    }
    
    void move() {
        // Points at x 0, 100 and 340 give a length of 340; at speed 120 one pass takes about 2.83
        // s.
        var time = distance(childs) / speed;
        iTween.MoveTo(gameObject,
                                 iTween.Hash(new object[]{
                                                 "path",childs,
                                                 "movetopath",false,
                                                 "time",time,
                                                 "looptype",loopType,
                                                 "easeType", "linear",
                                                 "onupdate","itweenupdate"
                                                 }));
    }

     float distance(Transform[] points) {
        float total = 0;
        // Sums consecutive segment lengths; fewer than two points returns 0.
        for (int i = 1; i < points.Length; i++) {
            total += (points[i].position - points[i - 1].position).magnitude;
        }
        return total;
    }

    /// <summary>
    /// Removes every iTween on this object and then this component, which stops the motion.
    /// </summary>
    public void stopMove() {
        foreach (var itween in GetComponents<iTween>())
            Destroy(itween);
        Destroy(this);
    }
}
