// Stand-in for Unity's AudioSource, AudioListener, Renderer, MeshFilter, Animator, Camera, Canvas, BoxCollider2D: state holders that record what was asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public AudioClip oneShot;
		float playEnd = float.NegativeInfinity, oneShotEnd = float.NegativeInfinity;
		bool playing;
		public bool isPlaying => (playing && (loop || Time.time < playEnd)) || Time.time < oneShotEnd;
		public void Play()
		{
			playing = clip != null;
			if (playing) playEnd = Time.time + clip.length;
		}
		/// <summary>
		/// volumeScale is ignored in this stub; Unity scales the one-shot's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			oneShot = clip;
			if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
		}
		public void Stop() { playing = false; oneShotEnd = float.NegativeInfinity; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material instance;
		public Material material
		{
			get
			{
				if (instance == null || sharedMaterial != instance)
					sharedMaterial = instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}
		public string sortingLayerName = "Default";
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string state;
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Any enabled camera is taken, ignoring tags, while Unity returns the first
				// enabled camera tagged MainCamera.
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled) return c;
				return null;
			}
		}
	}

	public class Canvas : Behaviour { }

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}
}
