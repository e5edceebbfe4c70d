// The plain stand-in of Unity's engine (part Host): what Unity's editor and player do, for the host program
// and the tests: build scenes and prefabs, run frames, set input, deliver hits.
using System;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        // Scenes. SceneManager.LoadScene(name or index) unloads the active scene's objects (not those kept with
        // DontDestroyOnLoad), sets the active scene's name, then calls sceneBuilder(name) inside Build(), at once.
        public static Action<string> sceneBuilder;
        public static string[] sceneNames = new string[0];

        // Objects made inside `build` get no message while it runs; when it returns, every component on an active
        // object gets Awake then OnEnable (in creation order), and Start before its first Update.
        public static void Build(Action build)
        {
            Engine.buildDepth++;
            try { build(); }
            finally
            {
                if (--Engine.buildDepth == 0)
                {
                    var list = Engine.pending.ToArray();
                    Engine.pending.Clear();
                    foreach (var c in list) Engine.Wake(c);
                }
            }
        }

        // Objects made inside `build` are assets (prefabs): outside every scene, no messages, never found.
        public static T Asset<T>(Func<T> build) where T : Object
        {
            Engine.assetDepth++;
            try { return build(); }
            finally { Engine.assetDepth--; }
        }

        // Resources.Load(name, type) / Load<T>(name) gives this prefab (or its component of the asked type).
        public static void RegisterPrefab(string name, GameObject prefab) => Resources.prefabs[name] = prefab;

        // One frame: time advances, Start for new components, Update, Invoke and coroutines, LateUpdate,
        // FixedUpdate, WaitForEndOfFrame, then end-of-frame Destroy; Down/Up input is cleared after it.
        public static void Frame(float deltaTime = 1f / 60f) => Engine.Frame(deltaTime);

        // Start for every new component (and those that their Starts make), without a frame: as Unity, the host
        // calls it before input reaches the scripts; Frame, SendCollision and SendTrigger begin with it.
        public static void StartNew() => Engine.StartNew();

        // Frames of 1/60 s (unscaled) until `seconds` passed.
        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 60 - 1e-3); n > 0; n--) Frame(1f / 60f);
        }

        // Destroys every object (kept ones too: the live ones get OnDisable and OnDestroy, as when the player
        // quits), clears prefabs, coroutines, time, input and
        // the engine's static state; PlayerPrefs reloads from its file.
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reload();
            Random.rng = new System.Random(0);
            Application.targetFrameRate = -1;
            AudioListener.volume = 1;
            mousePosition = default;
            mouseDown = mouseUp = escapeDown = false;
            touches = new Touch[0];
        }

        // Input for the next frame (Down/Up are cleared after that frame).
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp, escapeDown;
        public static Touch[] touches = new Touch[0];

        // The device's network: off, a web address answers WWW with "no network"; on, with an empty page
        // (nothing is fetched from outside).
        public static bool online;

        // Debug.Log/LogError/print write "log: ...", Application.OpenURL "open: URL", a script's exception
        // "exception: Type: message (in Script.Method)".
        public static Action<string> output = Console.WriteLine;

        // A hit, as Unity's physics would deliver it: OnCollisionEnter2D(Collision2D) to the components of `to`,
        // the collision naming `other` (its collider, object, transform, rigidbody), one contact at `point`
        // (normal against the relative velocity; its otherCollider is `to`'s own) and the relative velocity.
        public static void SendCollision(GameObject to, Collider2D other, Vector2 point, Vector2 relativeVelocity)
        {
            StartNew();
            Vector2 normal = relativeVelocity.magnitude > 1e-5f ? new Vector2(0, 0) - relativeVelocity.normalized : ((Vector2)to.transform.position - point).normalized;
            var collision = new Collision2D
            {
                collider = other,
                rigidbody = other ? other.attachedRigidbody : null,
                relativeVelocity = relativeVelocity,
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = to.GetComponent<Collider2D>() } },
            };
            to.SendMessage("OnCollisionEnter2D", collision);
        }

        // OnTriggerEnter2D (enter) or OnTriggerExit2D to the components of `to`, with the other collider.
        public static void SendTrigger(GameObject to, Collider2D other, bool enter)
        {
            StartNew();
            to.SendMessage(enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", other);
        }
    }
}
