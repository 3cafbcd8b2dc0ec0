/*
 * Signs a user in with an email and password through the server and routes the reply to one of
 * three handlers. The view also links to the account-creation and password-reset views. prepare
 * must run before start, which subscribes all three buttons without a null check. A reply that is
 * a player is compared with the locally stored player to decide between a first sign-in, a player
 * switch or a save. Other success replies record the email on the GarteNo service and notify it.
 * Failures distinguish a conflicting player from a plain error message.
 */
using System;
using UnityEngine;

[Serializable]
public class GartenologinController : ViewContainer
{
    private tk2dUIItem signInBtn;

    private tk2dUIItem createAccountBtn;

    private tk2dUIItem forgotPasswordBtn;

    private tk2dUITextInput emailInput;

    private tk2dUITextInput passwordInput;

    private Signal1 successHandler;

    private Signal1 failure;

    private Signal1 stfailure;

    private Server garteNoService;

    public GartenologinController()
    {
    }

    public override void prepare()
    {
        base.prepare();
        // Each lookup throws if the scene has no object with that exact name.
        signInBtn = GameObject.Find("SignInButton").GetComponent<tk2dUIItem>();
        forgotPasswordBtn = GameObject.Find("ForgotPasswordButton").GetComponent<tk2dUIItem>();
        createAccountBtn = GameObject.Find("CreateAccountButton").GetComponent<tk2dUIItem>();
        emailInput = GameObject.Find("EmailInput").GetComponent<tk2dUITextInput>();
        passwordInput = GameObject.Find("PasswordInput").GetComponent<tk2dUITextInput>();
        emailInput.emptyDisplayText = StringsStore.Get("email");
        passwordInput.emptyDisplayText = StringsStore.Get("password");
    }

    public override void start()
    {
        base.start();
        signInBtn.OnClick += OnLoginButtonClick;
        createAccountBtn.OnClick += OnCreateAccountBtnClick;
        forgotPasswordBtn.OnClick += OnForgotPasswordBtnClick;
    }

    public override void stop()
    {
        signInBtn.OnClick -= OnLoginButtonClick;
        createAccountBtn.OnClick -= OnCreateAccountBtnClick;
        forgotPasswordBtn.OnClick -= OnForgotPasswordBtnClick;
        base.stop();
    }

    public override void dispose()
    {
        base.dispose();
    }

    public override void handleBackButton()
    {
        // Dispatching onPostLogin here also reaches SocialController.dispose when that controller
        // subscribed it while starting a GarteNo login, so backing out cleans it up.
        app.storeManager.garteNoService.onPostLogin.dispatch();
        app.popView();
    }

    public override void OnCreateAccountBtnClick()
    {
        app.replaceView("GartenoCreateAccount");
    }

    public override void OnForgotPasswordBtnClick()
    {
        app.replaceView("ResetPasswordScene");
    }

    /// <summary>
    /// Unlike account creation, the buttons stay attached here, so repeated taps send repeated
    /// requests, each with its own signals; only the latest request's reply is handled.
    /// </summary>
    public override void OnLoginButtonClick()
    {
        // successHandler is null only before the first click. After that, the previous request's
        // listeners are detached so its late reply is ignored.
        if (successHandler != null)
            removeListeners();
        app.showServerWaitIndicator();
        string email = emailInput.Text;
        string password = passwordInput.Text;
        successHandler = new Signal1(typeof(PlayerConfig));
        failure = new Signal1(typeof(string));
        // This signal is typed as object because its payload may be either a conflicting STPlayer
        // or an error string.
        stfailure = new Signal1(typeof(object));
        successHandler.add(onLoginSuccess);
        failure.add(onLoginError);
        stfailure.add(onLoginFailed);
        Server.sendStickTennisLogin(email, password, successHandler, failure, stfailure);
    }

    public override void onLoginSuccess(object obj)
    {
        app.storeManager.garteNoService.onPostLogin.dispatch();
        app.hideServerWaitIndicator();
        // app is refreshed from the App singleton before the rest of the handler reads from it.
        app = App.Instance();
        if (obj.GetType() == typeof(STPlayer))
        {
            STPlayer stPlayer = (STPlayer)obj;
            GAManager.logLoginEvent("Gartenologin", app.storeManager.garteNoService.name, stPlayer.playerId);
            FlurryManager.setUserID(stPlayer.playerId);
            STPlayer storedPlayer = app.storeManager.accountStore.retrievePlayer();
            // This uses the same rule as account creation: no stored id means a first sign-in; a
            // different id means a switch; the same id means a save. Only the last two replace the
            // view here.
            if (storedPlayer == null || string.IsNullOrEmpty(storedPlayer.playerId))
                app.signInCompletedSuccessfully(stPlayer, true);
            else
            {
                if (storedPlayer.playerId != stPlayer.playerId)
                    app.signInCompletedSuccessfully(stPlayer, false);
                else
                    app.storeManager.accountStore.savePlayer(stPlayer);
                app.replaceView(app.getPostSignInView());
            }
        }
        else
        {
            GAManager.logLoginEvent("Gartenologin", app.storeManager.garteNoService.name, null);
            // The field is read when the reply arrives, so it holds whatever the input contains
            // then.
            app.storeManager.garteNoService.loginEmail = emailInput.Text;
            app.storeManager.garteNoService.onLoginSuccess();
            app.replaceView(app.getPostSignInView());
        }

        // The success is logged for both branches, after any view change.
        app.storeManager.garteNoService.logLogin(SocialService.loginSuccess);
        removeListeners();
    }

    public override void onLoginError(string error)
    {
        app.hideServerWaitIndicator();
        // The message is shown and logged. The buttons were never detached, so the user can retry
        // at once.
        app.messagePopup.show(error);
        UnityEngine.Debug.LogError(error);
        removeListeners();
    }

    public override void onLoginFailed(object error)
    {
        app.hideServerWaitIndicator();
        string text = null;
        app.storeManager.garteNoService.loginEmail = emailInput.Text;
        // Only STPlayer and string payloads are acted on. Any other type just removes the
        // listeners.
        if (error.GetType() == typeof(STPlayer))
        {
            STPlayer stPlayer = (STPlayer)error;
            // A conflicting player goes to the service instead of a popup.
            app.storeManager.garteNoService.stickTennisLoginConflict(stPlayer);
            text = "This players conflicts with " + stPlayer.playerId;
        }
        else if (error.GetType() == typeof(string))
        {
            text = (string)error;
            app.storeManager.garteNoService.serverError(text);
            app.messagePopup.show(text);
        }

        removeListeners();
    }

    private void removeListeners()
    {
        successHandler.remove(onLoginSuccess);
        failure.remove(onLoginError);
        stfailure.remove(onLoginFailed);
    }
}
