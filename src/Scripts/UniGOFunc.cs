/*
 * Static helpers for Unity scenes: collecting objects by tag, descendants, scripts and colliders,
 * point tests against rects and colliders, walking up the parent chain, copying public fields into
 * new components, and delaying actions with coroutines. getAllChildren builds on getChildrens and
 * add, getPath on getParents, and collisionVelocity on a version check cached in _UNITY_VERSION.
 * The collectors gather into a List and return an array, so empty input gives an empty array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public static class UniGOFunc
{
	/// <summary>
	/// 0 means not yet checked, -1 an older engine and 1 a newer one; set on the first read of
	/// is_UNITY_5_4_OR_NEWER.
	/// </summary>
	private static int _UNITY_VERSION;

	public static GameObject[] getAllGameObjectbyTags(string[] tags)
	{
		List<GameObject> result = new List<GameObject>();
		for (int i = 0; i < tags.Length; i++)
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag(tags[i]);
			for (int j = 0; j < objs.Length; j++)
			{
				// Objects not active in the hierarchy are skipped; a tag repeated in the array
				// adds its objects again.
				if (objs[j].activeInHierarchy) result.Add(objs[j]);
			}
		}
		return result.ToArray();
	}

	public static bool pointInRectransform(Vector2 point, RectTransform rt)
	{
		// The point is taken in world space and moved into rt's local space, where rt.rect is
		// expressed.
		Vector2 localPoint = rt.InverseTransformPoint(point);
		return rt.rect.Contains(localPoint);
	}

	public static GameObject[] getAllChildren(GameObject go)
	{
		int index = 0;
		List<GameObject> result = new List<GameObject>();
		add(getChildrens(go), result);
		// Breadth-first: result grows while index walks it, so each child's own children are
		// appended later. For A with children B and C and B's child D, the result is B, C, D.
		// Inactive children are included.
		for (; index < result.Count; index++)
		{
			add(getChildrens(result[index]), result);
		}
		return result.ToArray();
	}

	public static MonoBehaviour[] getAllScripts(GameObject[] gos, bool onlyEnabled)
	{
		List<MonoBehaviour> result = new List<MonoBehaviour>();
		foreach (GameObject go in gos)
		{
			MonoBehaviour[] scripts = go.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts)
			{
				if (!onlyEnabled || script.enabled) result.Add(script);
			}
		}
		return result.ToArray();
	}

	public static Collider2D[] getAllCollider2D(GameObject[] gos, bool onlyEnabled = false)
	{
		List<Collider2D> result = new List<Collider2D>();
		foreach (GameObject go in gos)
		{
			Collider2D[] colliders = go.GetComponents<Collider2D>();
			foreach (Collider2D collider in colliders)
			{
				if (!onlyEnabled || collider.enabled) result.Add(collider);
			}
		}
		return result.ToArray();
	}

	public static void add(GameObject[] items, List<GameObject> list)
	{
		for (int i = 0; i < items.Length; i++)
		{
			list.Add(items[i]);
		}
	}

	public static GameObject[] getChildrens(GameObject go)
	{
		GameObject[] result = new GameObject[go.transform.childCount];
		for (int i = 0; i < go.transform.childCount; i++)
		{
			result[i] = go.transform.GetChild(i).gameObject;
		}
		return result;
	}

	public static void removeAllComponent(Transform tf, Type type)
	{
		foreach (Component component in tf.GetComponents(type))
		{
			// Destroy is deferred to the end of the frame, so these components can still be found
			// until then.
			UnityEngine.Object.Destroy(component);
		}
	}

	public static bool isColliderOverlapPoint(Transform tf, Vector2 point)
	{
		bool result = false;
		Collider2D[] colliders = tf.GetComponents<Collider2D>();
		foreach (Collider2D collider in colliders)
		{
			// Every collider is tested with no early exit; one hit is enough for true.
			if (collider.OverlapPoint(point)) result = true;
		}
		return result;
	}

	public static bool isRectOverlapPoint(RectTransform rt, Vector2 point)
	{
		return rt.rect.Contains(rt.InverseTransformPoint(point));
	}

	public static RectTransform getRectOverlapPoint(RectTransform[] rts, Vector2 point)
	{
		foreach (RectTransform rt in rts)
		{
			// The first rect in array order that holds the point wins; null means none did.
			if (isRectOverlapPoint(rt, point)) return rt;
		}
		return null;
	}

	public static Component[] getAllComponents(Transform tf, Type[] types)
	{
		List<Component> result = new List<Component>();
		foreach (Type type in types)
		{
			Component[] components = tf.GetComponents(type);
			foreach (Component component in components)
			{
				result.Add(component);
			}
		}
		return result.ToArray();
	}

	public static void enableRigidBody2D(Component[] components, bool enable)
	{
		foreach (Component component in components)
		{
			Rigidbody2D body = component as Rigidbody2D;
			Collider2D collider = component as Collider2D;
			// Components of neither type are ignored; a Rigidbody2D is switched through simulated,
			// a collider through enabled.
			if (body != null) body.simulated = enable;
			if (collider != null) collider.enabled = enable;
		}
	}

	public static Transform getParent(this Transform tf, Type type)
	{
		// The search starts at tf's parent, so tf's own components are never checked; with no
		// matching ancestor tf itself is returned, so callers must compare the result with tf.
		for (Transform current = tf; current.parent != null; current = current.parent)
		{
			if (current.parent.gameObject.GetComponent(type) != null) return current.parent;
		}
		return tf;
	}

	public static Transform[] getParents(Transform tf, Type type = null)
	{
		List<Transform> result = new List<Transform>();
		Transform current = tf;
		result.Add(current);
		// The list runs from tf upward; with a type it stops after the first ancestor holding that
		// component, which is included, and with null it reaches the root.
		for (; current.parent != null; current = current.parent)
		{
			result.Add(current.parent);
			if (type != null && current.parent.gameObject.GetComponent(type) != null) return result.ToArray();
		}
		return result.ToArray();
	}

	public static Component CopyComponent(Component original, GameObject destination)
	{
		Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		// GetFields returns public fields only, so properties and non-public fields keep the new
		// component's defaults.
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy;
	}

	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		// The runtime type is added, so passing a subclass through a base-typed T copies the
		// subclass.
		Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy as T;
	}

	public static bool is_UNITY_5_4_OR_NEWER
	{
		get
		{

			if (_UNITY_VERSION == 0)
			{
				// Here 5.4 and 5.5 count as older: "5.6.1f1" gives true, "5.4.0f3" false, and any
				// version starting with 3 or 4 false.
				if (Application.unityVersion.Substring(0, 1).Equals("4") ||
					Application.unityVersion.Substring(0, 1).Equals("3") ||
					Application.unityVersion.Substring(0, 3).Equals("5.5") ||
					Application.unityVersion.Substring(0, 3).Equals("5.4") ||
					Application.unityVersion.Substring(0, 3).Equals("5.3") ||
					Application.unityVersion.Substring(0, 3).Equals("5.2") ||
					Application.unityVersion.Substring(0, 3).Equals("5.1") ||
					Application.unityVersion.Substring(0, 3).Equals("5.0"))
				{
					_UNITY_VERSION = -1;
				}
				else _UNITY_VERSION = 1;
			}
			return _UNITY_VERSION == 1;
		}
	}

	public static Vector2 collisionVelocity(this Collision2D coll)
	{
		// Returns relativeVelocity as is when is_UNITY_5_4_OR_NEWER is true and negated otherwise.
		return (is_UNITY_5_4_OR_NEWER ? 1 : -1) * coll.relativeVelocity;
	}

	#region BEGIN MISC
	public static bool IsDestroyed(GameObject gameObject)
	{
		// UnityEngine overloads the == opeator for the GameObject type
		// and returns null when the object has been destroyed, but 
		// actually the object is still there but has not been cleaned up yet
		// if we test both we can determine if the object has been destroyed.
		return gameObject == null && !ReferenceEquals(gameObject, null);
	}
	#endregion END MISC

	public static void showChilds(Transform tf, string[] names)
	{
		for (int i = 0; i < tf.childCount; i++)
		{
			Transform child = tf.GetChild(i);
			// Only direct children are touched; those named in names are activated and all others
			// deactivated, so a null names hides every child.
			child.gameObject.SetActive(UniversalFunc.isExist(child.name, names));
		}
	}

	#region 	BEGIN CANVAS

	public static Canvas uppderCanvas()
	{
		Canvas maxCanvas = null;
		Canvas[] list_canvas = GameObject.FindObjectsOfType<Canvas>();
		foreach (Canvas canvas in list_canvas)
		{
			// The canvas with the highest sortingOrder wins; on a tie the first found stays, and
			// null comes back when none exist.
			if (maxCanvas == null || maxCanvas.sortingOrder < canvas.sortingOrder) maxCanvas = canvas;
		}
		return maxCanvas;
	}
	#endregion 	END CANVAS

	#region BEGIN RESOURCES
	public static void exportResourceName()
	{
		string writePath = @"D:/hadkf.txt";
		StreamWriter writer = File.CreateText(writePath);

		// FindObjectsOfTypeAll also lists loaded assets and hidden objects, not only scene
		// objects.
		write("All ", writer, Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)));

		write("Textures ", writer, Resources.FindObjectsOfTypeAll(typeof(Texture)));
		write("AudioClips ", writer, Resources.FindObjectsOfTypeAll(typeof(AudioClip)));
		write("Meshes ", writer, Resources.FindObjectsOfTypeAll(typeof(Mesh)));
		write("Materials ", writer, Resources.FindObjectsOfTypeAll(typeof(Material)));
		write("GameObjects ", writer, Resources.FindObjectsOfTypeAll(typeof(GameObject)));
		write("Components ", writer, Resources.FindObjectsOfTypeAll(typeof(Component)));

		writer.Close();
	}

	static void write(string name, StreamWriter writer, UnityEngine.Object[] objs)
	{
		writer.WriteLine("--------------------" + name + " - " + objs.Length + "--------------------");
		for (int i = 0; i < objs.Length; i++)
		{
			writer.WriteLine(i + ". " + objs[i].name + "_" + objs[i]);
		}
	}
	#endregion 	END RESOURCES

	// ****** BEGIN TRANSFORM FUNC ******

	public static string getPath(Transform tf)
	{
		System.Text.StringBuilder built = new System.Text.StringBuilder();
		Transform[] parents = getParents(tf);
		// getParents lists child-first, so walking backwards builds the path root-first, e.g.
		// "Canvas/Panel/Button/".
		for (int i = parents.Length - 1; i >= 0; i--)
		{
			built.Append(parents[i].name + "/");
		}
		// Drops the trailing slash, so "A/" becomes "A".
		if (built.Length > 1) built.Remove(built.Length - 1, 1);
		return built.ToString();
	}

	private static void updateSameSize(Transform tf1, Transform tf2)
	{
		RectTransform r1 = tf1.GetComponent<RectTransform>();
		RectTransform r2 = tf2.GetComponent<RectTransform>();
		// Anchors and offsets are copied only when tf1 has a RectTransform; local position,
		// rotation and scale are copied in every case.
		if (r1 != null)
		{
			r2.offsetMax = r1.offsetMax;
			r2.offsetMin = r1.offsetMin;
			r2.anchorMin = r1.anchorMin;
			r2.anchorMax = r1.anchorMax;
		}
		tf2.localPosition = tf1.localPosition;
		tf2.localRotation = tf1.localRotation;
		tf2.localScale = tf1.localScale;
	}
	// ****** END TRANSFORM FUNC ******

	#region BEGIN COROUTINE
	public static IEnumerator delayCoroutine(System.Action action, float delay)
	{
		// Runs only when passed to StartCoroutine; WaitForSeconds uses scaled time, so a
		// Time.timeScale of 0 holds the action back.
		yield return new WaitForSeconds(delay);
		action.Invoke();
	}
	public static IEnumerator delayCoroutineRealtime(System.Action action, float delay)
	{
		// Realtime waiting ignores Time.timeScale, so the action still fires while the game is
		// paused.
		yield return new WaitForSecondsRealtime(delay);
		action.Invoke();
	}
	public static IEnumerator endFrameCoroutine(System.Action action)
	{
		// The action runs after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		action.Invoke();
	}
	#endregion END COROUTINE
}
