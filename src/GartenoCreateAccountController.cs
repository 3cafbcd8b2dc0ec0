/*
 * Collects an email and password from the scene and sends an account-creation request to the
 * server. The reply comes back through one of three signals. prepare must run before start,
 * because it looks up the button and the inputs that start and the click handler use. A click
 * detaches the button through stop and shows the wait indicator until a handler runs. The two
 * error handlers call start again so the user can retry, and each handler removes all three
 * listeners.
 */
using System;
using UnityEngine;

[Serializable]
public class GartenoCreateAccountController : ViewContainer {
    private tk2dUIItem createAccountBtn;
    private tk2dUITextInput emailInput;
    private tk2dUITextInput passwordInput;
    private Signal1 successHandler;
    private Signal1 failure;
    private Signal1 stfailure;

    public GartenoCreateAccountController() {}

    public override void prepare() {
        base.prepare();

        // GameObject.Find returns null when no object has that name, so these lookups throw unless
        // the scene holds all three objects.
        createAccountBtn = GameObject.Find("CreateAccountButton").GetComponent<tk2dUIItem>();
        emailInput = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
        passwordInput = GameObject.Find("PasswordInput").GetComponent<tk2dUITextInput>();
        emailInput.emptyDisplayText = StringsStore.Get("email");
        passwordInput.emptyDisplayText = StringsStore.Get("password");
    }

    public override void start() {
        base.start();
        // Unity's object truth test also skips a button that has been destroyed.
        if (createAccountBtn)
            createAccountBtn.OnClick += onCreateAccountBtnClick;
    }

    public override void stop() {
        if (createAccountBtn)
            createAccountBtn.OnClick -= onCreateAccountBtnClick;
        base.stop();
    }

    public override void dispose() {
        base.dispose();
    }

    public override void handleBackButton() {
        app.replaceView("Gartenologin");
    }

    public override void onCreateAccountBtnClick() {
        string email = emailInput.Text;
        string password = passwordInput.Text;
        // Fresh signals are built for every request; the fields keep them so removeListeners can
        // detach exactly these handlers.
        successHandler = (Signal1)new Signal1(typeof(PlayerConfig)).add(onCreateAccountSuccess);
        failure = (Signal1)new Signal1(typeof(string)).add(onCreateAccountError);
        stfailure = (Signal1)new Signal1(typeof(string)).add(onCreateAccountFailed);
        Server.createStickTennisAccount(email, password, successHandler, failure, stfailure);
        // Detaching the button here means further taps send no duplicate request while this one is
        // pending.
        stop();
        app.showServerWaitIndicator();
    }

    public override void onCreateAccountSuccess(object obj) {
        app.hideServerWaitIndicator();
        app.storeManager.garteNoService.onPostLogin.dispatch();
        if (obj.GetType() == typeof(STPlayer)) {
            STPlayer stPlayer = (STPlayer)obj;
            FlurryManager.setUserID(stPlayer.playerId);
            GAManager.logLoginEvent("GarteNoCreateAccount", app.storeManager.garteNoService.name, stPlayer.playerId);
            STPlayer storedPlayer = app.storeManager.accountStore.retrievePlayer();
            // With no stored player id, the result counts as a first sign-in (flag true) and no
            // view change happens here. If the stored id is "A" and the returned id is "B", the
            // player is switched with the flag false; if both ids match, the player is only saved.
            // Either way the view changes afterwards.
            if (storedPlayer == null || string.IsNullOrEmpty(storedPlayer.playerId))
                app.signInCompletedSuccessfully(stPlayer, true);
            else {
                if (storedPlayer.playerId != stPlayer.playerId)
                    app.signInCompletedSuccessfully(stPlayer, false);
                else
                    app.storeManager.accountStore.savePlayer(stPlayer);
                app.replaceView(app.getPostSignInView());
            }
        } else {
            GAManager.logLoginEvent("GarteNoCreateAccount", app.storeManager.garteNoService.name, null);
            // A reply that is not a player re-marks a stored anonymous player, with the third
            // argument true, before the post-sign-in view is shown.
            if (app.storeManager.accountStore.retrievePlayer().isAnonymous)
                app.storeManager.accountStore.markPlayerOfflineAnonymous(false, false, true);
            app.replaceView(app.getPostSignInView());
        }
        removeListeners();
        FlurryManager.logEvent("Created_GarteNo_account");
    }

    public override void onCreateAccountError(object error) {
        app.hideServerWaitIndicator();
        start();
        app.messagePopup.show(error.ToString());
        removeListeners();
    }

    public override void onCreateAccountFailed(string error) {
        app.hideServerWaitIndicator();
        start();
        // The localized prefix is joined to the raw server text with one space.
        app.messagePopup.show(StringsStore.Get("ssAccountCreationError") + " " + error);
        removeListeners();
    }

    private void removeListeners() {
        successHandler.remove(onCreateAccountSuccess);
        failure.remove(onCreateAccountError);
        stfailure.remove(onCreateAccountFailed);
    }
}
