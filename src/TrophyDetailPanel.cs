/*
 * Shows one trophy's date, title and image and lets the player share a screenshot of it to
 * Facebook or Twitter. The button click handlers are attached while the panel is enabled and
 * detached while it is disabled. Facebook sharing first runs a SocialController login whose
 * start/stop hooks cover this panel and the trophy cabinet. After login, a coroutine switches to
 * the screenshot layout, waits for the end of the frame and posts. Both post calls receive this
 * object's name and the method name screenshotPosted, which switches back to the normal layout.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TrophyDetailPanel : MonoBehaviour
{
	public tk2dTextMesh trophyTime;
	public tk2dTextMesh trophyEvent;
	public tk2dTextMesh trophyOtherInfo;
	public tk2dTextMesh trophyTimeSS;
	public tk2dTextMesh trophyEventSS;
	public tk2dTextMesh trophyOtherInfoSS;
	public SmartSprite trophyImage;
	public Transform backButton;
	/// <summary>
	/// detailGroup1 and the back button belong to the normal layout; detailGroup2 is shown only in
	/// the screenshot layout.
	/// </summary>
	public Transform detailGroup1;
	public Transform detailGroup2;
	public tk2dUIItem facebookButton;
	public tk2dUIItem twitterButton;
	private FacebookService facebookService;
	private TwitterService twitterService;
	/// <summary>
	/// Link passed to both share calls.
	/// </summary>
	private string garteNoURL;
	/// <summary>
	/// A new controller is created on each Facebook click; its handlers are removed after login or
	/// on destroy.
	/// </summary>
	private SocialController socialController;
	public ViewContainer trophyCabinet;
	public App app;

	public TrophyDetailPanel()
	{
		this.garteNoURL = "http://www.studio.example/";
	}

	public virtual void Awake()
	{
		// Either service may be null; the click handlers check this and show a not-supported
		// message instead of sharing.
		this.facebookService = App.Instance().storeManager.facebookService;
		this.twitterService = App.Instance().storeManager.twitterService;
	}

	public virtual void OnEnable()
	{
		this.start();
	}

	public virtual void OnDisable()
	{
		this.stop();
	}

	/// <summary>
	/// Subscribing here and unsubscribing in stop with delegates to the same method works because
	/// delegates with the same target and method compare equal.
	/// </summary>
	private void start()
	{
		this.facebookButton.OnClick += new Action(this.facebookButtonClick);
		this.twitterButton.OnClick += new Action(this.twitterButtonClick);
	}

	private void stop()
	{
		this.facebookButton.OnClick -= new Action(this.facebookButtonClick);
		this.twitterButton.OnClick -= new Action(this.twitterButtonClick);
	}

	private void facebookButtonClick()
	{
		if (facebookService == null) {
			App.Instance().messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
		}
		else  {
			// The controller gets the login handler plus start/stop hooks for this panel and the
			// cabinet, so it can detach and re-attach their input around the login flow.
			socialController = new SocialController();
			socialController.onPostLogin.add(postLoginhandler);
			socialController.onStart.add(start);
			socialController.onStop.add(stop);
			socialController.onStart.add(trophyCabinet.start);
			socialController.onStop.add(trophyCabinet.stop);
			socialController.socialServiceButtonClick(facebookService, app);
		}
	}

	/// <summary>
	/// Runs after login. If posting is impossible, it re-enables the cabinet and these buttons and
	/// ends. Otherwise it waits for the end of the frame so the screenshot layout is rendered
	/// before the post captures it.
	/// </summary>
	System.Collections.IEnumerator CaptureAndShareScreenOnFacebook()
	{
		app.destroyActivityIndicator();
		if(!facebookService.canPostScreenshotToFB()){
			trophyCabinet.start();
			start();
			yield break;
		}		
		showScreenShotView();
	    yield return new WaitForEndOfFrame();
		facebookService.onScreenshotPosted.add(fbscreenshotPosted);
		facebookService.postScreenshotToFB(StringsStore.Get("bragMessageTrophyFacebook"),garteNoURL,this.name,"screenshotPosted");
	}

	private void twitterButtonClick()
	{
		if (twitterService == null) {
			App.Instance().messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
		}
		else  {
			StartCoroutine("CaptureAndShareScreenOnTwitter");
		}
	}

	/// <summary>
	/// There is no login step here. The ability check comes after the frame wait, so when posting
	/// is refused the screenshot layout appears briefly and showNormalView then restores it.
	/// </summary>
	System.Collections.IEnumerator CaptureAndShareScreenOnTwitter()
	{		
		showScreenShotView();
		yield return new WaitForEndOfFrame();
		if(twitterService.canPostScreenshotToTwitter()){
			twitterService.postScreenshotToTwitter(StringsStore.Get("bragMessageTrophyTwitter"),garteNoURL,this.name,"screenshotPosted");
			FlurryManager.logEvent("Twitter_share_trophy");
		}else{
			App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
			showNormalView();
		}
	}

	private void showScreenShotView(){
		detailGroup1.gameObject.SetActive(false);
		backButton.gameObject.SetActive(false);
		detailGroup2.gameObject.SetActive(true);
	}

	private void showNormalView(){
		detailGroup2.gameObject.SetActive(false);
		detailGroup1.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Restarts the cabinet only if it still exists, using Unity's destroyed-object check. It
	/// unsubscribes itself so a later share does not call it twice, and logs the share event only
	/// when there is no error and no cancel.
	/// </summary>
	private void fbscreenshotPosted(string error, bool cancelled)
	{
		if(trophyCabinet){
			trophyCabinet.start();
			start();
		}
		facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
		if(string.IsNullOrEmpty(error) && !cancelled)
			FlurryManager.logEvent("FB_share_trophy");
		showNormalView();
	}

	public virtual void screenshotPosted()
	{
		showNormalView();
	}

	public virtual void setData(TrophyTileData tileData)
	{
		// The trophy time is a Unix timestamp cast to uint and shown as two-digit month/day/year.
		DateTime localTime = timestamp.unixTimeStampToDateTime((uint)tileData.trophy.time);
		trophyTime.text = localTime.ToString("MM/dd/yy");
		trophyTimeSS.text = localTime.ToString("MM/dd/yy");
		trophyEvent.text = tileData.trophy.title;
		trophyEventSS.text = tileData.trophy.title;
		trophyImage.load(tileData.trophy.image.normalURL,"trophySilhouette");
	}

	/// <summary>
	/// A returned STPlayer with a different id completes sign-in. When that player has no avatar,
	/// dismissActivityIndicator becomes true and sharing is skipped. The same player only updates
	/// the display name, and any other obj type goes straight to sharing.
	/// </summary>
	private void postLoginhandler(SocialService selectedService, object obj) {
		app.hideServerWaitIndicator();
		if(socialController != null){
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);
			socialController.onStart.remove(trophyCabinet.start);
			socialController.onStop.remove(trophyCabinet.stop);
		}
		bool dismissActivityIndicator = false;
		if (obj.GetType() == typeof(STPlayer)) {
			STPlayer player = (STPlayer)obj;
			if (player.playerId != app.storeManager.accountStore.retrievePlayer().playerId) {
				dismissActivityIndicator = (player.avatar == null);
				app.signInCompletedSuccessfully(player, dismissActivityIndicator);
			}
			else {
				app.storeManager.accountStore.updatePlayerDisplayName(player.displayName);
			}
		}
		
		if(!dismissActivityIndicator)
			StartCoroutine(CaptureAndShareScreenOnFacebook());
	}

	/// <summary>
	/// Mirrors the cleanup in postLoginhandler and disposes the controller. The screenshot callback
	/// is also removed in case the panel is destroyed mid-post.
	/// </summary>
	public virtual void OnDestroy()
	{
		if(socialController != null){
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);
			socialController.onStart.remove(trophyCabinet.start);
			socialController.onStop.remove(trophyCabinet.stop);
			socialController.dispose();
			socialController = null;
		}
		if(facebookService != null)
			facebookService.onScreenshotPosted.remove(fbscreenshotPosted);
	}
}
