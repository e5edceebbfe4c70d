/*
 * Each LateUpdate, after all Update calls, snaps gripable onto this object's position.
 */
using UnityEngine;

public class TransformGripper : MonoBehaviour {

    public Transform gripable;
	// Use this for initialization
	void Start () {
		
	}
	
	void LateUpdate () {
        if (gripable != null)
            gripable.position = transform.position;
    }
}
