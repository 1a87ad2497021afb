// Stands in for the Unity engine: rendering, cameras, audio, animation, particles, physics shapes and immediate GUI.
// Blank placeholders: they keep the values set on them and report "not playing"/"done" so callers go on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Material keeps named shader properties in a dictionary, Renderer lazily makes one material
	/// and returns it from every material property, and Camera converts points orthographically
	/// around its transform position whatever its orthographic flag says.
	/// </summary>
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new Shader with the given name, where Unity returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.props) props[p.Key] = p.Value; name = source.name; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) ? (T)v : d; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void Lerp(Material start, Material end, float t)
		{
			foreach (var k in start.props.Keys.Intersect(end.props.Keys).ToList())
			{
				object a = start.props[k], b = end.props[k];
				if (a is Color) props[k] = Color.Lerp((Color)a, (Color)b, t);
				else if (a is float) props[k] = Mathf.Lerp((float)a, (float)b, t);
			}
		}
	}


	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void Apply() { }
		/// <summary>
		/// Returns an empty array, where Unity returns the texture encoded as PNG data.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public bool isCubemap { get; set; }
		public void Release() { }
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; }
		public Renderer() { enabled = true; }
		/// <summary>
		/// Here material and sharedMaterial give the same object, while Unity's material getter
		/// gives the renderer its own copy of the shared material.
		/// </summary>
		public Material material { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
		public Material sharedMaterial { get { return material; } set { mat = value; } }
		public Material[] materials { get { return new[] { material }; } set { mat = value.FirstOrDefault(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }


	/// <summary>Maps screen to world orthographically: the screen's height spans 2 * orthographicSize world units around the camera.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; }
		public Rect rect { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float Unit { get { return Screen.height / (2f * orthographicSize); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / Unit, c.y + (p.y - Screen.height / 2f) / Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) * Unit + Screen.width / 2f, (p.y - c.y) * Unit + Screen.height / 2f, p.z - c.z);
		}
		public void Render() { }
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; }
		public Collider() { enabled = true; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } }

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0, unlike Unity, which gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	/// <summary>Records what it is told to play; nothing sounds, so it is never playing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioSource() { volume = 1f; pitch = 1f; }
		public AudioClip clip { get; set; }
		public AudioClip lastPlayed { get; private set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return false; } }
		public void Play() { lastPlayed = clip; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { }
		public void Pause() { }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public static implicit operator bool(AnimationState s) { return s != null; }
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed { get; set; }
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>Plays each clip to its end at once: Play returns true and isPlaying is false afterwards.</summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }
		public AnimationState this[string name]
		{
			get
			{
				var s = states.FirstOrDefault(x => x.name == name);
				if (s == null && clip != null && clip.name == name) states.Add(s = new AnimationState { clip = clip, name = name, speed = 1f });
				return s;
			}
		}
		public void AddClip(AnimationClip c, string newName) { states.RemoveAll(s => s.name == newName); states.Add(new AnimationState { clip = c, name = newName, speed = 1f }); }
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
		public bool Play() { return clip != null || states.Count > 0; }
		public bool Play(string animation) { return this[animation] != null; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { }
		public void Stop(string name) { }
		public void Rewind() { }
		public void Rewind(string name) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public static int StringToHash(string name) { int h = 0; foreach (char c in name) h = h * 31 + c; return h; }
		public void SetTrigger(int id) { parameters[id.ToString()] = true; }
		public float speed { get; set; }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	/// <summary>Emits nothing: it is never playing and never alive.</summary>
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; }
		public float emissionRate { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; }
		public Color startColor { get; set; }
		public float duration { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Stop(bool withChildren) { }
		public void Pause() { }
		public void Pause(bool withChildren) { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
	}

	public sealed class GUILayoutOption { }
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Press(text); }
		internal static string pressed;
		/// <summary>
		/// True only once for text equal to pressed, which is then cleared, instead of when the
		/// user clicks the control as in Unity.
		/// </summary>
		internal static bool Press(string text) { if (text != pressed) return false; pressed = null; return true; }
	}
}
