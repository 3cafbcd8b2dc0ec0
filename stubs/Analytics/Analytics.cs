// Stand-in for the analytics SDKs (Flurry, GameAnalytics, Adjust): each call writes the event to
// the log and does nothing else.
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>Flurry: StickTennis carries it; its calls are static.</summary>
public class FlurryManager : MonoBehaviour
{
	public static void initFlurryAgent(string apiKey, string androidApiKey, string secondaryApiKey) { Debug.Log("Flurry: init"); }
	public static void setUserID(string userId) { Debug.Log("Flurry: user " + userId); }
	public static void logEvent(string eventName) { Debug.Log("Flurry: " + eventName); }
	public static void logEvent(string eventName, Hashtable parameters)
	{
		string text = parameters == null ? "" : string.Join(", ", parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k]));
		Debug.Log("Flurry: " + eventName + " {" + text + "}");
	}
}

public static class AdjustManager
{
	public static void TrackEvent(string eventToken) { Debug.Log("Adjust: event " + eventToken); }
	public static void PurchaseEvent(string eventToken, double revenue, string currency, string receipt, string transactionId)
	{
		Debug.Log("Adjust: purchase " + eventToken + " " + revenue + " " + currency + " transaction " + transactionId);
	}
}

namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity { Error, Critical }

	public static class GameAnalytics
	{
		/// <summary>
		/// The real GameAnalytics SDK queues these events and sends them to its service; here each
		/// one is only written to the log.
		/// </summary>
		public static void NewDesignEvent(string eventName) { UnityEngine.Debug.Log("GameAnalytics: design " + eventName); }
		public static void NewDesignEvent(string eventName, float value) { UnityEngine.Debug.Log("GameAnalytics: design " + eventName + " = " + value); }
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			UnityEngine.Debug.Log("GameAnalytics: business " + itemType + ":" + itemId + " " + amount + " " + currency + " from " + cartType);
		}
		public static void NewErrorEvent(GAErrorSeverity severity, string message) { UnityEngine.Debug.Log("GameAnalytics: error " + severity + " " + message); }
	}
}
