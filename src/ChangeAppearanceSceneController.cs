using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The "ChangeAppearanceScene" scene: the appearance pickers (CustomizeAppearanceControl), pushed
/// from the side bar's look panel with the view's data, or loaded after the splash (no data) while
/// the look is still to be chosen. The pickers choose the playing hand, the backhand, the hair
/// style and the skin, hair, hat and kit colours that CharacterConfig offers; each choice is saved
/// to the player's avatar and sent to the server at once. Back marks the look as chosen and goes
/// back to the view below, or on to the main menu after the splash.
/// </summary>
[Serializable]
public class ChangeAppearanceSceneController : ViewContainer
{
	public CustomizeAppearanceControl handControl;
	public CustomizeAppearanceControl backhandControl;
	public CustomizeAppearanceControl hairStyleControl;
	public CustomizeAppearanceControl skinControl;
	public CustomizeAppearanceControl hairControl;
	public CustomizeAppearanceControl hatControl;
	public CustomizeAppearanceControl kitControl;

	private static readonly object[] choices = { false, true };

	/// <summary>Each picker with what its choice changes in the avatar.</summary>
	private Dictionary<CustomizeAppearanceControl, Action<object>> pickers;

	public override void prepare()
	{
		base.prepare();
		if (app.storeManager == null) app.init();
		STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
		setUp(handControl, choices, avatar.leftHanded);
		setUp(backhandControl, choices, avatar.twoHandedBackhand);
		setUp(hairStyleControl, CharacterConfig.hairStyles, avatar.hairStyle);
		setUpColours(skinControl, CharacterConfig.skinColours, avatar.skinColour);
		setUpColours(hairControl, CharacterConfig.hairColours, avatar.hairColour);
		setUpColours(hatControl, CharacterConfig.kitColours, avatar.hatColour);
		setUpColours(kitControl, CharacterConfig.kitColours, avatar.kitColour);
		pickers = new Dictionary<CustomizeAppearanceControl, Action<object>>
		{
			{ handControl, value => saveAvatar(a => a.leftHanded = (bool)value) },
			{ backhandControl, value => saveAvatar(a => a.twoHandedBackhand = (bool)value) },
			{ hairStyleControl, value => saveAvatar(a => a.hairStyle = (string)value) },
			{ skinControl, value => saveAvatar(a => a.skinColour = STCommon.HexToRGB((string)value)) },
			{ hairControl, value => saveAvatar(a => a.hairColour = STCommon.HexToRGB((string)value)) },
			{ hatControl, value => saveAvatar(a => a.hatColour = STCommon.HexToRGB((string)value)) },
			{ kitControl, value => saveAvatar(a => a.kitColour = STCommon.HexToRGB((string)value)) },
		};
	}

	public override void start()
	{
		base.start();
		foreach (KeyValuePair<CustomizeAppearanceControl, Action<object>> picker in pickers)
			picker.Key.selectionChanged.add(picker.Value);
	}

	public override void stop()
	{
		foreach (KeyValuePair<CustomizeAppearanceControl, Action<object>> picker in pickers)
			picker.Key.selectionChanged.remove(picker.Value);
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
	/// them (made while inactive, so each dot wakes linked, with the sprite it colours), and
	/// selects the current value.
	/// </summary>
	private static void setUp(CustomizeAppearanceControl control, object[] values, object current)
	{
		GameObject ring = new GameObject("dots");
		ring.SetActive(false);
		ring.transform.parent = control.transform;
		CustomizeAppearanceDot[] dots = new CustomizeAppearanceDot[values.Length];
		for (int i = 0; i < dots.Length; i++)
		{
			GameObject dot = new GameObject("dot" + i);
			dot.transform.parent = ring.transform;
			GameObject sprite = new GameObject("Dot");
			sprite.transform.parent = dot.transform;
			sprite.AddComponent<tk2dSprite>();
			dots[i] = dot.AddComponent<CustomizeAppearanceDot>();
		}
		for (int i = 0; i < dots.Length; i++)
		{
			dots[i].next = dots[(i + 1) % dots.Length];
			dots[i].prev = dots[(i + dots.Length - 1) % dots.Length];
		}
		ring.SetActive(true);
		control.firstDot = dots[0];
		control.setData(values);
		control.setSelection(current);
	}

	/// <summary>A colour picker: its dots hold the hex values and show their colours.</summary>
	private static void setUpColours(CustomizeAppearanceControl control, string[] hexValues, Color current)
	{
		setUp(control, hexValues, STCommon.RGBToHex(current));
		control.setColor(hexValues.Select(STCommon.HexToRGB).ToArray());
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
