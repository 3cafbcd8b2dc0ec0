/// <summary>
/// Shows a warning popup about low energy. It fills heart and radial bars and a countdown to the
/// next energy regeneration, and shows the play button only when energy covers the current coach's
/// reduction rate. create and initialize do the same steps in the same order: add the PopUp
/// component, subscribe in start, load the recommended-energy threshold from the config store, then
/// setDataAndShow. The threshold must be loaded before setData compares against it. When the
/// countdown ends, setData runs again, so the display refreshes on each regeneration and the popup
/// closes once energy reaches the threshold.
/// </summary>
[System.Serializable]
public class EnergyWarningPopup : UnityEngine.MonoBehaviour {
    public HeartEnergyBar heartEnergyBar;
    public Counter energyTimer;
    public RadialEnergyBar radialEnergyBar;
    public tk2dTextMesh warningMessageText;
    public tk2dTextMesh rechargeMessageText;
    public tk2dTextMesh boostMessageText;
    public tk2dTextMesh watchVideoText;
    public tk2dUIItem playButton;
    public tk2dUIItem waitButton;
    public tk2dUIItem energyBuyButton;
    public tk2dUIItem watchVideoButton;
    public CCText energyBuyButtonText;
    public PopUp popUp;
    public string currentTourId;
    public double minRecommendedEnergyToPlayTour;

    public static EnergyWarningPopup create() {
        EnergyWarningPopup popup = (EnergyWarningPopup)STUtils.createObject("Components/EnergyWarningPopup", typeof(EnergyWarningPopup));
        popup.popUp = (PopUp)STUtils.AddComponentIfNotAdded(popup.gameObject, typeof(PopUp));
        popup.popUp.intensity = PopUp.Intensity.MEDIUM;
        popup.start();
        popup.minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
        // create logs the warning with tour id "0"; initialize takes the id from its caller.
        popup.setDataAndShow("0");
        return popup;
    }

    public virtual void initialize(string tourId) {
        popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
        popUp.intensity = PopUp.Intensity.MEDIUM;
        start();
        minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
        setDataAndShow(tourId);
    }

    public virtual void setDataAndShow(string tourId) {
        currentTourId = tourId;
        // The popup is shown before setData, which may hide it again straight away if energy
        // already meets the threshold.
        popUp.show();
        setData();
        logWarningShown();
    }

    private void logWarningShown() {
        double userEnergy = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();
        GAManager.logEnergyWarningShown(currentTourId, userEnergy);
    }

    private void setData() {
        double userEnergy = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();
        double energyReductionRate = App.Instance().storeManager.coachService.getEnergyReductionRateForCurrentCoach();
        heartEnergyBar.setEnergyValue(userEnergy);
        setEnergyInfo(userEnergy);
        // For example, energy 1 against a rate of 2 hides the play button and shows the
        // not-enough-energy text.
        if (userEnergy < energyReductionRate) {
            playButton.gameObject.SetActive(false);
            warningMessageText.text = StringsStore.Get("notEnoughEnergyMessage");
        } else {
            playButton.gameObject.SetActive(true);
            warningMessageText.text = StringsStore.Get("lowEnergyMessage");
        }
        // The remaining time is divided by 60 and written as minutes, with truncation: 150 gives 2
        // and 59 gives 0.
        long minutesToRecharge = (int)App.Instance().storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime() / 60L;
        rechargeMessageText.text = string.Format("{0} {1} {2}", StringsStore.Get("energyRechargeMessage"), minutesToRecharge, StringsStore.Get("minutes"));
        boostMessageText.text = StringsStore.Get("energyBoostMessage");
        watchVideoText.text = StringsStore.Get("energyWatchVideoMessage");
        int energyDrinkCount = App.Instance().storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
        // Only the label depends on the drink count; buyEnergy just hides the popup in either
        // case.
        if (energyDrinkCount > 0) {
            energyBuyButtonText.Text = StringsStore.Get("useNow");
        } else {
            energyBuyButtonText.Text = StringsStore.Get("buyNow");
        }
        // Reaching the threshold closes the popup. This also happens on the path taken when the
        // timer completes.
        if (userEnergy >= minRecommendedEnergyToPlayTour) {
            energyTimer.pause();
            hidePopup();
        }
    }

    /// <summary>
    /// Pauses the finished timer. setData then calls setEnergyInfo, which restarts the timer only
    /// while energy is still below full.
    /// </summary>
    private void energyRegenerateTimeup() {
        energyTimer.pause();
        setData();
    }

    public virtual void start() {
        playButton.OnClick += hidePopup;
        waitButton.OnClick += onClickedWaitBtn;
        energyBuyButton.OnClick += buyEnergy;
        watchVideoButton.OnClick += watchRewardVideo;
        // The count-complete listener is removed in OnDestroy, not in stop; stop removes only the
        // click handlers.
        energyTimer.onCountComplete.add(new SignalCallable(new System.Action(energyRegenerateTimeup)));
    }

    public virtual void stop() {
        playButton.OnClick -= hidePopup;
        waitButton.OnClick -= onClickedWaitBtn;
        energyBuyButton.OnClick -= buyEnergy;
        watchVideoButton.OnClick -= watchRewardVideo;
    }

    private void setEnergyInfo(double userEnergy) {
        radialEnergyBar.app = App.Instance();
        radialEnergyBar.gameObject.SetActive(true);
        radialEnergyBar.setEnergyValue(userEnergy);
        // Below full energy the timer is reset from the remaining and full regeneration times,
        // both cast to int, and resumed. At full energy it is paused and hidden.
        if (userEnergy < EnergyManagerService.fullEnergy) {
            energyTimer.gameObject.SetActive(true);
            uint remainingTime = App.Instance().storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime();
            uint regenerationTime = (uint)App.Instance().storeManager.energyManagerService.getEnergyRegenerationTime();
            energyTimer.resetWithTotalCycleTime((int)remainingTime, 0L, 1f, (int)regenerationTime);
            energyTimer.resume();
        } else {
            energyTimer.pause();
            energyTimer.gameObject.SetActive(false);
        }
    }

    private void watchRewardVideo() {
        // When the network is unavailable, a message is shown and the popup stays open.
        if (!NetAvailabiltyService.isAvailable()) {
            App.Instance().messagePopup.show(StringsStore.Get("rewardVideoNotAvailableMessage"));
        } else {
            GAManager.logRewardedVideoClicked(currentTourId, App.Instance().storeManager.energyManagerService.getCurrentUserEnergy(), "Warning");
            App.Instance().storeManager.rewardVideoService.requestAndShowRewardVideo();
            hidePopup();
        }
    }

    private void onClickedWaitBtn() {
        double userEnergy = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();
        GAManager.logEnergyWarningWait(currentTourId, userEnergy);
        hidePopup();
    }

    private void hidePopup() {
        energyTimer.pause();
        energyTimer.gameObject.SetActive(false);
        popUp.hide();
    }

    private void buyEnergy() {
        hidePopup();
    }

    public virtual void OnDestroy() {
        // Unity's bool test skips the removal when the timer object is already destroyed.
        if (energyTimer) {
            energyTimer.onCountComplete.remove(new SignalCallable(new System.Action(energyRegenerateTimeup)));
        }
    }
}
