// Stands in for Unity's Transform: a local pose under a parent, read and set in world space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a local position, rotation and scale under an optional parent, and derives world
	/// values by composing them up the parent chain.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		internal Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); } }

		static Vector3 Unscale (Vector3 v, Vector3 s)
		{
			return new Vector3 (s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale (parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : Unscale (Quaternion.Inverse (parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentLocal (value);
				position = p;
				rotation = r;
				localScale = value == null ? s : Unscale (s, value.lossyScale);
			}
		}

		internal void SetParentLocal (Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove (this);
			parentTransform = value;
			if (value != null) value.children.Add (this);
		}

		internal Transform[] Children () { return children.ToArray (); }

		public IEnumerator GetEnumerator () { return Children ().GetEnumerator (); }

		/// <summary>
		/// Only direct children match here, by exact name, whereas Unity's Find also follows
		/// slash-separated paths.
		/// </summary>
		public Transform FindChild (string name)
		{
			foreach (Transform child in children)
				if (child.name == name) return child;
			return null;
		}

		public void LookAt (Vector3 worldPosition)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation (worldPosition - position, Vector3.up);
		}

		public void LookAt (Transform target) { LookAt (target.position); }

		public void Rotate (Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler (eulerAngles); }

		public void Rotate (float x, float y, float z) { Rotate (new Vector3 (x, y, z)); }

		public void Translate (Vector3 translation) { position = position + rotation * translation; }

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			Transform t = (Transform)clone;
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
		}
	}
}
