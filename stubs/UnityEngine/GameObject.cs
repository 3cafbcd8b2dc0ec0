// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool placeholder;
		internal bool prefab;
		internal bool asset;
		bool _active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (inScene) Runtime.Register(this); else asset = true;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) Runtime.ActiveChanged(this, !was);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component AddComponent(Type type) { return Runtime.AddComponent(this, type, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Runtime.FindType(className)); }

		/// <summary>On a blank prefab (or a copy of one), the component the game asks for is the one
		/// the editor would have put there: it is added when first asked for.</summary>
		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
			// Unity never adds a component in GetComponent; when nothing matches, it returns null.
			if (found == null && prefab && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)) found = AddComponent(type);
			return found;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform) Collect(child.gameObject, type, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name) { return Runtime.Find(name); }
		/// <summary>A tag names art the editor placed (the fade prefab's tagged sprite); where no object
		/// carries it, a blank placeholder kept across loads does, with the SpriteRenderer such art has.</summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject found = Runtime.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
			if (found != null || tag == "Untagged") return found;
			// When no active object carries a defined tag, Unity returns null; this stub creates
			// the placeholder instead.
			found = new GameObject(tag, true) { placeholder = true, tag = tag, keepOnLoad = true };
			found.AddComponent<SpriteRenderer>();
			return found;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public AudioSource audio { get { return _gameObject.audio; } }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) Runtime.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Runtime.Method(GetType(), methodName);
			object routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Runtime.StartCoroutine(this, (IEnumerator)routine, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.Holds(routine)); }
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Runtime.Invoke(this, methodName, time, -1f); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Here the type is only constructed; Unity's CreateInstance also calls the new object's
		/// Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(Runtime.FindType(className, typeof(ScriptableObject))); }
	}
}
