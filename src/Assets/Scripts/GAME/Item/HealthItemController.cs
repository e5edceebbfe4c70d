/*
 * A pickup that restores health. A trigger callback added in Awake reports hits from accepted tags
 * and the hit collider's StickmanArcherCharacter parent is looked up. Only a successful setOwner
 * claim destroys the item and adds the character's maximum health.
 */
using UnityEngine;


public class HealthItemController : ItemInterface
{
    public string[] acceptTags;
	// Use this for initialization
	void Awake () {
        TriggerEnterExitCallback2D enterExit = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        enterExit.affectToParent = true;
        enterExit.acceptTags = acceptTags;
       enterExit.onTriggerEnter.AddListener(onHealthItemCollide);
	}
	
	public void onHealthItemCollide(GameObject self,Collider2D other){
         StickmanArcherCharacter stickmanArcherCharacter = UniGOFunc.getParent(other.transform,typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter>();
        if(stickmanArcherCharacter!=null){
            // setOwner fails once an owner is set, so a second hit gets no health.
            if(setOwner(stickmanArcherCharacter.gameObject))
                stickmanArcherCharacter.addHealth(stickmanArcherCharacter.health.maximumHealth);
        }
    }
    public override bool setOwner(GameObject og)
    {
        bool c =base.setOwner(og);
        if(c){
            Destroy(gameObject);
        }
        return c;
    }
}
