using System;
using UnityEngine;

/// <summary>
/// The "ChangeAppearanceScene" scene: the appearance pickers (CustomizeAppearanceControl), pushed
/// from the side bar's look panel with the view's data, or loaded after the splash (no data) while
/// the look is still to be chosen. The pickers choose the playing hand and the backhand; each choice
/// is saved to the player's avatar and sent to the server at once. Back marks the look as chosen and
/// goes back to the view below, or on to the main menu after the splash.
/// </summary>
[Serializable]
public class ChangeAppearanceSceneController : ViewContainer
{
	public CustomizeAppearanceControl handControl;
	public CustomizeAppearanceControl backhandControl;

	private static readonly object[] choices = { false, true };

	public override void prepare()
	{
		base.prepare();
		if (app.storeManager == null) app.init();
		STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
		setUp(handControl, avatar.leftHanded);
		setUp(backhandControl, avatar.twoHandedBackhand);
	}

	public override void start()
	{
		base.start();
		handControl.selectionChanged.add(new Action<object>(onHandChanged));
		backhandControl.selectionChanged.add(new Action<object>(onBackhandChanged));
	}

	public override void stop()
	{
		handControl.selectionChanged.remove(new Action<object>(onHandChanged));
		backhandControl.selectionChanged.remove(new Action<object>(onBackhandChanged));
		base.stop();
	}

	public override void handleBackButton()
	{
		app.storeManager.settingsStore.store("customizationCompleted", 1);
		if (viewData == null) app.replaceView("MainMenu");
		else app.popView();
	}

	/// <summary>
	/// Gives the picker its ring of dots, one a choice linked next and prev as the scene links
	/// them (made while inactive, so each dot wakes linked), and selects the current value.
	/// </summary>
	private static void setUp(CustomizeAppearanceControl control, bool current)
	{
		GameObject ring = new GameObject("dots");
		ring.SetActive(false);
		ring.transform.parent = control.transform;
		CustomizeAppearanceDot[] dots = new CustomizeAppearanceDot[choices.Length];
		for (int i = 0; i < dots.Length; i++)
		{
			GameObject dot = new GameObject("dot" + i);
			dot.transform.parent = ring.transform;
			dots[i] = dot.AddComponent<CustomizeAppearanceDot>();
		}
		for (int i = 0; i < dots.Length; i++)
		{
			dots[i].next = dots[(i + 1) % dots.Length];
			dots[i].prev = dots[(i + dots.Length - 1) % dots.Length];
		}
		ring.SetActive(true);
		control.firstDot = dots[0];
		control.setData(choices);
		control.setSelection(current);
	}

	private void onHandChanged(object leftHanded)
	{
		saveAvatar(avatar => avatar.leftHanded = (bool)leftHanded);
	}

	private void onBackhandChanged(object twoHanded)
	{
		saveAvatar(avatar => avatar.twoHandedBackhand = (bool)twoHanded);
	}

	private void saveAvatar(Action<STAvatar> change)
	{
		STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
		change(avatar);
		avatar.syncRequired = true;
		app.storeManager.accountStore.savePlayerAvatar(avatar);
		app.storeManager.avatarService.postAvatar(avatar);
	}
}
