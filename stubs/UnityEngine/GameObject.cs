// Stand-in for the Unity engine: GameObject, with its components, active flag and hierarchy.
// Missing content is made on demand: Find makes a missing path out of blank objects, and
// GetComponent of an engine component type adds one when it is missing.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool dontDestroy;
		RectTransform _transform;

		public int layer;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) : this(name, false) {}

		internal GameObject(string name, bool asset) {
			this.name = name;
			isAsset = asset;
			_transform = new RectTransform();
			_transform.go = this;
			components.Add(_transform);
			if (!asset)
				Engine.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				if (!activeSelfFlag)
					return false;
				Transform p = _transform.parentT;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfFlag == value)
				return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now)
				Engine.ActiveChanged(this, now);
		}

		// The missing scenes set no tags.
		public bool CompareTag(string t) { return t == "Untagged"; }

		public static GameObject Find(string name) {
			// Unity's Find returns null when no active object has that name; this stub hands the
			// name to Engine.FindOrMake instead of returning null.
			return Engine.FindOrMake(name);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type) {
			Component c = FindComponent(type);
			// Unity's GetComponent returns null for a missing component; here a type that
			// Engine.MadeOnDemand accepts is added to this object and returned.
			if (c == null && Engine.MadeOnDemand(type))
				c = AddComponent(type);
			return c;
		}

		internal Component FindComponent(Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponentInChildren<T>() {
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		internal Component GetComponentInChildren(Type type) {
			Component[] found = GetComponentsInChildren(type, false);
			if (found.Length > 0)
				return found[0];
			// As in GetComponent, an empty search adds the component to this object itself, where
			// Unity would return null.
			return Engine.MadeOnDemand(type) ? AddComponent(type) : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			Component[] found = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
				result[i] = (T)(object)found[i];
			return result;
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> found) {
			if (!includeInactive && !activeSelfFlag)
				return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			foreach (Transform child in _transform.children)
				child.gameObject.Collect(type, includeInactive, found);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false); }

		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

		void Send(string methodName, object value, bool withArg) {
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					received |= Engine.Message(mb, methodName, value, withArg);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Copies this object, its children and their engine components; the copy is a root of the scene.
		internal GameObject Clone() {
			GameObject copy = CopyTree(name + "(Clone)");
			copy.isAsset = false;
			Engine.AddRoot(copy);
			return copy;
		}

		GameObject CopyTree(string copyName) {
			GameObject copy = new GameObject(copyName, true);
			copy.activeSelfFlag = activeSelfFlag;
			copy.layer = layer;
			_transform.CopyTo(copy._transform);
			foreach (Component c in components) {
				// Unity's Instantiate copies every component; here a component whose type
				// Engine.MadeOnDemand rejects is left off the copy.
				if (c == _transform || c.destroyed || !Engine.MadeOnDemand(c.GetType()))
					continue;
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
			}
			foreach (Transform child in _transform.children) {
				GameObject cc = child.gameObject.CopyTree(child.gameObject.name);
				cc._transform.parentT = copy._transform;
				copy._transform.children.Add(cc._transform);
			}
			return copy;
		}
	}
}
