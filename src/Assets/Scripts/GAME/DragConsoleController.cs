/*
 * Turns a mouse or touch drag on a UI panel into a bow shot for the stickman archer. The public
 * parameterless startDrag, Dragging and stopDrag read the mouse or the tracked finger and convert
 * it to this panel's local space. They then pass it to private overloads that share isDrag and
 * dragClick. While dragging, setLine draws the pull line and reports a normalized power and angle
 * through onDragging. On release, stopDrag turns the same drag into a force and an angle and fires
 * onShootable. Guide mode snaps near-enough drags onto guideVector and previews trajectories.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class DragConsoleController : MonoBehaviour {
    /// <summary>
    /// Carries force, angle in degrees and a vector to the shot listener; stopDrag sends -1 as the
    /// force for too-short drags and a NaN vector.
    /// </summary>
    [System.Serializable]
    public class ShotEvent : UnityEvent<float,float,Vector3> {

    }
    public class PerfectShot :UnityEvent<bool> {
    }
    /// <summary>
    /// Carries the two 0..1 values from getValue: power fraction, then angle fraction.
    /// </summary>
    [System.Serializable] public class DSingleEvent : UnityEvent<float,float> { }
    public float minimumDragDistance = 50;
    public float maximumDragDistance = 300;
    /// <summary>
    /// Angle range in degrees mapped from the drag direction; the defaults give a 100 degree span
    /// centered on -0.1.
    /// </summary>
    public float minimumAngle = -50.1f;
    public float maximumAngle = 49.9f;

    /// <summary>
    /// Force is minForce + power*maxForce, so with the defaults it spans 200 to 600.
    /// </summary>
    public float minForce = 200;
    public float maxForce = 400;

    /// <summary>
    /// Target drag vector for guide mode; drags within guideMagnitudeRange of its length and
    /// guideAngleRange degrees of its direction are replaced by it exactly.
    /// </summary>
    public Vector2 guideVector;
    public float guideMagnitudeRange;
    public float guideAngleRange;

    public bool flipStickman;

    public StickmanUpdater stickman;

    [System.NonSerialized]
    public StickmanArcherCharacter archerCharacter;

    public ShotEvent onShootable = new ShotEvent();
    public PerfectShot onPerfectGuideShot= new PerfectShot();
    [System.NonSerialized]
    public DSingleEvent onDragging = new DSingleEvent();
    public UnityEvent onDie = new UnityEvent();

    private RectTransform consoleRectTrans;
    private RectTransform startLine, endLine, lineRect;
    private Animator consoleAnimator;
    private AudioClip dragingSfx;
    private AudioSource dragingSfxSource;

    private BowGuideController guideBowController;

    public bool showGuide;
    private bool isDrag;
    /// <summary>
    /// Drag start in this panel's local space, set by startDrag and read on every move and on
    /// release.
    /// </summary>
    private Vector2 dragClick;

    /// <summary>
    /// Finger id of the touch driving the drag; with -1 getTouch finds no touch and the mouse
    /// position is used.
    /// </summary>
    private int mouseId = -1;

    /// <summary>
    /// Adds its own AudioSource and loads the aiming clip from Resources so startDrag can replay it
    /// from the beginning.
    /// </summary>
    void Awake(){
        dragingSfxSource = gameObject.AddComponent<AudioSource>();
        dragingSfxSource.volume = 1;

        dragingSfx = Resources.Load("aiming",typeof(AudioClip)) as AudioClip;
        dragingSfxSource.clip = dragingSfx;
    }

	/// <summary>
	/// Hides the line until a drag starts, then subscribes the archer's shot and bowling handlers
	/// to this panel's events and listens for death and freeze changes; stickman must already be
	/// assigned.
	/// </summary>
	void Start () {
        consoleRectTrans = GetComponent<RectTransform>();
        startLine = transform.Find("Pointer-Start").GetComponent<RectTransform>();
        endLine = transform.Find("Pointer-End").GetComponent<RectTransform>();
        lineRect = transform.Find("Line").GetComponent<RectTransform>();
        consoleAnimator = GetComponent<Animator>();
        showContent(false);
        archerCharacter = stickman.stickman;
        onShootable.AddListener(archerCharacter.archer.shot);
        onDragging.AddListener(archerCharacter.archer.bowling);
        archerCharacter.health.onDie.AddListener(onStickmanArcherDie);
        archerCharacter.onFreeze.AddListener(freeze);
        archerCharacter.onUnfreeze.AddListener(unFreeze);
        
    }
    /// <summary>
    /// Creates the preview bow once, as an inactive child clone of the archer's guide, then on
    /// every call moves it to the source guide's position.
    /// </summary>
    void UpdateGuideView(){
        if(guideBowController==null){
            guideBowController = Object.Instantiate(archerCharacter.archer.bowGuideController,transform,false);
            guideBowController.gameObject.SetActive(false);
        }
        guideBowController.transform.position = archerCharacter.archer.bowGuideController.transform.position;
    }
    void freeze(){
        showContent(false);
    }
    /// <summary>
    /// Reshows the line only while a drag is in progress, so a freeze that ends after release
    /// leaves it hidden.
    /// </summary>
    void unFreeze(){
        if(isDrag){
            showContent(true);
        }
    }
    /// <summary>
    /// Raises onDie before destroying this panel so listeners still receive it.
    /// </summary>
    void onStickmanArcherDie(){
       onDie.Invoke();
       Destroy(gameObject);
    }
    GameObject[] getAllChildByName(GameObject[] childs,string name,bool isEqual = true){
        
        List<GameObject> gameObjectFinded = new List<GameObject>();
        foreach(GameObject go in childs){
            if(isEqual? go.name.Equals(name) : go.name.ToLower().Contains(name.ToLower()) ){
                 gameObjectFinded.Add(go);
            }
        }
        return gameObjectFinded.ToArray();
    }
   
    public void startDrag(){
        Vector2 startVector = mousePosition();
        // The sound plays only for characters whose name contains archer in any case, and before
        // the shootable check, so it plays even when the drag is refused.
        if(archerCharacter.name.ToLower().Contains("archer")){
            dragingSfxSource.time = 0;
            dragingSfxSource.Play();
        }
        
         
        // Scans touches from last to first and tracks the first whose point lies inside this
        // panel's rect; if none does, mouseId keeps its previous value.
        for(int i = Input.touches.Length - 1; i >=0 ; i--){
            Touch t = Input.touches[i];
            Rect rect = ( consoleRectTrans.rect );
            if(rect.Contains( consoleRectTrans.InverseTransformPoint(Camera.main.ScreenToWorldPoint(t.position)))){
                mouseId = t.fingerId;
                break;
            }
        }
        // getTouch returns a touch with a NaN position when the id is absent, which makes the code
        // fall back to the mouse.
        Touch touch = getTouch(mouseId);
        if(!float.IsNaN(touch.position.x) ){
            startVector = Camera.main.ScreenToWorldPoint(touch.position);
            
        }
        
        startDrag(transform.InverseTransformPoint(startVector));
    }
    public void Dragging(){
        Vector2 dragEnd = mousePosition();
        Touch touch = getTouch(mouseId);
        if(!float.IsNaN(touch.position.x) ){
            dragEnd = Camera.main.ScreenToWorldPoint(touch.position);
            
        }
        Dragging(transform.InverseTransformPoint(dragEnd));
    }
    public void stopDrag(){
        Vector2 stopDragVector = mousePosition();
        Touch touch = getTouch(mouseId);
        if(!float.IsNaN(touch.position.x) ){
            stopDragVector = Camera.main.ScreenToWorldPoint(touch.position);
        }
        stopDrag(transform.InverseTransformPoint(stopDragVector));
        // Reset after the release is handled so the next drag picks its finger afresh.
        mouseId=-1;
        
    }
    Touch getTouch(int id){
                foreach(Touch t in Input.touches){
            if(t.fingerId==id) return t;
        }
        return new Touch(){position = new Vector2(float.NaN,float.NaN)};
    }
    
    /**
    * dragStart : the clicked position , but it is in local position. 
    */
    void startDrag(Vector2 dragStart){
        // A drag cannot start while the archer is not shootable; isDrag stays false, so Dragging
        // and stopDrag then do nothing.
        if(!archerCharacter.archer.isShootable()) {
            return;
        }
        isDrag = true;
        
        // While frozen the drag still starts but stays hidden until unFreeze shows it.
        if(!archerCharacter.isFreeze){
            showContent(true);
        }
        dragClick = dragStart; 
    }
    void Dragging(Vector2 dragEnd){
        if(!isDrag){
            return;
        }
        
        setLine(dragClick,dragEnd);
        
    }
    
     void stopDrag(Vector2 dragEnd){
        if(!isDrag){
            return;
        }
        isDrag = false;
        showContent(false);
        // Pull vector from the release point back to the start point, so the shot points opposite
        // the finger's motion.
        Vector3 dragDelta = dragClick-dragEnd;
        
        
        if(showGuide){
           // Capped and snapped the same way as in setLine, so the released shot matches the last
           // preview.
           dragDelta =  Vector3.ClampMagnitude(dragDelta,this.maximumDragDistance);
           dragDelta= dragVectorToGuideVector(dragDelta);
        }

        
        
        Vector2 value = getValue(dragDelta);
        
        // Example with defaults: a 175 unit drag gives power (175-50)/250 = 0.5 and force 200 +
        // 0.5*400 = 400.
        float force = this.minForce + value.x*this.maxForce;

        
        // For a mirrored archer the range is reflected about 90 degrees: the defaults give 230.1
        // to 130.1, so a 0.5 angle fraction yields 180.1 instead of -0.1.
        float inverseMin = 180-minimumAngle;
        float inverseMax = 180-maximumAngle;
        float calAngle = (archerCharacter.archer.transform.lossyScale.x < 0) ? Mathf.Lerp(inverseMin,inverseMax,value.y) : Mathf.Lerp(minimumAngle,maximumAngle,value.y);
        
        
        if(!archerCharacter.isFreeze && onShootable != null){
            // A drag shorter than minimumDragDistance sends -1 instead of the computed force; a
            // frozen archer gets no shot at all.
            onShootable.Invoke(dragDelta.magnitude<minimumDragDistance ? -1: force ,calAngle,new Vector3(float.NaN,float.NaN));
        }

        // Exact equality holds only when dragVectorToGuideVector returned guideVector itself; the
        // flag is sent even when frozen and is false outside guide mode.
        bool perfectDrag = dragDelta.x == guideVector.x && dragDelta.y == guideVector.y;
        onPerfectGuideShot.Invoke(showGuide? perfectDrag: false);

        archerCharacter.archer.hideGuide();
        if(guideBowController!= null){
            guideBowController.hide();
        }
    }
    /// <summary>
    /// Snaps only when both the length difference and the angle are under their ranges; with guide
    /// (100,0) and ranges 20 and 10, a drag (110,5) snaps and (150,0) does not.
    /// </summary>
    Vector2 dragVectorToGuideVector(Vector2 dragDelta){
        
        
        if( Mathf.Abs( dragDelta.magnitude -guideVector.magnitude) < guideMagnitudeRange &&
            Vector2.Angle(dragDelta,guideVector) < guideAngleRange )  {
            return guideVector;
        }
        return dragDelta;
    }
    
    
	
    void showContent(bool show){
        startLine.gameObject.SetActive(show);
        endLine.gameObject.SetActive(show);
        lineRect.gameObject.SetActive(show);
    }
    Vector2 mousePosition(){
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    void setLine(Vector2 start,Vector2 end){
        
        // deltaDrag drives the aim and may be capped or snapped; delta below is the raw vector
        // used only for drawing, so the line follows the finger even when the aim snaps.
        Vector3 deltaDrag = start-end;

        if(showGuide){
            deltaDrag =  Vector3.ClampMagnitude(deltaDrag,this.maximumDragDistance);
           deltaDrag= dragVectorToGuideVector(deltaDrag);
        }

        
        if(flipStickman){
            
            
            // setWatchRight is called only when the drag's x sign disagrees with the sign of the
            // archer's world x scale.
            if(deltaDrag.x>=0 && archerCharacter.archer.transform.lossyScale.x<0){
                stickman.setWatchRight(true);
            }else if(deltaDrag.x<0 && archerCharacter.archer.transform.lossyScale.x>=0){
                stickman.setWatchRight(false);
            }            
        }
        
        Vector2 delta =start-end;
       
        bool perfectDrag = deltaDrag.x == guideVector.x && deltaDrag.y == guideVector.y;
        

        

        
       
        startLine.localPosition = start;
        endLine.localPosition = end;
        lineRect.localPosition = start;
        // The line is anchored at the start point, rotated along delta and stretched to its
        // length.
        lineRect.localRotation = UniversalFunc.vector2toQuaternion(delta,0);
        
        lineRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, delta.magnitude );
        
        // Uses the same threshold as stopDrag, so the animator flag is false exactly when a
        // release would send -1.
        consoleAnimator.SetBool("shootable",deltaDrag.magnitude >= minimumDragDistance);
        
        

        Vector2 value = getValue(deltaDrag);
        
        // Drags under 0.1 units and frozen archers get no aim updates.
        if(!archerCharacter.isFreeze && onDragging != null && deltaDrag.magnitude>= 0.1f){
            
            if(showGuide && archerCharacter.archer.bowGuideController!=null && archerCharacter.archer.bowGuideController.transform.parent.gameObject.activeInHierarchy){
                // The guide preview is drawn only while the clone is hidden: the bow first
                // receives the guide's values, then the clone shows the trajectory for
                // guideVector's direction at the guide's force.
                if(guideBowController == null || !guideBowController.gameObject.activeInHierarchy){
                    Vector2 gvv = getValue(guideVector);
                    onDragging.Invoke(  gvv.x,gvv.y);

                     UpdateGuideView();
                    
                    WeaponGenerator weaponGenerator = archerCharacter.GetComponentInChildren<WeaponGenerator>();
                    
                                        
                    float f = this.minForce + gvv.x*this.maxForce;
                    Vector2 v = guideVector.normalized * f;
                    
                    guideBowController.gameObject.SetActive(true) ;
                    // Preview gravity is the 2D physics gravity scaled by the arrow prefab's
                    // gravity value.
                    guideBowController.preview(v,Physics2D.gravity *  weaponGenerator.arrowPrefab.GetComponent<ArrowController>().gravity,UniversalFunc.parseColor("FFFFFF8F"));
                }
            }

            // Called after the guide pass, so the bow ends on the player's own values.
            onDragging.Invoke( value.x , value.y );
            if(showGuide ){
                if(deltaDrag.magnitude >= minimumDragDistance){
                    WeaponGenerator weaponGenerator = archerCharacter.GetComponentInChildren<WeaponGenerator>();
                    float f = this.minForce + value.x*this.maxForce;
                    Vector2 v = deltaDrag.normalized * f;
                    
                
                    // Deferred by endFrameAction to the end of the frame; the lambda captures v
                    // and perfectDrag, and a perfect drag gets a different color.
                    StartCoroutine(endFrameAction(()=>archerCharacter.archer.showGuide(v,Physics2D.gravity *  weaponGenerator.arrowPrefab.GetComponent<ArrowController>().gravity,perfectDrag? UniversalFunc.parseColor("00FF37FF"):UniversalFunc.parseColor("fffff") )));
                }else{
                    archerCharacter.archer.hideGuide();
                }
            }
        
        
        
        
        

        }
    }
    /// <summary>
    /// Runs the action after WaitForEndOfFrame, once the frame has rendered.
    /// </summary>
    IEnumerator endFrameAction(System.Action action){
        yield return new WaitForEndOfFrame();
        action();
    }
    /// <summary>
    /// Picks the mirrored mapping when the archer's world x scale is negative.
    /// </summary>
    Vector2 getValue(Vector2 value){
        if(archerCharacter.archer.transform.lossyScale.x < 0 ){
            return getInverseValue(value);
        }else{
            return getValueNormal(value);
        }
    }
    Vector2 getValueNormal(Vector2 value){
         // Power fraction: length mapped linearly from minimumDragDistance..maximumDragDistance
         // onto 0..1, then clamped.
         float x = Mathf.Max(0,Mathf.Min(1, (value.magnitude - minimumDragDistance)/(maximumDragDistance - minimumDragDistance)  ) );
        float directionAngle = UniversalFunc.vector2ToAngle(value);
        
        float centerAngle = (maximumAngle + minimumAngle)/2;
        // y = (offset + span/2) / span, so an offset of -span/2 gives 0 and +span/2 gives 1; with
        // defaults, an offset of 25 gives 0.75.
        float angle = UniversalFunc.offsetOfAngle(directionAngle,centerAngle) + (maximumAngle - minimumAngle)/2;
        
        float y = angle/(maximumAngle - minimumAngle);

        float offset = UniversalFunc.offsetOfAngle(directionAngle,centerAngle);
        
        
        if(offset >= 0 && Mathf.Abs(y)>1)  y = 1;
        else if(offset < 0 && Mathf.Abs(y)< 0) y = 0;
        
        return new Vector2(x,Mathf.Clamp(y,0,1));      
    }
    Vector2 getInverseValue(Vector2 value){
        float inverseMin = 180-minimumAngle;
        float inverseMax = 180-maximumAngle;

         float x = Mathf.Max(0,Mathf.Min(1, (value.magnitude - minimumDragDistance)/(maximumDragDistance - minimumDragDistance)  ) );
        float directionAngle = UniversalFunc.vector2ToAngle(value);
        
        // Here the span equals minimumAngle - maximumAngle and is negative, so with defaults y =
        // (50 - offset)/100 and a positive offset lowers y.
        float centerAngle = (inverseMax + inverseMin)/2;
        float angle = UniversalFunc.offsetOfAngle(directionAngle,centerAngle) + (inverseMax - inverseMin)/2;
        
        float y = angle/(inverseMax - inverseMin);

        float offset = UniversalFunc.offsetOfAngle(directionAngle,centerAngle);
        
        if(offset < 0 && Mathf.Abs(y)>1)  y = 1;
        else if(offset >= 0 && Mathf.Abs(y)< 0) y = 0;
        
        return new Vector2(x,Mathf.Clamp(y,0,1));    
    }
    
}
