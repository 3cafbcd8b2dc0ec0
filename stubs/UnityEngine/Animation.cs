// Stand-in for the Unity engine: Animation plays nothing; it keeps which clip was asked for.
namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Animation : Behaviour
	{
		public string playing { get; private set; }
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { return Play(name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) { playing = animation; return true; }
		public void Stop() { playing = null; }
	}
}
