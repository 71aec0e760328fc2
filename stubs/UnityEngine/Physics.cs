// Stand-in for the Unity engine: the ground-plane physics. In place of the missing level meshes there
// is one ground plane at y = 0; CharacterController.Move stops at it; Raycast hits nothing. Trigger
// contacts come from the player (UnityEngine.StandIn.Engine.Trigger).
namespace UnityEngine {
	public class Collider : Component {}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0f;
			if (isGrounded)
				p.y = 0f;
			transform.position = p;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
