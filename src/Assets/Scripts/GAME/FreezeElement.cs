/*
 * Freezes the parent stickman archer for three seconds. Start sets isFreeze, mirrors this effect's
 * scale and x position when the archer is flipped, and schedules destroy.
 */
using UnityEngine;

public class FreezeElement : MonoBehaviour {

    private StickmanArcherCharacter stickmanArcherCharacter;
    private bool isDestroy;
	// Use this for initialization
	void Start () {
        this.stickmanArcherCharacter = transform.parent.GetComponent<StickmanArcherCharacter>();
        this.stickmanArcherCharacter.isFreeze = true;
        Vector3 scale = this.stickmanArcherCharacter.archer.transform.localScale;
        if(scale.x < 0){
            this.transform.localScale = new Vector2(-transform.localScale.x,transform.localScale.y);
            transform.localPosition = new Vector3(-transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
        }
        Invoke("destroy",3);
	}
	
	public void destroy(){
        // Guard so an early destroy and the scheduled one clear the flag only once.
        if(isDestroy)return;
        isDestroy = true;
        stickmanArcherCharacter.isFreeze = false;
        Destroy(gameObject);
    }
}
