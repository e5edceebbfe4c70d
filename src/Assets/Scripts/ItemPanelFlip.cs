/*
 * Mirrors the panel and each listed item horizontally for right-handed play by flipping the sign
 * of their x scale.
 */
using UnityEngine;

public class ItemPanelFlip : MonoBehaviour {
	public Transform[] items;
	// Use this for initialization
	void Start () {
		
	}

	public void rightHand(bool right){
		foreach(Transform item in items){
			// Abs keeps this repeatable: x of 2 becomes -2 for right and stays -2 on a second
			// call, and false gives 2.
			item.localScale = new Vector3((right ? -1 : 1) * Mathf.Abs(item.localScale.x), item.localScale.y, item.localScale.z);
		}

		this.transform.localScale = new Vector3((right ? -1 : 1) * Mathf.Abs(this.transform.localScale.x), this.transform.localScale.y, this.transform.localScale.z);
	}
}
