/*
 * Tracks whether the game server can be reached and broadcasts the result as a bool on the static
 * netAvailable signal. checkIsNetworkReachable reports false at once when the device has no
 * internet; otherwise pingServer fetches ping.php in a coroutine on a hidden runner object.
 * Results go into static flags, while throttling state belongs to each instance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NetAvailabiltyService {
	[System.NonSerialized]
	public static readonly Signal1 netAvailable = new Signal1(typeof(bool));
	[System.NonSerialized]
	static private bool _isAvailable = false;
	[System.NonSerialized]
	static private bool _isInitialized = false;
	private bool pingInProgress = false;
	[System.NonSerialized]
	static private int PingMinIntervalSeconds = 5;
	[System.NonSerialized]
	static private int PingTimeoutSeconds = 5;
	[System.NonSerialized]
	static private MonoBehaviour _runner;
	private double m_lastPingTime;
	private double m_pingTimeStarted;

	public static bool isAvailable() {
		// A past successful ping counts only while the device still reports reachability, so
		// dropped connectivity reads as false without pinging again.
		return _isAvailable && (Application.internetReachability != NetworkReachability.NotReachable);
	}

	public static bool isInitialized() {
		return _isInitialized;
	}

	private static MonoBehaviour runner {
		get { 
			// Created lazily and kept across scene loads, so the ping coroutine survives a scene
			// change.
			if(_runner == null) {
				_runner = new GameObject("NetAvailabilityService").AddComponent<CoroutineRunner>();
				Object.DontDestroyOnLoad(_runner);
			}
			return _runner;
		}
	}

	public virtual void networkIsReachable() {
		_isAvailable = true;
		netAvailable.dispatch(true);
	}

	public virtual void checkIsNetworkReachable() {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			_isInitialized = true;
			_isAvailable = false;
			netAvailable.dispatch(false);
		}
		else {
			pingServer();
		}
	}

	private void pingServer() {
        // A call during a running ping returns without dispatching; listeners get that ping's
        // result instead.
        if (pingInProgress) return;

        // The first ping always runs, since the time starts at zero. The time is reset on
        // completion, so a ping ending at t=12 makes a call at t=15 reuse the cached state, while
        // a call at t=17.5 pings again.
        if (m_lastPingTime > 0 && Time.realtimeSinceStartup - m_lastPingTime < PingMinIntervalSeconds)
        {
            Debug.Log("Ping request ignored because it was done recently already.");
            netAvailable.dispatch(isAvailable());
            return;
        }

        m_lastPingTime = Time.realtimeSinceStartup;
        pingInProgress = true;
		runner.StartCoroutine(sendGetRequest());
	}

	private IEnumerator sendGetRequest() {
		var www = new WWW(AppConfig.serverDomain() + "ping.php");
		m_pingTimeStarted = Time.realtimeSinceStartup;
		bool timeout = false;
		// Polls once per frame until the request completes or errors, or PingTimeoutSeconds pass.
		while(!www.isDone && string.IsNullOrEmpty(www.error) && !timeout) {
			if(Time.realtimeSinceStartup - m_pingTimeStarted > PingTimeoutSeconds) {
				timeout = true;
				break;
			}
			yield return null;
		}
		if(www.isDone && string.IsNullOrEmpty(www.error) && !timeout) {
			_isAvailable = true;
		}
		else {
			_isAvailable = false;
			if(timeout) {
				UnityEngine.Debug.LogWarning("Timeout while waiting for ping");
			}
			else if(!string.IsNullOrEmpty(www.error)) {
				UnityEngine.Debug.LogWarning("Error when trying to ping: " + 	www.error);
			}
			else if(!www.isDone) {
				UnityEngine.Debug.LogWarning("WWW not done when tried to ping");
			}
		}
		// Set even on failure, because it marks a finished check rather than a successful one.
		_isInitialized = true;
		www.Dispose();
        Debug.Log(string.Format("Ping check. isAvailable: {0} - Time to check: {1}",_isAvailable,Time.realtimeSinceStartup-m_lastPingTime));
        m_lastPingTime = Time.realtimeSinceStartup;
        pingInProgress = false;
		netAvailable.dispatch(isAvailable());
	}

	public virtual void OnDestroy() {
		// The signal is static, so this drops listeners registered by any caller, not just this
		// instance.
		if(netAvailable!=null) {
			netAvailable.removeAll();
		}
	}
}
