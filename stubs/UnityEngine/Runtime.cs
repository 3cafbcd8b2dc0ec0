// Stand-in for the Unity engine's player loop: the objects of the scene, the frame loop in fixed
// game time, coroutines, Invoke timers, destruction, scene loading and blank placeholders for
// prefabs and assets. Lives in a namespace of its own so it clashes with no game class name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	public static class Runtime
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		static readonly Dictionary<string, Dictionary<string, Type[]>> sceneObjects = new Dictionary<string, Dictionary<string, Type[]>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static string pendingLevel;
		static bool inFrame;

		public static string loadedLevelName { get; private set; } = "";
		public static bool quitRequested;
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>Every line Debug printed, and the exceptions the loop caught and logged.</summary>
		public static readonly List<string> log = new List<string>();
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool echo = true;

		class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>Raised by Reset: other stand-ins forget what the previous run's game left with them.</summary>
		public static event Action resetting;

		/// <summary>Forgets every object, scene and timer, and starts game time at zero.</summary>
		public static void Reset()
		{
			if (resetting != null) resetting();
			// What a previous run made counts as destroyed, so the game's singletons are made anew;
			// each behaviour gets its OnDestroy, as at quit, so it leaves no handler on a static event.
			foreach (GameObject go in objects.ToArray()) foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); timers.Clear(); toDestroy.Clear(); scenes.Clear(); sceneObjects.Clear(); assets.Clear();
			log.Clear(); exceptions.Clear(); openedUrls.Clear(); Input.touches_.Clear(); Input.keysDown.Clear();
			Caching.cached.Clear();
			pendingLevel = null; loadedLevelName = ""; quitRequested = false; inFrame = false;
			Time.time = 0; Time.frameCount = 0;
		}

		public static void RegisterScene(string name, params Type[] rootComponents) { scenes[name] = rootComponents; }
		/// <summary>Another root object of a scene, one that the game finds by name.</summary>
		public static void RegisterSceneObject(string scene, string objectName, params Type[] components)
		{
			if (!sceneObjects.ContainsKey(scene)) sceneObjects[scene] = new Dictionary<string, Type[]>();
			sceneObjects[scene][objectName] = components;
		}

		internal static void Print(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			lock (log) log.Add(line);
			if (echo) Console.WriteLine(line);
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			string[] parts = path.Split('/');
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.name == parts[i]; }
				if (match && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			// A path under an object the stand-in built (a scene object, a prefab's copy) reaches the
			// blank child the editor would have made there.
			GameObject top = parts.Length > 1 ? Find(parts[0]) : null;
			return top != null && top.placeholder ? top.transform.Find(string.Join("/", parts.Skip(1))).gameObject : null;
		}

		public static Type FindType(string name) { return FindType(name, typeof(Component)); }

		/// <summary>The class of that name (plain or full) of the game or a stand-in, of the kind asked for.</summary>
		public static Type FindType(string name, Type kind)
		{
			if (types.TryGetValue(kind.Name + ":" + name, out Type found)) return found;
			found = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
				.FirstOrDefault(t => (t.Name == name || t.FullName == name) && kind.IsAssignableFrom(t) && !t.IsAbstract);
			return types[kind.Name + ":" + name] = found;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(Any | BindingFlags.DeclaredOnly).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>Calls a message method (Awake, Update, OnDestroy, ...) if the component has one,
		/// logging what it throws as Unity does.</summary>
		public static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = c is MonoBehaviour ? Method(c.GetType(), name) : null;
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] a = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.DefaultValue is DBNull ? null : p.DefaultValue).ToArray();
			try { return m.Invoke(c, a); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
		}

		static void Fail(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || Method(c.GetType(), method) == null) continue;
				any = true;
				Call(c, method, value);
			}
			return any;
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type type, bool awake)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Can't add component " + type);
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null && !r.m_Type0.IsAbstract) AddComponent(go, r.m_Type0, awake);
			Component c = Make(type);
			c.gameObject = go;
			Serialize(c);
			go.components.Add(c);
			if (!awake) return c;
			// On an object the stand-in built for a scene or a prefab, the editor would have wired it.
			var built = new List<Component> { c };
			if (go.placeholder) Wire(c, built, 0);
			if (go.activeInHierarchy && !go.asset) foreach (Component b in built) Wake(b);
			return c;
		}

		/// <summary>A new component. As Unity does, a class with no parameterless constructor is made
		/// without its own: the nearest base class's runs.</summary>
		static Component Make(Type type)
		{
			if (type.GetConstructor(Any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Type b = type.BaseType;
			while (b.GetConstructor(Any, null, Type.EmptyTypes, null) == null) b = b.BaseType;
			b.GetConstructor(Any, null, Type.EmptyTypes, null).Invoke(c, null);
			return (Component)c;
		}

		/// <summary>Unity's serialization leaves no serialized array, list or string null.</summary>
		static void Serialize(object c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft == typeof(string)) f.SetValue(c, "");
				}
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken || c.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				if (nowActive) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
				else
				{
					if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
					StopCoroutines(mb, x => true);
				}
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
		}

		// ---- the frame loop ----

		/// <summary>Runs one frame: Start, Update, coroutines, Invoke timers, LateUpdate,
		/// end-of-frame coroutines, a pending level load and destruction. Game time advances 1/60 s.</summary>
		public static void Frame()
		{
			inFrame = true;
			Time.time += Time.frameStep;
			Time.frameCount++;
			try
			{
				foreach (MonoBehaviour mb in Live())
				{
					if (mb.started || !Alive(mb)) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
				}
				foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Call(mb, "Update");
				StepCoroutines(false);
				foreach (Timer t in timers.ToArray())
				{
					if (Time.time < t.at || !timers.Contains(t)) continue;
					if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
					if (!t.owner.destroyed) Call(t.owner, t.method);
				}
				foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Call(mb, "LateUpdate");
				StepCoroutines(true);
			}
			finally { inFrame = false; }
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; DoLoadLevel(level); }
			foreach (var d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			Input.touches_.Clear();
			Input.keysDown.Clear();
		}

		public static void Frames(int count) { for (int i = 0; i < count && !quitRequested; i++) Frame(); }
		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Wait(float seconds) { Frames(Mathf.CeilToInt(seconds / Time.frameStep)); }

		static MonoBehaviour[] Live()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Alive).ToArray();
		}
		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.destroyed; }

		/// <summary>Sends a message (OnApplicationPause, OnApplicationQuit, ...) to every behaviour.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Live()) Call(mb, message, args);
		}

		// ---- coroutines and timers ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Add(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				object w = co.waitingOn;
				if ((w is WaitForEndOfFrame) != endOfFrame) continue;
				if (w is float at && Time.time < at) continue;
				if (w is Coroutine inner && !inner.done) continue;
				Step(co);
			}
		}

		static void Step(Coroutine co)
		{
			co.waitingOn = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack[co.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Fail(e); more = false; co.stack.Clear(); }
				if (!more) { co.stack.Remove(top); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Add(nested); continue; }
				if (y is WaitForSeconds ws) co.waitingOn = Time.time + ws.seconds;
				else if (y is Coroutine inner) { if (inner.done) continue; co.waitingOn = inner; }
				else co.waitingOn = y;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method)); }

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray().Reverse()) if (!(c is Transform)) DestroyNow(c);
				go.transform.parent = null;
				go.destroyed = true;
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					if (mb.awoken) Call(mb, "OnDestroy");
					StopCoroutines(mb, x => true);
					CancelInvoke(mb, null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// ---- scenes ----

		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingLevel = name; else DoLoadLevel(name);
		}

		static void DoLoadLevel(string name)
		{
			if (!scenes.TryGetValue(name, out Type[] rootTypes))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(go);
			loadedLevelName = name;
			var built = new List<Component>();
			GameObject root = new GameObject(name + "Controller", true) { placeholder = true };
			foreach (Type t in rootTypes) built.Add(AddComponent(root, t, false));
			if (sceneObjects.TryGetValue(name, out var others))
				foreach (var o in others)
				{
					GameObject go = new GameObject(o.Key, true) { placeholder = true };
					foreach (Type t in o.Value) built.Add(AddComponent(go, t, false));
				}
			foreach (Component c in built.ToArray()) Wire(c, built, 0);
			foreach (Component c in built) Wake(c);
		}

		/// <summary>Builds and wakes a blank child named name under parent, as the editor would have
		/// made it.</summary>
		internal static GameObject Placeholder(string name, Transform parent)
		{
			// Under a prefab's blank art, a blank child carries what the game asks of it, as the prefab does.
			GameObject go = new GameObject(name, !parent.gameObject.asset) { placeholder = true, prefab = parent.gameObject.prefab };
			go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Fields ("Class.field") the editor left empty because the game fills them itself
		/// (a popup it makes from its prefab when the field is null); the host names them.</summary>
		public static readonly HashSet<string> unwired = new HashSet<string>();

		/// <summary>Fields ("Class.field") whose object the scene names otherwise (the game finds it by
		/// that name too); the host names them.</summary>
		public static readonly Dictionary<string, string> wiredNames = new Dictionary<string, string>();

		/// <summary>Arrays ("Class.field") of plain serializable entries the editor filled; the host
		/// makes them. Each entry is wired as the component is, under the component's object.</summary>
		public static readonly Dictionary<string, Func<Array>> placeholderData = new Dictionary<string, Func<Array>>();

		/// <summary>Fills each still-null public or [SerializeField] field of Component or GameObject
		/// type with a blank child named after the field, carrying that component.</summary>
		static void Wire(Component c, List<Component> built, int depth)
		{
			if (depth > 3 || c is Transform) return;
			Wire(c, c.transform, built, depth);
		}

		static void Wire(object c, Transform at, List<Component> built, int depth)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (unwired.Contains(t.Name + "." + f.Name)) continue;
					if (placeholderData.TryGetValue(t.Name + "." + f.Name, out Func<Array> data) && f.GetValue(c) is Array held && held.Length == 0)
					{
						Array entries = data();
						f.SetValue(c, entries);
						foreach (object entry in entries) { Serialize(entry); Wire(entry, at, built, depth + 1); }
						continue;
					}
					Type ft = f.FieldType;
					if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
					if (f.GetValue(c) is Object existing && existing) continue;
					string name = wiredNames.TryGetValue(t.Name + "." + f.Name, out string named) ? named : f.Name;
					GameObject child = at.Find(name) is Transform tr && tr ? tr.gameObject : null;
					if (child == null) child = Placeholder(name, at);
					// A blank object held as a GameObject carries what the game asks of it, as a prefab's does.
					if (ft == typeof(GameObject)) { child.prefab = true; f.SetValue(c, child); continue; }
					Component value = child.GetComponent(ft);
					if (value == null)
					{
						value = AddComponent(child, ft, false);
						built.Add(value);
						Wire(value, built, depth + 1);
					}
					f.SetValue(c, value);
				}
			}
		}

		// ---- assets and instantiation ----

		static readonly Dictionary<string, Type> assetFolders = new Dictionary<string, Type> { { "Audio", typeof(AudioClip) }, { "Textures", typeof(Texture2D) } };

		internal static Object LoadAsset(string path, Type type)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) && assetFolders.TryGetValue(path.Split('/')[0], out Type folderType)) type = folderType;
			// A name with an extension left in it is a text file (file.json.txt in Unity's folder).
			if (type == typeof(Object) && last.Contains(".")) type = typeof(TextAsset);
			string key = type.FullName + ":" + path;
			if (assets.TryGetValue(key, out Object cached)) return cached;
			Object asset;
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject prefab = new GameObject(last, false) { placeholder = true, prefab = true };
				AddComponent(prefab, typeof(BoxCollider), false);
				Type component = FindType(last);
				if (component != null)
				{
					var built = new List<Component> { AddComponent(prefab, component, false) };
					Wire(built[0], built, 0);
				}
				asset = prefab;
			}
			else if (typeof(Component).IsAssignableFrom(type)) asset = ((GameObject)LoadAsset(path, typeof(GameObject))).GetComponent(type);
			else if (type == typeof(Texture2D)) asset = new Texture2D(2, 2);
			else
			{
				// A ScriptableObject whose data ships as Resources/<path>.json gets its public fields
				// from it; the file's "m_Script" names the class, as a Unity asset file does.
				string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				var data = typeof(ScriptableObject).IsAssignableFrom(type) && System.IO.File.Exists(file) ? System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(file)).RootElement : default;
				if (data.ValueKind == System.Text.Json.JsonValueKind.Object && data.TryGetProperty("m_Script", out var script) && FindType(script.GetString(), type) is Type named) type = named;
				asset = (Object)Activator.CreateInstance(type, true);
				if (data.ValueKind == System.Text.Json.JsonValueKind.Object)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
						if (data.TryGetProperty(f.Name, out var value)) f.SetValue(asset, System.Text.Json.JsonSerializer.Deserialize(value, f.FieldType, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
			}
			if (asset != null) asset.name = last;
			return assets[key] = asset;
		}

		internal static Object Clone(Object original)
		{
			if (original is GameObject go)
			{
				var map = new Dictionary<Object, Object>();
				GameObject copy = CloneTree(go, null, map);
				copy.name = go.name + "(Clone)";
				foreach (var pair in map.ToArray()) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
				foreach (Object o in map.Values) if (o is Component c) Wake(c);
				return copy;
			}
			if (original is Component comp) return ((GameObject)Clone(comp.gameObject)).GetComponent(comp.GetType());
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			return (Object)typeof(object).GetMethod("MemberwiseClone", Any).Invoke(original, null);
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true) { placeholder = source.placeholder, prefab = source.prefab, tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (!source.activeSelf) copy.SetActive(false);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = AddComponent(copy, c.GetType(), false);
				map[c] = cc;
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly)) if (Copied(f)) f.SetValue(cc, Copy(f.GetValue(c)));
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>What Unity's Instantiate carries over: serialized fields of values, strings, engine
		/// objects and arrays or lists of them; the rest keeps what the constructor made.</summary>
		static bool Copied(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsStatic || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && f.DeclaringType.Namespace != "UnityEngine") return false;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Entries(f.FieldType);
		}
		/// <summary>An array of plain serializable entries: Instantiate copies each entry.</summary>
		static bool Entries(Type t)
		{
			return t.IsArray && t.GetElementType().IsClass && t.GetElementType().IsSerializable && t.GetElementType() != typeof(string) && !typeof(Object).IsAssignableFrom(t.GetElementType());
		}
		static object Copy(object value)
		{
			if (value is Array e && Entries(e.GetType()))
			{
				Array copy = (Array)e.Clone();
				for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) != null) copy.SetValue(typeof(object).GetMethod("MemberwiseClone", Any).Invoke(copy.GetValue(i), null), i);
				return copy;
			}
			if (value is Array a) return a.Clone();
			if (value is IList list && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), list);
			return value;
		}

		static void Remap(object c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
				{
					object v = f.IsInitOnly ? null : f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					else if (v is IList items)
						for (int i = 0; i < items.Count; i++)
							if (items[i] is Object e && map.TryGetValue(e, out Object m)) items[i] = m;
							else if (items[i] != null && Entries(items.GetType())) Remap(items[i], map);
				}
		}
	}
}
