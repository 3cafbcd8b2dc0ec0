/*
 * Runs sign-in through a chosen social service: log in if needed, then authenticate, then handle
 * one of three outcomes, which are an auth error, a conflict with another player or a service
 * added. onStop fires when a flow begins, onStart fires on each path that ends without success,
 * and onPostLogin carries the service and result on success. socialServiceButtonClick must come
 * first, since it sets the selectedService and app fields that every handler reads. Listeners on
 * the service's signals are added per attempt and removed on each outcome and in dispose.
 * GarteNoService shows no wait indicator and disposes this controller when its onPostLogin fires.
 */
using UnityEngine;
using System;

[Serializable]
public class SocialController {
    /// <summary>
    /// Holds at most one popup; it is non-null while a conflict popup is showing and is cleared
    /// when that popup is dismissed.
    /// </summary>
    private ConflictPopup 			 conflictPopup;
    private STPlayer 			    otherPlayer;
    private SocialService 			selectedService;
    private App 					app;

    public SocialController() {}

    public virtual Signal2 onPostLogin {
        get {
            return _postLoginHandler;
        }
    }

    public virtual Signal0 onStart {
        get {
            return _start;
        }
    }

    public virtual Signal0 onStop {
        get {
            return _stop;
        }
    }

    readonly internal Signal2 _postLoginHandler = new Signal2(typeof(SocialService), typeof(object));

    readonly internal Signal0 _start = new Signal0();

    readonly internal Signal0 _stop = new Signal0();

    public virtual void socialServiceButtonClick(SocialService selectedService, App app) {
        this.selectedService = selectedService;
        this.app = app;
        otherPlayer = null;
        // onStop fires before the service is checked. Every failing path below answers with
        // onStart, so listeners can disable input here and re-enable it there.
        onStop.dispatch();
        if (selectedService == null) {
            app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
            onStart.dispatch();
        }
        else
            try {
                Debug.Log(string.Format("SocialController.socialServiceButtonClick. selectedService: {0} - isLoggedIn(): {1}",
                                        new object[2] {
                        selectedService.GetType(),
                        selectedService.isLoggedIn()
                    }));
                if (!selectedService.isLoggedIn()) {
                    // For GarteNoService no wait indicator is shown here; the controller instead
                    // disposes itself when that service fires onPostLogin.
                    if (selectedService.GetType() == typeof(GarteNoService))
                        app.storeManager.garteNoService.onPostLogin.add(dispose);
                    else
                        app.showServerWaitIndicator();
                    // The listener is attached before login() so that a result raised during that
                    // call is still received.
                    selectedService.onLogin.add(onServiceLoginComplete);
                    selectedService.login();
                }
                else {
                    // Handlers are attached and the wait indicator shown before authenticate() so
                    // that a result raised during the call is still received and hides it.
                    selectedService.onAuthError.add(onAuthError);
                    selectedService.onAuthConflict.add(onAuthConflict);
                    selectedService.onServiceAdded.add(onServiceAdded);
                    app.showServerWaitIndicator();
                    selectedService.authenticate();
                }
            } catch (Exception e) {
                Debug.LogError(e);
                onStart.dispatch();
                app.hideServerWaitIndicator();
                app.messagePopup.show(StringsStore.Get("loginFailedError"));
            }
    }

    private void onServiceLoginComplete(int result) {
        // For GarteNoService the login listener stays attached and is removed only in dispose.
        if (selectedService.GetType() != typeof(GarteNoService))
            selectedService.onLogin.remove(onServiceLoginComplete);
        Debug.Log(string.Format("SocialController.onServiceLoginComplete. selectedService: {0} - result: {1}",
                                new object[2] {
                selectedService.GetType(),
                result
            }));
        // Only these three result values are handled. Any other value leaves the indicator and the
        // auth listeners as they are.
        if (result == SocialService.loginSuccess) {
            selectedService.onAuthError.add(onAuthError);
            selectedService.onAuthConflict.add(onAuthConflict);
            selectedService.onServiceAdded.add(onServiceAdded);
            // This tests the exact GarteNo service instance held by the store instead of the
            // service's type.
            if (selectedService != app.storeManager.garteNoService)
                app.showServerWaitIndicator();
            selectedService.authenticate();
        } else if (result == SocialService.loginError) {
            app.hideServerWaitIndicator();
            app.messagePopup.show(StringsStore.Get("loginFailedError"));
            onStart.dispatch();
        } else if (result == SocialService.loginCancelled) {
            app.hideServerWaitIndicator();
            onStart.dispatch();
        }
    }

    public virtual void onAuthError(string error) {
        Debug.Log(string.Format("SocialController.onAuthError. selectedService: {0} - error: {1}",
                                new object[2] {
                selectedService.GetType(),
                error
            }));
        selectedService.onAuthError.remove(onAuthError);
        selectedService.onAuthConflict.remove(onAuthConflict);
        selectedService.onServiceAdded.remove(onServiceAdded);
        app.hideServerWaitIndicator();
        app.messagePopup.show(error);
        onStart.dispatch();
    }

    public virtual void onAuthConflict(STPlayer otherPlayer) {
        Debug.Log(string.Format("SocialController.onAuthConflict. selectedService: {0} - samePlayerId: {1}",
                                new object[2] {
                selectedService.GetType(),
                otherPlayer.playerId == Server.playerId
            }));
        onStart.dispatch();
        // A conflict with the current server player counts as success. onServiceAdded(true)
        // removes the listeners and dispatches onPostLogin with true, even though onStart has
        // already fired above.
        if (otherPlayer.playerId == Server.playerId)
            onServiceAdded(true);
        else {
            this.otherPlayer = otherPlayer;
            selectedService.onAuthError.remove(onAuthError);
            selectedService.onAuthConflict.remove(onAuthConflict);
            selectedService.onServiceAdded.remove(onServiceAdded);
            app.hideServerWaitIndicator();
            // While a popup is already open, a further conflict only removes the handlers and
            // hides the indicator.
            if (conflictPopup == null) {
                conflictPopup = new ConflictPopup();
                conflictPopup.dismissed.add(conflictPopupDestroyed);
                conflictPopup.show(app, otherPlayer, onStart, selectedService);
            }
        }
    }

    private void onServiceAdded(object obj) {
        selectedService.onAuthError.remove(onAuthError);
        selectedService.onAuthConflict.remove(onAuthConflict);
        selectedService.onServiceAdded.remove(onServiceAdded);
        // obj is either an STPlayer or a boxed bool. An STPlayer or true means success, and false
        // means failure. Any other type would fail the bool cast.
        if (obj.GetType() != typeof(STPlayer) && (!(bool)obj)) {
            app.hideServerWaitIndicator();
            app.messagePopup.show(StringsStore.Get("serviceAddingFailedError"));
            onStart.dispatch();
        } else {
            // An anonymous player stops being offline-anonymous once a service is linked. The
            // third argument records whether that service was GarteNoService.
            if (app.storeManager.accountStore.retrievePlayer().isAnonymous)
                app.storeManager.accountStore.markPlayerOfflineAnonymous(false, false, selectedService.GetType() == typeof(GarteNoService));
            else if (selectedService.GetType() == typeof(GarteNoService))
                app.storeManager.accountStore.updatePlayerGarteNoStatus(true);
            // Success never dispatches onStart; listeners of onPostLogin decide what happens next.
            onPostLogin.dispatch(selectedService, obj);
        }
    }

    public virtual void returnFromBackground() {
    }

    /// <summary>
    /// When Google Play is the selected service and its status is not success, that status is
    /// replayed through onLogin. This reaches onServiceLoginComplete if it is still attached,
    /// hiding the indicator on an error or a cancel.
    /// </summary>
    private void removeLoader() {
        if (selectedService == app.storeManager.googlePlayService)
            if (app.storeManager.googlePlayService.loginStatus != SocialService.loginSuccess)
                selectedService.onLogin.dispatch(app.storeManager.googlePlayService.loginStatus);
    }

    public virtual void dispose() {
        // app is cleared at the end, so a second dispose skips this and the rest runs on cleared
        // fields.
        if ((bool)app)
            app.storeManager.garteNoService.onPostLogin.remove(dispose);
        if (selectedService != null) {
            selectedService.onLogin.remove(onServiceLoginComplete);
            selectedService.onAuthError.remove(onAuthError);
            selectedService.onAuthConflict.remove(onAuthConflict);
            selectedService.onServiceAdded.remove(onServiceAdded);
        }
        // removeAll also drops listeners added by other code, so the signals carry nothing after
        // dispose.
        onPostLogin.removeAll();
        onStart.removeAll();
        onStop.removeAll();
        selectedService = null;
        if (conflictPopup != null)
            conflictPopup.dismissed.remove(conflictPopupDestroyed);
        conflictPopup = null;
        app = null;
    }

    private void conflictPopupDestroyed() {
        // Clearing the field lets a later conflict create a new popup.
        conflictPopup.dismissed.remove(conflictPopupDestroyed);
        conflictPopup = null;
    }
}
