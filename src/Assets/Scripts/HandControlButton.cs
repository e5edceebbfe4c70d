/*
 * Shows either the RightHand or the LeftHand child, following the stored left-hand setting, and
 * refreshes it when setLeftHand saves a new value.
 */
using UnityEngine;

public class HandControlButton : MonoBehaviour {
	Transform rightHand;
	Transform leftHand;
	// Use this for initialization
	void Start () {
		// Both children must exist, because updateUI dereferences each one.
		rightHand = transform.Find ("RightHand");
		leftHand = transform.Find ("LeftHand");
		updateUI ();
	}

	public void setLeftHand(bool val){
		GamePref.setLeftHand (val);
		updateUI ();
	}

	void updateUI () {
		if (GamePref.isLeftHand()) {
			//leftHand
			leftHand.gameObject.SetActive (true);
			rightHand.gameObject.SetActive (false);
		} else {
			//rightHand
			leftHand.gameObject.SetActive (false);
			rightHand.gameObject.SetActive (true);
		}

	}
}
