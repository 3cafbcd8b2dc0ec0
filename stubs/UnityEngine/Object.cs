// Stand-in for the Unity engine (UnityEngine.Object and the object model): plain objects that the
// frame loop in UnityStandIn.Runtime drives; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Runtime.ScheduleDestroy(obj, 0f); }
		public static void Destroy(Object obj, float delay) { Runtime.ScheduleDestroy(obj, delay); }
		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null) return;
			// Unity keeps root objects only: a blank child made for an editor reference (App, the
			// dynamic background) stands for an object of its own, so it leaves its scene's root.
			if (go.placeholder && go.transform.parent != null) go.transform.SetParent(null, false);
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Runtime.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Runtime.Clone(original);
			GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return clone;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Runtime.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { found.Add(go); continue; }
				found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			}
			// As in Unity, the array's element type is the type asked for.
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
}
