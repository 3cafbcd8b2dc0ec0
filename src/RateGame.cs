/*
 * Shows a rate-the-game popup and counts each showing in the settings store. Start wires the two
 * buttons. Either button unhooks them, fires closing, then hides the popup; when the hide
 * completes the object is destroyed, and OnDestroy clears closing's listeners. The rate button
 * also stores a completion flag and opens the app store after closing.
 */
using System;
using UnityEngine;

[Serializable]
public class RateGame : PopUp
{
	public Signal0 closing;
	
	private tk2dUIItem cancel;
	private tk2dUIItem rate;
	
	private App app;
	
	public RateGame()
	{
		closing = new Signal0();
	}
	
	public static RateGame create(App app)
	{
		var result = (RateGame)STUtils.createObject("Components/RateGame", typeof(RateGame));
		
		result.app = app;
		
		return result;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		cancel = gameObject.transform.FindChild("CancelButton").GetComponent<tk2dUIItem>();
		rate = gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();	

		intensity = Intensity.FULL;
	}
	
	public override void Start()
	{
		cancel.OnClick += cancelRating;
		rate.OnClick += createRating;

		// Reads, increments and writes back, so each Start adds one to the stored count; e.g. a
		// stored 2 becomes 3.
		double timesRatingShownCount = app.storeManager.settingsStore.retrieve("timesRatingShown");
		timesRatingShownCount += 1;
		app.storeManager.settingsStore.store("timesRatingShown", timesRatingShownCount);
	}
	
	void createRating()
	{
		app.storeManager.settingsStore.store("ratingComplete", 1);
		
		close();
		
		app.openAppStore();
	}
	
	void cancelRating()
	{
		stop();
		
		close();
	}
	
	void close()
	{
		// Unhooks the buttons first so further taps cannot run close again while the hide plays.
		stop();
		
		closing.dispatch();
		
		// onPopupHidden runs after the hide finishes and destroys this object.
		hideComplete.add(onPopupHidden);
		
		hide();
	}
	
	public override void stop()
	{
		cancel.OnClick -= cancelRating;
		rate.OnClick -= createRating;
	}
	
	public override void onPopupHidden()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public override void OnDestroy()
	{
		dispose();
		
		base.OnDestroy();
	}
	
	public override void dispose()
	{
		closing.removeAll();
		
		closing = null;
	}
}
