// Stands in for Unity's renderers, colliders, physics ray casts, the camera, sound and the assets that Resources loads.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height, anisoLevel;
		byte[] png;

		public Texture2D (int width, int height) { this.width = width; this.height = height; }

		// Takes the size from the PNG header and keeps the bytes.
		public bool LoadImage (byte[] data)
		{
			// Only the length is checked and no pixels are decoded, unlike Unity, which decodes
			// the image and returns false for data it cannot read.
			if (data == null || data.Length < 24) return false;
			png = data;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		/// <summary>
		/// Gives back the bytes LoadImage kept, or null for a texture that never loaded any, unlike
		/// Unity, which encodes the texture's pixels.
		/// </summary>
		public byte[] EncodeToPNG () { return png; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material ();

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			Renderer r = (Renderer)clone;
			r.enabled = enabled;
			r.material.mainTexture = material.mainTexture;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		// The distance along the ray to where it enters, or -1.
		internal virtual float Hit (Vector3 origin, Vector3 direction) { return -1; }

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map) { ((Collider)clone).enabled = enabled; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override float Hit (Vector3 origin, Vector3 direction)
		{
			Quaternion toLocal = Quaternion.Inverse (transform.rotation);
			Vector3 s = transform.lossyScale;
			Vector3 o = toLocal * (origin - transform.position), d = toLocal * direction;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
			float[] lo = { (center.x - size.x / 2) * s.x, (center.y - size.y / 2) * s.y, (center.z - size.z / 2) * s.z };
			float[] hi = { (center.x + size.x / 2) * s.x, (center.y + size.y / 2) * s.y, (center.z + size.z / 2) * s.z };
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float a = Math.Min (lo[i], hi[i]), b = Math.Max (lo[i], hi[i]);
				if (dd[i] == 0) {
					if (oo[i] < a || oo[i] > b) return -1;
					continue;
				}
				float t1 = (a - oo[i]) / dd[i], t2 = (b - oo[i]) / dd[i];
				enter = Math.Max (enter, Math.Min (t1, t2));
				leave = Math.Min (leave, Math.Max (t1, t2));
			}
			return enter <= leave && enter >= 0 ? enter : -1;
		}

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			base.CopyTo (clone, map);
			((BoxCollider)clone).center = center;
			((BoxCollider)clone).size = size;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Hit (Vector3 origin, Vector3 direction)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			Vector3 m = origin - transform.position;
			float b = Vector3.Dot (m, direction), c = Vector3.Dot (m, m) - r * r;
			float disc = b * b - c;
			if (c <= 0 || b > 0 || disc < 0) return -1;
			return -b - (float)Math.Sqrt (disc);
		}

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			base.CopyTo (clone, map);
			((SphereCollider)clone).radius = radius;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) { return Raycast (ray, out hitInfo, Mathf.Infinity, ~(1 << 2)); }

		// The nearest enabled collider on a layer of the mask.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit ();
			float best = distance;
			foreach (GameObject go in Engine.objects)
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col == null || !col.enabled || (layerMask & 1 << go.layer) == 0) continue;
					float t = col.Hit (ray.origin, ray.direction);
					if (t >= 0 && t <= best) {
						best = t;
						hitInfo.collider = col;
						hitInfo.distance = t;
						hitInfo.point = ray.origin + ray.direction * t;
					}
				}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// A fixed 60 degrees shared by every camera, unlike Unity, where fieldOfView is a settable
		/// property of each camera.
		/// </summary>
		internal const float fieldOfView = 60;

		// The enabled camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera> ())
					if (c.enabled && c.CompareTag ("MainCamera")) return c;
				return null;
			}
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			float tan = (float)Math.Tan (fieldOfView / 2 * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3 ((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
			return new Ray (transform.position, transform.rotation * local);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		internal bool isPlaying;

		/// <summary>
		/// Only marks the source as playing. No sound is made and clip is not checked, unlike
		/// Unity, which plays the clip.
		/// </summary>
		public void Play () { isPlaying = true; }

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			base.CopyTo (clone, map);
			((AudioSource)clone).clip = clip;
		}
	}

	public class GUITexture : Behaviour { }

	public static class Resources
	{
		// The prefabs that the host registers under their Resources path.
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();
		static Dictionary<string, Object> loaded = new Dictionary<string, Object> ();
		internal static string root = Path.Combine (AppContext.BaseDirectory, "Resources");

		public static Object Load (string path) { return Load (path, typeof (Object)); }

		/// <summary>
		/// Registered prefabs come first, then files ending in .png, .xml or .txt under the
		/// Resources folder beside the program, unlike Unity, which loads assets packed into the
		/// build.
		/// </summary>
		public static Object Load (string path, Type systemTypeInstance)
		{
			Object found;
			if (prefabs.TryGetValue (path, out found)) return systemTypeInstance.IsInstanceOfType (found) ? found : null;
			foreach (string extension in new string[] { ".png", ".xml", ".txt" }) {
				string file = Path.Combine (root, path + extension);
				if (!File.Exists (file)) continue;
				Object asset = FromFile (file);
				if (systemTypeInstance.IsInstanceOfType (asset)) return asset;
			}
			return null;
		}

		public static T[] LoadAll<T> (string path) where T : Object
		{
			List<T> result = new List<T> ();
			string folder = Path.Combine (root, path);
			if (Directory.Exists (folder)) {
				string[] files = Directory.GetFiles (folder, "*", SearchOption.AllDirectories);
				Array.Sort (files, StringComparer.Ordinal);
				foreach (string file in files) {
					T asset = FromFile (file) as T;
					if (asset != null) result.Add (asset);
				}
			}
			return result.ToArray ();
		}

		static Object FromFile (string file)
		{
			Object asset;
			if (loaded.TryGetValue (file, out asset)) return asset;
			string extension = Path.GetExtension (file).ToLowerInvariant ();
			if (extension == ".png") {
				Texture2D texture = new Texture2D (2, 2);
				texture.LoadImage (File.ReadAllBytes (file));
				asset = texture;
			} else if (extension == ".xml" || extension == ".txt") {
				TextAsset text = new TextAsset ();
				text.text = File.ReadAllText (file);
				asset = text;
			} else {
				return null;
			}
			asset.name = Path.GetFileNameWithoutExtension (file);
			loaded[file] = asset;
			return asset;
		}
	}
}
