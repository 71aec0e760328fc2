// Stand-in for the Unity engine: the UI components (UnityEngine.UI) and UnityEvent. Nothing is drawn;
// the components keep their values so the player can show and click them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void RemoveListener(UnityAction call) { calls.Remove(call); }

		public void Invoke() {
			foreach (UnityAction a in calls.ToArray())
				a();
		}
	}

	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> a in calls.ToArray())
				a(arg0);
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;

		public void SetNativeSize() {
			if (sprite != null)
				((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler {
		public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) {
			if (interactable && isActiveAndEnabled)
				onClick.Invoke();
		}

		internal override Component CloneFor(GameObject owner) {
			Button b = (Button)base.CloneFor(owner);
			b.onClick = new ButtonClickedEvent();
			return b;
		}
	}

	public class InputField : Selectable {
		public class OnChangeEvent : UnityEvent<string> {}

		string _text = "";

		public int characterLimit;
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		// Setting the text cuts it to characterLimit and fires onValueChanged when it changed.
		public string text {
			get { return _text; }
			set {
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				if (v == _text)
					return;
				_text = v;
				onValueChanged.Invoke(v);
			}
		}

		internal override Component CloneFor(GameObject owner) {
			InputField f = (InputField)base.CloneFor(owner);
			f.onValueChanged = new OnChangeEvent();
			return f;
		}
	}

	public class ScrollRect : UIBehaviour {
		RectTransform _content;

		public bool inertia = true;

		// The missing prefab's content: its first child, else a blank child made on first use.
		public RectTransform content {
			get {
				// Unity leaves content null until it is set; here the getter never gives null.
				if (_content == null)
					_content = (RectTransform)(transform.childCount > 0 ? transform.GetChild(0) : transform.Find("Content"));
				return _content;
			}
			set { _content = value; }
		}

		internal override Component CloneFor(GameObject owner) {
			ScrollRect r = (ScrollRect)base.CloneFor(owner);
			r._content = null;
			return r;
		}
	}

	public class Scrollbar : Selectable {
		public float value;
	}

	public class GridLayoutGroup : UIBehaviour {
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
	}
}

namespace UnityEngine {
	public class Canvas : Behaviour {
		Camera _worldCamera;

		// The missing scene's UI camera is a blank placeholder made on first use.
		public Camera worldCamera {
			get {
				// Unity gives null for an unset worldCamera; here the getter never does.
				if (_worldCamera == null)
					_worldCamera = new GameObject("UICamera", true).AddComponent<Camera>();
				return _worldCamera;
			}
			set { _worldCamera = value; }
		}
	}
}
