// Stands in for the Unity player's runtime: the scene's objects, the frame, coroutines, destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal float resumeAt;
		internal int steppedIn;
	}

	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Object> destroyQueue = new List<Object> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour> ();
		internal static bool makingAssets, buildingLevel, cloning, quit;
		internal static int frame;
		internal static string pendingLevel, loadedLevel;
		// The host's part: the build settings' levels and what makes each of them.
		internal static List<string> levels = new List<string> ();
		internal static Action<string> buildLevel;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		internal static MethodInfo Method (Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue (key, out m)) {
				m = type.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			return m;
		}

		internal static void Log (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.Log (e.ToString ());
		}

		internal static void Call (MonoBehaviour b, string name)
		{
			MethodInfo m = Method (b.GetType (), name);
			if (m == null) return;
			try {
				m.Invoke (b, null);
			} catch (Exception e) {
				Log (e);
			}
		}

		// Calls the method of that name, with the argument where it takes one, on every script.
		internal static void Broadcast (string name, object arg)
		{
			foreach (MonoBehaviour b in Behaviours ())
				foreach (MethodInfo m in b.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters ().Length < 2) {
						try {
							m.Invoke (b, m.GetParameters ().Length == 0 ? null : new object[] { arg });
						} catch (Exception e) {
							Log (e);
						}
					}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine ();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			coroutines.Add (c);
			Step (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			c.steppedIn = frame;
			try {
				if (!c.routine.MoveNext ()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				Log (e);
				c.done = true;
				return;
			}
			c.waitFor = c.routine.Current;
			if (c.waitFor is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waitFor).seconds;
		}

		static bool Ready (Coroutine c)
		{
			if (c.waitFor is WaitForSeconds) return Time.time >= c.resumeAt;
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			// Any other yielded value, null included, resumes on the next frame. Unity resumes
			// null the same way but waits for a WWW or an AsyncOperation to finish.
			return true;
		}

		static List<MonoBehaviour> Behaviours ()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour> ();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour) result.Add ((MonoBehaviour)c);
			return result;
		}

		static void Started (MonoBehaviour b)
		{
			if (b.started) return;
			b.started = true;
			Call (b, "Start");
		}

		// One frame: network messages, Start, Update, coroutines, LateUpdate, OnGUI, destroys, a level load.
		internal static void Frame ()
		{
			frame++;
			Time.time += Time.deltaTime;
			Network.Poll ();
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.destroyed && b.enabled) Started (b);
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.destroyed && b.enabled) {
					Started (b);
					Call (b, "Update");
				}
			for (int i = 0; i < coroutines.Count; i++) {
				Coroutine c = coroutines[i];
				if (c.owner.destroyed) c.done = true;
				if (!c.done && c.steppedIn < frame && Ready (c)) Step (c);
			}
			coroutines.RemoveAll (c => c.done);
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.destroyed && b.enabled && b.started) Call (b, "LateUpdate");
			// A click or typed text gets a pass of its own, as Unity's events; the last pass is what shows.
			for (int pass = GUI.click != null || GUI.typed != null ? 0 : 1; pass < 2; pass++) {
				GUI.BeginPass ();
				foreach (MonoBehaviour b in Behaviours ())
					if (!b.destroyed && b.enabled && b.started) {
						GUI.BeginCall ();
						Call (b, "OnGUI");
					}
				GUI.EndPass ();
			}
			Object[] queue = destroyQueue.ToArray ();
			destroyQueue.Clear ();
			foreach (Object o in queue) DestroyNow (o);
			Network.levelReady = true;
			if (pendingLevel != null) LoadNow ();
		}

		internal static void LoadNow ()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow (go);
			loadedLevel = level;
			buildingLevel = true;
			buildLevel (level);
			buildingLevel = false;
			MonoBehaviour[] woken = pendingAwake.ToArray ();
			pendingAwake.Clear ();
			foreach (MonoBehaviour b in woken) Call (b, "Awake");
			Network.LevelLoaded ();
			Broadcast ("OnLevelWasLoaded", levels.IndexOf (level));
		}

		internal static void Quit ()
		{
			if (quit) return;
			quit = true;
			Broadcast ("OnApplicationQuit", null);
		}

		internal static void DestroyNow (Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null) {
				// A component destroyed on its own is removed with no OnDestroy call, unlike
				// Unity, which calls OnDestroy on an active script destroyed by itself.
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			foreach (Transform child in go.transform.Children ()) DestroyNow (child.gameObject);
			foreach (Component c in go.components.ToArray ())
				if (c is MonoBehaviour && !go.isAsset) Call ((MonoBehaviour)c, "OnDestroy");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
			objects.Remove (go);
		}

		// Instantiate: the hierarchy is copied, references inside it pointed at the copies, then each script wakes.
		internal static GameObject Clone (GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			List<Component[]> pairs = new List<Component[]> ();
			bool wasAssets = makingAssets;
			makingAssets = false;
			cloning = true;
			GameObject root = CloneTree (source, null, map, pairs);
			root.name = source.name + "(Clone)";
			cloning = false;
			makingAssets = wasAssets;
			foreach (Component[] pair in pairs) {
				pair[0].CopyTo (pair[1], map);
				if (pair[0] is MonoBehaviour) CopyFields (pair[0], pair[1], map);
			}
			foreach (Component[] pair in pairs)
				if (pair[1] is MonoBehaviour) Call ((MonoBehaviour)pair[1], "Awake");
			return root;
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject go = new GameObject (source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			foreach (Component c in source.components) {
				Component copy = c is Transform ? go.transform : go.AddComponent (c.GetType ());
				map[c] = copy;
				pairs.Add (new Component[] { c, copy });
			}
			if (parent != null) go.transform.SetParentLocal (parent);
			foreach (Transform child in source.transform.Children ()) CloneTree (child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined (typeof (SerializeField), false))
						f.SetValue (to, MapValue (f.GetValue (from), map));
		}

		static object MapValue (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) {
				Object mapped;
				return map.TryGetValue (o, out mapped) ? mapped : o;
			}
			if (value is Array) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance (source.GetType ().GetElementType (), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue (MapValue (source.GetValue (i), map), i);
				return copy;
			}
			if (value is IList && value.GetType ().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in (IList)value) copy.Add (MapValue (item, map));
				return copy;
			}
			// Other references, such as a Dictionary or an instance of a plain serializable class,
			// end up shared by the source and the copy. Unity instead copies serializable classes
			// and leaves fields it does not serialize as a new instance sets them.
			return value;
		}
	}
}
