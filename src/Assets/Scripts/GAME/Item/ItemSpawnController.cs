/*
 * Spawns random item prefabs just above the top edge of this RectTransform, on a timer and on
 * request. OnEnable starts a coroutine that waits delayFirst, spawns, then chains a fresh
 * coroutine with a random delay. stopAll pauses the timer and the physics of spawned children;
 * enableAll resumes both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class ItemSpawnController : MonoBehaviour {
    public float delayFirst;
    public float delayRangeMin;
    public float delayRangeMax;
    
    

    public Transform[] items;

    bool allowGenerate = true;
    
	void Awake () {
    }

	void Start () {
       
	}
    
    void OnEnable(){
        // A negative delayFirst turns the timer off; genNewItem still spawns.
        if(delayFirst < 0 ){
            return;
        }
        StartCoroutine(genNewitem(delayFirst));
    }
    void OnDisable(){
        
    }
    IEnumerator genNewitem(float delay){
        while(true){
            // While paused the loop polls every frame; after resuming, the full delay is waited
            // again.
            if(this.allowGenerate){

                yield return new WaitForSeconds(delay);
            }else{
                yield return null;
            }
            if(this.allowGenerate){
                genNewitem(items[Random.Range(0,items.Length)]);
                // Each spawn starts a new coroutine with a fresh random delay and ends this one.
                StartCoroutine(genNewitem(getDelay()));
                break;
            }
            

        }
    }
    float getDelay(){
        
        
        
        return Random.Range(delayRangeMin,delayRangeMax);
    }
    public void genNewItem(){
        if( ! gameObject.activeInHierarchy){
            return ;
        }
        genNewitem(items[Random.Range(0,items.Length)]);
    }
	Transform genNewitem(Transform prefab)
    {
        string name;
        
        Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        name = scene.name;
        // In a scene whose name contains PlayingScene nothing spawns unless play is active.
        if(name.Contains("PlayingScene") && !PlayingSceneController.playing) return null;
        RectTransform it = GetComponent<RectTransform>();
        RectTransform rec = (prefab.GetComponent<RectTransform>());
        
        Vector2 dd = it.TransformPoint(it.rect.min);
         Vector2 dd2 = it.TransformPoint(it.rect.max);

         Vector2 dd3 = rec.TransformPoint(rec.rect.min);
         Vector2 dd4= rec.TransformPoint(rec.rect.max);

        Vector2 dd44 = rec.TransformPoint( new Vector2(0,0));



        // x keeps the prefab's rect horizontally inside this rect by offsetting the bounds with
        // its origin-to-edge distances; y puts the prefab's bottom edge on this rect's top.
        float xx =  Random.Range(dd.x + (dd44.x - dd3.x), dd2.x + (dd44.x - dd4.x));
        float yy = dd2.y + (dd44.y - dd3.y);

        Transform trans = Instantiate(prefab,transform,false);
        trans.position = new Vector2( xx ,yy) ;
        trans.rotation = Quaternion.identity;
        
         return  trans;
         
    }
    public void stopAll(){
        this.allowGenerate = false;
         // Turning off simulated freezes spawned items in place.
         Rigidbody2D[] pxs = GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D px in pxs){
            px.simulated = false;
        }
    }
    public void enableAll(){
        Rigidbody2D[] pxs = GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D px in pxs){
            px.simulated = true;
        }
        this.allowGenerate =true;
    }
}
