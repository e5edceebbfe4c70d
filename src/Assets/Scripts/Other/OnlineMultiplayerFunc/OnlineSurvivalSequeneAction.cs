/*
 * Holds a static queue of actions and runs it from this component's Awake, Start, FixedUpdate,
 * Update and LateUpdate. Queued callbacks therefore wait for the next of these calls, and nothing
 * runs while no instance is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineSurvivalSequeneAction : MonoBehaviour{
	public bool UpdateOnAwake = true;
	public bool UpdateOnStart = true;


    void Awake(){
		if(UpdateOnAwake)UpdateAction();
	}

    void Start(){
		if(UpdateOnStart)UpdateAction();
	}

    void FixedUpdate(){
		UpdateAction();
	}

    void Update() {
		UpdateAction();
	}

    void LateUpdate() {
		UpdateAction();
	}
	
	private static List<System.Action> actions = new List<System.Action>();
	private static bool isHasAction = false;
	private void UpdateAction(){
		if(!isHasAction)return;
		isHasAction = false;

		// Takes a snapshot before clearing, so actions added while the loop runs wait for the next
		// drain.
		var allActions = actions.ToArray();
		actions.Clear();
		for(int i = 0; i < allActions.Length; i++){
			allActions[i]();
		}
	}
	public static void addAction(System.Action action){
		actions.Add(action);
		isHasAction = true;
	}
	public static void clearAll(){
		actions.Clear();
		isHasAction = false;
	}
}
