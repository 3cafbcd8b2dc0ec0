/*
 * Asks the player which account to keep when a sign-in finds another player, then either switches
 * to that player or logs the chosen social service out. show fills the popup and attaches the ok
 * and cancel handlers. Each handler detaches both handlers before acting, fires dismissed and then
 * drops its references, so one instance serves one conflict.
 */
using System;
[System.Serializable]
public class ConflictPopup {
	public OkContinue conflictPopup;
	public App app;
	public STPlayer otherPlayer;
	public Signal0 cancelFunction;
	public SocialService selectedSocialService;

	internal readonly Signal0 _dismissed;
	
	public ConflictPopup() {
		this._dismissed = new Signal0();
		// The popup is always created here, because the field has no initializer.
		if (this.conflictPopup == null) this.conflictPopup = OkContinue.create(true, true);
	}
	public virtual Signal0 dismissed { get { return this._dismissed; }}

	public virtual void show(App app, STPlayer otherPlayer, Signal0 cancelFunction, SocialService selectedSocialService) {
		this.conflictPopup.ok.add(new SignalCallable(new Action(this.okButtonClicked)));
		this.conflictPopup.cancel.add(new SignalCallable(new Action(this.cancelButtonClicked)));
		this.app = app;
		this.otherPlayer = otherPlayer;
		this.cancelFunction = cancelFunction;
		this.selectedSocialService = selectedSocialService;
		string messageTemplate = string.Empty;
		// Anonymous players get their own message template.
		if (app.storeManager.accountStore.retrievePlayer().isAnonymous) messageTemplate = StringsStore.Get("loginConflictAnonymous");
		else messageTemplate = StringsStore.Get("loginConflict");
		// #player1 becomes the current player's display name and #player2 the other player's.
		string message = messageTemplate.Replace("#player1", app.storeManager.accountStore.retrievePlayer().displayName);
		message = message.Replace("#player2", otherPlayer.displayName);
		string title = StringsStore.Get("signinConflictMessage");
		this.conflictPopup.show(title, message);
	}

	private void okButtonClicked() {
		// The handlers come off first, so a second press cannot start another switch.
		this.removeHandlers();
		// Subscribed before the switch starts, so a result dispatched during the call still
		// arrives.
		this.app.onlogoutStatusUpdate.add(new SignalCallable(new Action<bool>(this.onLogoutStatusUpdated)));
		this.app.signInAsAnotherPlayer(this.otherPlayer);
	}

	/// <summary>
	/// On success the chosen service keeps its player id; GarteNoService also fires its post-login
	/// signal.
	/// </summary>
	private void onLogoutStatusUpdated(bool success) {
		// Removes itself so that one switch gives one result; dismissed fires whether or not the
		// switch succeeded.
		this.app.onlogoutStatusUpdate.remove(new SignalCallable(new Action<bool>(this.onLogoutStatusUpdated)));
		if (success) {
			this.selectedSocialService.savePlayerId();
			if (this.selectedSocialService.GetType() == typeof(GarteNoService)) this.app.storeManager.garteNoService.onPostLogin.dispatch();
		}
		this.dismissed.dispatch();
		this.dispose();
	}

	private void cancelButtonClicked() {
		this.removeHandlers();
		if (this.selectedSocialService != null) this.selectedSocialService.logout();
		if (this.cancelFunction != null) this.cancelFunction.dispatch();
		this.dismissed.dispatch();
		this.dispose();
	}

	private void removeHandlers() {
		this.conflictPopup.ok.remove(new SignalCallable(new Action(this.okButtonClicked)));
		this.conflictPopup.cancel.remove(new SignalCallable(new Action(this.cancelButtonClicked)));
	}

	/// <summary>
	/// Only the popup, app and other player are cleared; a later call to show would fail on the
	/// null popup.
	/// </summary>
	private void dispose() {
		this.conflictPopup = null;
		this.app = null;
		this.otherPlayer = null;
	}

}
