// Stand-in for the Unity engine: coroutine yields, assets (blank objects of their type), the
// components the game reads and sets (state only, drawn and played by nothing), and attributes.
using System;
using UnityStandIn;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly System.Collections.Generic.List<System.Collections.IEnumerator> stack = new System.Collections.Generic.List<System.Collections.IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal object waitingOn;
		internal bool Holds(System.Collections.IEnumerator e) { return stack.Count > 0 && stack[0] == e; }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>
	/// length is always 0 in this stub, whereas Unity gives the clip's duration in seconds.
	/// </summary>
	public class AudioClip : Object { public float length { get { return 0f; } } }
	public class Texture : Object { public int width { get; set; } public int height { get; set; } }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void Apply() { }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored in this stub; Unity stores them on the
		/// sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect }; }
	}
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}
	public class Mesh : Object { }
	public class TextAsset : Object { public string text { get; set; } = ""; public byte[] bytes { get; set; } = new byte[0]; }

	public class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
		/// <summary>
		/// In Unity, reading material makes the renderer its own copy of the shared material. Here
		/// material and sharedMaterial are the same object, so a change through either shows up in
		/// both.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); }
	public class Collider : Component { public bool enabled { get; set; } = true; }
	public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; public Vector3 center { get; set; } }
	public class TextMesh : Component, UnityStandIn.IShowsText { public string text { get; set; } = ""; public Color color { get; set; } = Color.white; string UnityStandIn.IShowsText.ShownText { get { return text; } } }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying becomes true whenever a clip is set and stays true until Stop or Pause. Unity
		/// clears it when a clip that does not loop ends. PlayOneShot does nothing at all in this
		/// stub.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volume) { }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
