// Stand-in for the Unity engine: rendering, animation, audio and asset types. Nothing is drawn or
// played; the components keep the values the game sets.
using System;

namespace UnityEngine {
	public enum WrapMode { Loop = 2 }

	public enum FogMode { Linear = 1 }

	public class ScriptableObject : Object {
		static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class Texture : Object {}

	public class RenderTexture : Texture {}

	public class Sprite : Object {
		public Rect rect;
	}

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;

		public void SetColor(string propertyName, Color value) {}

		public void SetFloat(string propertyName, float value) {}
	}

	public class Renderer : Component {
		public Material[] materials = new Material[0];
	}

	public class MeshRenderer : Renderer {}

	public class SkinnedMeshRenderer : Renderer {}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;

		public void Play() {}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;

		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play() {}

		public void Pause() {}

		public void UnPause() {}

		public void PlayOneShot(AudioClip clip, float volumeScale) {}
	}

	// No animation runs, so no state has a name.
	public struct AnimatorStateInfo {
		public bool IsName(string name) { return false; }
	}

	public class Animator : Behaviour {
		public void SetInteger(string name, int value) {}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	public class AnimationState {
		public WrapMode wrapMode;
	}

	// Holds no clips (the art is missing), so a state by name is null.
	public class Animation : Behaviour {
		public AnimationState this[string name] { get { return null; } }

		public void CrossFade(string animation, float fadeLength) {}
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity, fogStartDistance, fogEndDistance;
		public static FogMode fogMode;
		public static Color ambientLight;
		public static float ambientIntensity, haloStrength, flareStrength, flareFadeSpeed;
	}

	public static class LayerMask {
		static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// The project's layer list is missing: each new name gets the next user layer (8 on), the same for the whole run.
		public static int NameToLayer(string layerName) {
			int i = names.IndexOf(layerName);
			if (i < 0) {
				names.Add(layerName);
				i = names.Count - 1;
			}
			return i;
		}
	}

	public static class StaticBatchingUtility {
		public static void Combine(GameObject staticBatchRoot) {}
	}
}
