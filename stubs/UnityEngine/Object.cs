// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
// A destroyed object compares equal to null and converts to false, as the game code expects.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return o is null || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) {
			if (!IsNull(obj))
				Engine.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (!IsNull(obj))
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go)
				return (T)(Object)go.Clone();
			if (original is Component c)
				return (T)(Object)c.gameObject.Clone().GetComponent(c.GetType());
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return (T)o;
		}

		/// <summary>
		/// Only components are gathered, so the GameObject type finds nothing here, whereas Unity
		/// also returns active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject root in Engine.Roots)
				foreach (Component c in root.GetComponentsInChildren(type, false))
					found.Add(c);
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public class HideInInspector : Attribute {}
}
