// Stands in for Unity's object model: objects, game objects, components and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in memory. Objects get ids and compare equal to null once
	/// destroyed. Game objects hold components, and a static Engine holds the scene, clones
	/// objects, runs Awake and coroutines, and carries out queued destroys.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID () { return id; }

		public override string ToString () { return name; }

		static bool dead (Object o) { return (object)o == null || o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			if (dead (a) || dead (b)) return dead (a) && dead (b);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object o) { return ReferenceEquals (this, o); }

		public override int GetHashCode () { return id; }

		public static implicit operator bool (Object o) { return !dead (o); }

		public static Object Instantiate (Object original)
		{
			if (original == null) throw new ArgumentException ("The Object you want to instantiate is null.");
			// Only game objects and components can be cloned here. Any other Object, such as a
			// ScriptableObject, fails this cast, whereas Unity clones it.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = Engine.Clone (source);
			if (original is Component) return clone.GetComponent (original.GetType ());
			return clone;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate (original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static void Destroy (Object obj)
		{
			if (obj != null) Engine.destroyQueue.Add (obj);
		}

		public static void DestroyImmediate (Object obj)
		{
			if (obj != null) Engine.DestroyNow (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (Object o in FindObjectsOfType (typeof (T))) return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			Object[] found = FindObjectsOfType (typeof (T));
			T[] result = new T[found.Length];
			Array.Copy (found, result, found.Length);
			return result;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> result = new List<Object> ();
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (go.destroyed) continue;
				if (type.IsInstanceOfType (go)) result.Add (go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType (c)) result.Add (c);
			}
			return result.ToArray ();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool kept, isAsset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name)
		{
			this.name = name;
			isAsset = Engine.makingAssets;
			transform = (Transform)AddComponent (typeof (Transform));
			if (!isAsset) Engine.objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public NetworkView networkView { get { return GetComponent<NetworkView> (); } }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			if (c is NetworkView) Network.Register ((NetworkView)c);
			if (c is MonoBehaviour && !isAsset && !Engine.cloning) {
				// While a level is being built, Awake is queued instead of being run at once as in
				// Unity.
				if (Engine.buildingLevel) Engine.pendingAwake.Add ((MonoBehaviour)c);
				else Engine.Call ((MonoBehaviour)c, "Awake");
			}
			return c;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof (T)); }

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c)) return c;
			return null;
		}

		public bool CompareTag (string tag) { return this.tag == tag; }

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			// The options argument is ignored, so a missing receiver passes silently even with
			// RequireReceiver, where Unity logs an error.
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour && Engine.Method (c.GetType (), methodName) != null)
					Engine.Call ((MonoBehaviour)c, methodName);
		}

		public static GameObject Find (string name)
		{
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.name == name) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag (string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.tag == tag) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag (tag); }

		public static GameObject CreatePrimitive (PrimitiveType type)
		{
			GameObject go = new GameObject (type.ToString ());
			go.AddComponent<Renderer> ();
			// Every shape gets a BoxCollider here, whereas Unity gives a sphere a SphereCollider,
			// a capsule a CapsuleCollider and a plane a MeshCollider.
			BoxCollider box = go.AddComponent<BoxCollider> ();
			// A quad is 1 by 1 in its x-y plane, a plane 10 by 10 in its x-z plane.
			box.size = type == PrimitiveType.Quad ? new Vector3 (1, 1, 0) : type == PrimitiveType.Plane ? new Vector3 (10, 0, 10) : Vector3.one;
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public NetworkView networkView { get { return gameObject.networkView; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		public Component GetComponent (Type type) { return gameObject.GetComponent (type); }

		public bool CompareTag (string tag) { return gameObject.tag == tag; }

		// Copies the engine's own state of a component into its clone.
		internal virtual void CopyTo (Component clone, Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			((Behaviour)clone).enabled = enabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine, null); }

		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo m = null;
			foreach (MethodInfo candidate in GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (candidate.Name == methodName && candidate.GetParameters ().Length == (value == null ? 0 : 1)) m = candidate;
			IEnumerator routine = (IEnumerator)m.Invoke (this, value == null ? new object[0] : new object[] { value });
			return Engine.StartCoroutine (this, routine, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this && c.methodName == methodName) c.done = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance (string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type t = a.GetType (className);
				if (t != null && typeof (ScriptableObject).IsAssignableFrom (t)) {
					ScriptableObject s = (ScriptableObject)Activator.CreateInstance (t, true);
					s.name = className;
					return s;
				}
			}
			return null;
		}
	}
}
