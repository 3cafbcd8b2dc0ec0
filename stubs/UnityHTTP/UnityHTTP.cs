// Stand-in for the UnityHTTP library. The game only imports the namespace (RankItemRenderer,
// TrophyItemRenderer) and calls nothing in it, so it holds only the request's outline.
namespace UnityHTTP
{
	public class Request
	{
		public string method;
		public string url;
		public Request(string method, string url) { this.method = method; this.url = url; }
	}
}
