/*
 * An empty MonoBehaviour: its Start and Update have no body.
 */
using UnityEngine;

public class ChangeExclude : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
