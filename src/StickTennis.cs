/*
 * Runs app startup as a coroutine and passes app pause and resume on to App. Start spreads its
 * steps over successive frames: it keeps this object across scenes, creates App, shows the splash,
 * initialises App and checks exhibition-match downloads. It then sets up Flurry, logs the screen
 * size, marks startup complete and starts the music unless a match was resumed. OnApplicationPause
 * routes to deactivate or reactivate, which do nothing until Start has assigned app.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StickTennis : MonoBehaviour
{
	public App app;

	public FlurryManager flurryManager;

	private bool firstFrame;

	public StickTennis() : base()
	{
		firstFrame = true;
	}

	public virtual IEnumerator Start()
	{
		UnityEngine.Debug.Log("StickTennis.Start()");
		init();
		GAManager.logStartupProcess("Startup");
		// Yielding null ends the frame, so the splash and heavier init steps each land in their
		// own frame.
		yield return null;
		app = App.Instance();
		yield return null;
		app.showSplash();
		yield return null;
		app.init();
		app.storeManager.exhibitionMatchStore.downloadExhibitionMatchesIfDue();
		yield return null;
		initExtensions();
		yield return null;
		app.startupComplete();
		yield return null;
		if (!app.isMatchResumed)
		{
			AudioManager.Instance().playSound("sticktennisfinalmix");
		}
	}

	public virtual void init()
	{
		UnityEngine.Debug.Log("StickTennis.init()");
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 60;
	}

	private static bool isIPhone()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	private static bool isAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool isMobile()
	{
		int mobile;
		if (SystemInfo.deviceType == DeviceType.Desktop)
		{
			mobile = 0;
		}
		else
		{
			mobile = 1;
		}
		// Any device type other than Desktop counts as mobile.
		return mobile != 0;
	}

	public virtual void initExtensions()
	{
		FlurryManager.initFlurryAgent("YOUR_FLURRY_API_KEY", "YOUR_FLURRY_API_KEY", "YOUR_FLURRY_SECONDARY_API_KEY");
		string eventName = "Screen resolution";
		Hashtable eventParameters = new Hashtable();
		eventParameters.Add("size", ScreenSize.stageWidth + " x " + ScreenSize.stageHeight);
		eventParameters.Add("dpi", Screen.dpi);
		FlurryManager.logEvent(eventName, eventParameters);
	}

	public virtual void OnApplicationPause(bool pause)
	{
		UnityEngine.Debug.Log("OnApplicationPause( " + pause + " ) ");
		if (pause)
		{
			deactivate();
		}
		else
		{
			reactivate();
		}
	}

	public virtual void deactivate()
	{
		// The Unity object test is false both when app is unassigned and when it has been
		// destroyed.
		if (app)
		{
			// The background event is logged only from a GameView, since only that view supplies a
			// matchId.
			if (app.currentView as GameView)
			{
				string eventName = "Entered background";
				Hashtable eventParams = new Hashtable
				{
					{
						"view",
						app.currentView.GetType().ToString()
					},
					{
						"match",
						(app.currentView as GameView).matchId
					}
				};
				FlurryManager.logEvent(eventName, eventParams);
			}
			app.enterBackground();
		}
	}

	public virtual void reactivate()
	{
		if (app)
		{
			app.returnFromBackground();
		}
	}

	public virtual void OnApplicationQuit()
	{
	}
}
