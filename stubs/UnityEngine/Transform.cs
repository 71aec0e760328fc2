// Stand-in for the Unity engine: Transform and RectTransform (every transform is a RectTransform).
// Find makes a missing path out of blank objects, as a stand-in for the missing scene and prefab content.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == (object)parentT)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (parentT != null)
				parentT.children.Remove(this);
			else
				Engine.RemoveRoot(go);
			parentT = p;
			if (p != null) {
				p.children.Add(this);
			} else {
				go.isAsset = false;
				Engine.AddRoot(go);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool now = go.activeInHierarchy;
			if (was != now)
				Engine.ActiveChanged(go, now);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal Transform root {
			get {
				Transform t = this;
				while (t.parentT != null)
					t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public void SetSiblingIndex(int index) {
			if (parentT == null)
				return;
			parentT.children.Remove(this);
			parentT.children.Insert(System.Math.Min(System.Math.Max(index, 0), parentT.children.Count), this);
		}

		// Finds a child by a path of names ("a/b/c"); missing parts are made as blank objects.
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0)
					continue;
				Transform next = t.Child(part);
				// Unity's Find gives null for a missing child; here one is made under t as a blank
				// object with t's layer, so neither Find nor FindChild gives null.
				if (next == null) {
					GameObject made = new GameObject(part, true);
					made.layer = t.go.layer;
					made.transform.parentT = t;
					t.children.Add(made.transform);
					next = made.transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		internal Transform Child(string childName) {
			foreach (Transform c in children)
				if (c.go.name == childName && !c.destroyed)
					return c;
			return null;
		}

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		internal Vector3 lossyScale {
			get {
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				return Vector3.Scale(ps, _localScale);
			}
		}

		public Vector3 position {
			get { return parentT == null ? _localPosition : parentT.TransformPoint(_localPosition); }
			set { _localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? _localRotation : parentT.rotation * _localRotation; }
			set { _localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			if (relativeTo == Space.Self)
				_localRotation = _localRotation * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Transform target) {
			Vector3 dir = target.position - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir);
		}

		internal virtual void CopyTo(Transform t) {
			t._localPosition = _localPosition;
			t._localRotation = _localRotation;
			t._localScale = _localScale;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// Unity measures anchoredPosition from the anchors; this stub has no anchors and reads and
		/// writes localPosition's x and y.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}

		/// <summary>
		/// Unity's rect follows the pivot; with no pivot here it is always centred, as with Unity's
		/// default pivot: a 100 by 100 size gives x and y of -50.
		/// </summary>
		public Rect rect {
			get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
		}

		internal override void CopyTo(Transform t) {
			base.CopyTo(t);
			((RectTransform)t).sizeDelta = sizeDelta;
		}
	}
}
