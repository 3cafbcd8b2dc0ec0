// Stand-in for the UniSWF Flash player (pumpkin.display, pumpkin.swf, LibUniSWF). The game holds
// movie clips and a stage and clears them; it plays none, so a clip is only a named display object
// and nothing is drawn.
using System.Collections.Generic;

namespace pumpkin.display
{
	public class DisplayObject
	{
		public string name;
	}

	public class DisplayObjectContainer : DisplayObject
	{
		readonly List<DisplayObject> children = new List<DisplayObject>();

		public void removeAllChildren() { children.Clear(); }
	}

	/// <summary>The root of a MovieClipBehaviour's display list.</summary>
	public class Stage : DisplayObjectContainer { }

	public class MovieClip : DisplayObjectContainer { }
}

namespace pumpkin.swf
{
	/// <summary>The player of movie files, with its cache of loaded files.</summary>
	public class MovieClipPlayer
	{
		static readonly Dictionary<string, object> contexts = new Dictionary<string, object>();

		public static void clearContextCache() { contexts.Clear(); }
	}
}

namespace LibUniSWF
{
	/// <summary>A loaded movie file: the game only imports this namespace.</summary>
	public class SwfContext { }
}
