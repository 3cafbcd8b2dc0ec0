// Stand-in for the UniSWF Flash player (pumpkin.display, pumpkin.swf, LibUniSWF): a display list
// of movie clips that hold their frames and labels and play state, and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace pumpkin.display
{
	public class DisplayObject
	{
		public string name;
		public float x, y;
		public bool visible = true;
		public DisplayObjectContainer parent { get; internal set; }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		readonly List<DisplayObject> children = new List<DisplayObject>();

		public int numChildren { get { return children.Count; } }

		public DisplayObject addChild(DisplayObject child)
		{
			if (child.parent != null) child.parent.removeChild(child);
			children.Add(child);
			child.parent = this;
			return child;
		}

		public DisplayObject removeChild(DisplayObject child)
		{
			if (children.Remove(child)) child.parent = null;
			return child;
		}

		public DisplayObject getChildAt(int index) { return children[index]; }
		public DisplayObject getChildByName(string name) { return children.FirstOrDefault(c => c.name == name); }

		public void removeAllChildren()
		{
			foreach (DisplayObject child in children) child.parent = null;
			children.Clear();
		}
	}

	/// <summary>The root of a MovieClipBehaviour's display list.</summary>
	public class Stage : DisplayObjectContainer { }

	public class FrameLabel
	{
		public readonly string name;
		public readonly int frame;
		public FrameLabel(string name, int frame) { this.name = name; this.frame = frame; }
	}

	/// <summary>A clip of a movie file, named "file.swf:Symbol". Frames count from 1; currentLabel is
	/// the label of the current frame or the nearest labelled frame before it. Playing is a flag only:
	/// no frame advances by itself.</summary>
	public class MovieClip : DisplayObjectContainer
	{
		public readonly string linkage;
		public readonly LibUniSWF.SwfContext context;
		public readonly int totalFrames;
		public readonly FrameLabel[] currentLabels;
		public int currentFrame { get; private set; } = 1;
		public bool isPlaying { get; private set; } = true;

		public MovieClip(string linkage) : this(linkage, 1) { }
		public MovieClip(string linkage, int totalFrames, params FrameLabel[] labels)
		{
			this.linkage = linkage;
			int colon = linkage.IndexOf(':');
			context = pumpkin.swf.MovieClipPlayer.getContext(colon < 0 ? linkage : linkage.Substring(0, colon));
			name = colon < 0 ? linkage : linkage.Substring(colon + 1);
			this.totalFrames = Math.Max(1, totalFrames);
			currentLabels = labels.OrderBy(l => l.frame).ToArray();
		}

		public string currentLabel
		{
			get
			{
				FrameLabel label = currentLabels.LastOrDefault(l => l.frame <= currentFrame);
				return label == null ? null : label.name;
			}
		}

		int FrameOf(string label)
		{
			FrameLabel found = currentLabels.FirstOrDefault(l => l.name == label);
			if (found == null) throw new ArgumentException("Frame label " + label + " not found in " + linkage);
			return found.frame;
		}

		public void gotoAndStop(int frame) { currentFrame = Math.Min(Math.Max(frame, 1), totalFrames); isPlaying = false; }
		public void gotoAndStop(string label) { gotoAndStop(FrameOf(label)); }
		public void gotoAndPlay(int frame) { gotoAndStop(frame); isPlaying = true; }
		public void gotoAndPlay(string label) { gotoAndPlay(FrameOf(label)); }
		public void stop() { isPlaying = false; }
		public void play() { isPlaying = true; }
	}
}

namespace pumpkin.swf
{
	/// <summary>Keeps one context per movie file that clips were made from.</summary>
	public class MovieClipPlayer
	{
		static readonly Dictionary<string, LibUniSWF.SwfContext> contexts = new Dictionary<string, LibUniSWF.SwfContext>();

		public static LibUniSWF.SwfContext getContext(string swfPath)
		{
			LibUniSWF.SwfContext context;
			if (!contexts.TryGetValue(swfPath, out context)) contexts[swfPath] = context = new LibUniSWF.SwfContext(swfPath);
			return context;
		}

		public static void clearContextCache() { contexts.Clear(); }
	}
}

namespace LibUniSWF
{
	/// <summary>A loaded movie file. The stand-in reads no file, so it holds only the path.</summary>
	public class SwfContext
	{
		public readonly string swfPath;
		public SwfContext(string swfPath) { this.swfPath = swfPath; }
	}
}
