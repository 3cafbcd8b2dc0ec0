// Stand-in for the Unity engine: the driver a host or a test uses in place of a player's hands
// and eyes: deliver a tap, typed text or a swipe, and list what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandIn
{
	/// <summary>A UI item that a tap reaches.</summary>
	public interface ITappable { void Tap(); }
	/// <summary>A text field that typed text reaches.</summary>
	public interface ITextInput { void Type(string text); }
	/// <summary>Something that shows a text on screen.</summary>
	public interface IShowsText { string ShownText { get; } }

	public static class Driver
	{
		static GameObject Require(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) throw new ArgumentException("nothing active at " + path);
			return go;
		}

		/// <summary>Taps the UI item at a GameObject path, then runs a frame.</summary>
		public static void Tap(string path)
		{
			GameObject go = Require(path);
			ITappable item = go.GetComponents<Component>().OfType<ITappable>().FirstOrDefault();
			if (item == null) throw new ArgumentException(path + " has no UI item to tap");
			item.Tap();
			Runtime.Frame();
		}

		public static void Type(string path, string text)
		{
			ITextInput input = Require(path).GetComponents<Component>().OfType<ITextInput>().FirstOrDefault();
			if (input == null) throw new ArgumentException(path + " has no text input");
			input.Type(text);
			Runtime.Frame();
		}

		/// <summary>A one-finger swipe in screen pixels, over six frames.</summary>
		public static void Swipe(Vector2 from, Vector2 to)
		{
			const int steps = 5;
			Vector2 last = from;
			for (int i = 0; i <= steps; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
				TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
				Input.touches_.Add(new Touch { fingerId = 0, position = p, deltaPosition = p - last, phase = phase, tapCount = 1 });
				last = p;
				Runtime.Frame();
			}
		}


		/// <summary>The path of each active object that shows a text, with the text.</summary>
		public static List<string> VisibleTexts()
		{
			var texts = new List<string>();
			foreach (GameObject go in Runtime.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (IShowsText t in go.GetComponents<Component>().OfType<IShowsText>())
					if (!string.IsNullOrEmpty(t.ShownText)) texts.Add(PathOf(go) + ": " + t.ShownText);
			return texts;
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}
	}
}
