using System;
using System.Collections.Generic;

/// <summary>
/// The "TourSelectionMenu" and "ChangeTourMenu" scenes: the player picks the men's or the women's
/// tour. With nobody signed in a pick leads on to sign-in ("Login"). A signed-in player's pick
/// makes that gender's avatar the player's (where the player has none, that gender's look with the
/// free kit), stores and posts it, and once that tour calendar is ready ends a reset in progress
/// and goes on in App's order: the names, the look, else the main menu.
/// </summary>
[Serializable]
public class TourSelectionMenuController : ViewContainer
{
	public tk2dUIItem menButton;
	public tk2dUIItem womenButton;
	public tk2dTextMesh menText;
	public tk2dTextMesh womenText;

	private CreateTour waitPopup;

	public override void prepare()
	{
		base.prepare();
		menText.text = StringsStore.Get("menTour");
		womenText.text = StringsStore.Get("womenTour");
	}

	public override void start()
	{
		base.start();
		menButton.OnClick += onMenClick;
		womenButton.OnClick += onWomenClick;
	}

	public override void stop()
	{
		menButton.OnClick -= onMenClick;
		womenButton.OnClick -= onWomenClick;
		base.stop();
	}

	// Below lie the finished tutorial or a flushed player: there is no way back.
	public override void handleBackButton()
	{
	}

	private void onMenClick()
	{
		pick(false);
	}

	private void onWomenClick()
	{
		pick(true);
	}

	private void pick(bool female)
	{
		AccountStore accountStore = app.storeManager.accountStore;
		if (!accountStore.isLoggedIn())
		{
			app.pushView("Login");
			return;
		}
		if (waitPopup)
			return;
		accountStore.switchAvatar(female);
		STAvatar avatar = accountStore.loadAvatarFromDb(female ? "female" : "male");
		if (avatar == null)
		{
			avatar = new STAvatar();
			app.storeManager.playersStore.retrievePlayer(female ? "youFemale" : "youMale").copyAppearanceTo(avatar);
			avatar.racquet = Id.racquetStandard;
			avatar.clothes = Id.clothesStandard;
			avatar.shoes = Id.shoeStickBasic;
		}
		avatar.syncRequired = true;
		accountStore.savePlayerAvatar(avatar);
		app.storeManager.avatarService.postAvatar(avatar);
		waitPopup = CreateTour.create(accountStore.playerAccount.toPlayerConfig());
		TourStore tourStore = app.storeManager.tourStore;
		tourStore.toursDownloadCompleted.add(new Action<List<Tour>>(toursDownloaded));
		tourStore.toursNotChanged.add(new Action(toursReady));
		tourStore.toursDownloadFailed.add(new Action(toursReady));
		tourStore.downloadToursIfDue();
	}

	private void toursDownloaded(List<Tour> tours)
	{
		toursReady();
	}

	/// <summary>The calendar is fetched, unchanged, or kept as it was when the fetch failed.</summary>
	private void toursReady()
	{
		TourStore tourStore = app.storeManager.tourStore;
		tourStore.toursDownloadCompleted.remove(new Action<List<Tour>>(toursDownloaded));
		tourStore.toursNotChanged.remove(new Action(toursReady));
		tourStore.toursDownloadFailed.remove(new Action(toursReady));
		waitPopup.hidePopup();
		app.storeManager.settingsStore.store("resetInProgress", 0);
		app.signInCompletedSuccessfully();
	}
}
