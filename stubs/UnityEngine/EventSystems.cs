// Stand-in for the Unity engine: UnityEngine.EventSystems, the pointer and drag interfaces that the
// player's click and drag commands call (see UnityEngine.StandIn.Engine.Click/Drag).
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) {}

		public Vector2 position;
		public Vector2 delta;
	}

	public class EventSystem : UIBehaviour {
		static EventSystem _current;

		// The missing scene's event system is a blank placeholder made on first use.
		public static EventSystem current {
			get {
				if (_current == null)
					_current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return _current;
			}
		}

		// Nothing is drawn, so no touch of the screen lands on the UI; clicks come through the player's click command.
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
