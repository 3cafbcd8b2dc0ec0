/*
 * Startup screen whose progress bar and two gates depend on flags set by independent events.
 * Preparation calls app.preparePostSplash once coroutine part 1 is done and the app has started.
 * Closing calls app.closeSplash once part 2 is done, the app is ready, network availability is
 * checked and the game upgrader has completed. Each event sets its flag and re-checks its gate, so
 * the events may arrive in any order.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Splash : ViewContainer {
    public tk2dUIProgressBar      _progressBar;
    private bool appIsReady;
    private bool appIsStarted;
    private bool part1Complete;
    private bool part2Complete;
    private bool offlineDataSyncingChecked;
    public tk2dTextMesh   disclaimer;
    private bool isNetAvailabilityChecked;
    private bool gameUpgraderCompleted;

    public Splash() {
    }

    public override tk2dUIProgressBar progressBar {
        get {
            // Unity's truth test is false for a missing or destroyed bar. The prefab is loaded,
            // its first child progress bar is taken, and it is parented here at z 0.
            if (!(bool)_progressBar) {
                GameObject loadingBar = (GameObject)Instantiate(Resources.Load("Components/LoadingBar", typeof(GameObject)));
                _progressBar = loadingBar.GetComponentsInChildren<tk2dUIProgressBar>()[0];
                STUtils.AddChild(gameObject, loadingBar);
                Vector3 position = loadingBar.transform.localPosition;
                position.z = 0;
                loadingBar.transform.localPosition = position;
                _progressBar.Value = 0;
            }
            return _progressBar;
        }
    }

    public override object loadProgress {
        set {
            // value must be a boxed float. Unboxing a boxed int or double to float throws
            // InvalidCastException.
            progressBar.Value = (float)value;
        }
    }

    public override void start() {
        base.start();
        app.log("Splash.start()");
        GAManager.logStartupProcess("SplashShow");
        this.StartCoroutine(showSplash());
    }

    public override void setNetAvailableChecked() {
        // Calls that arrive after dispose has cleared app are logged and otherwise ignored.
        if (app == null || progressBar == null)
            Debug.LogError("Splash instance not ready anymore but setNetAvailableChecked was called anyway");
        else {
            app.log("Splash.setNetAvailableChecked()");
            isNetAvailabilityChecked = true;
            // Each event adds 0.1, but the gates later set absolute values. For example, 0.1 plus
            // 0.1 gives 0.2, and checkClose then sets it to 0.4 whatever it was.
            progressBar.Value += 0.1f;
            checkClose();
        }
    }

    public override void setGameUpgraderCompleted() {
        if (app == null || progressBar == null)
            Debug.LogError("Splash instance not ready anymore but setGameUpgraderCompleted was called anyway");
        else {
            app.log("Splash.setGameUpgraderCompleted()");
            gameUpgraderCompleted = true;
            progressBar.Value += 0.1f;
            checkPrepare();
        }
    }

    public override IEnumerator showSplash() {
        app.log("Splash.showSplash()");
        loadProgress = 0.1f;
        // Each yield of 0 waits one frame, which splits the splash into two parts.
        yield return 0;
        disclaimer.text = StringsStore.Get("disclaimerMessage");
        part1Complete = true;
        app.log("Splash.part1Complete = true");
        checkPrepare();
        yield return 0;
        part2Complete = true;
        app.log("Splash.part2Complete = true");
        checkClose();
    }

    /// <summary>
    /// Can be reached from part1, appStarted or setGameUpgraderCompleted, and may run more than
    /// once if a later one of them arrives after it has run.
    /// </summary>
    public override void checkPrepare() {
        if (part1Complete && appIsStarted) {
            progressBar.Value = 0.2f;
            app.preparePostSplash();
        }
    }

    public override void appStarted() {
        app.log("Splash.appStarted()");
        appIsStarted = true;
        checkPrepare();
    }

    public override void appReady() {
        app.log("Splash.appReady()");
        appIsReady = true;
        checkClose();
    }

    public override void checkClose() {
        if (part2Complete && appIsReady && isNetAvailabilityChecked && gameUpgraderCompleted) {
            // Every one of the four flags is required. Whichever event sets the last one triggers
            // the close.
            progressBar.Value = 0.4f;
            app.closeSplash();
        }
    }

    /// <summary>
    /// Unlike the other views, stop does not call base.stop.
    /// </summary>
    public override void stop() {}

    public override void dispose() {
        // The completion event is logged only if the coroutine reached its second part.
        if (part2Complete)
            GAManager.logStartupProcess("SplashCompleted");
        app = null;
    }
}
