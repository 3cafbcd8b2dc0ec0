using System;
using UnityEngine;

/// <summary>
/// The side panel for the player's looks: Clothes opens the clothes panel in the side bar,
/// Appearance opens the appearance picker scene. Closing goes back to the side menu.
/// </summary>
[Serializable]
public class ChangeAppearancePanel : SideViewContainer
{
	public tk2dUIItem clothesButton;
	public tk2dUIItem appearanceButton;

	public override void prepare()
	{
		base.prepare();
		menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
	}

	public override void start()
	{
		base.start();
		menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
		clothesButton.OnClick += onClothesButtonPressed;
		appearanceButton.OnClick += onAppearanceButtonPressed;
	}

	public override void stop()
	{
		menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
		clothesButton.OnClick -= onClothesButtonPressed;
		appearanceButton.OnClick -= onAppearanceButtonPressed;
		base.stop();
	}

	private void onSideCloseButtonPressed()
	{
		animateOutOfSidebar(39, "menuAnimationCompleted");
	}

	private void menuAnimationCompleted()
	{
		menuSideBar.loadPreviousMenu();
		Destroy(gameObject);
	}

	/// <summary>The clothes panel comes back here when it closes.</summary>
	private void onClothesButtonPressed()
	{
		ClothesPanel clothesPanel = (ClothesPanel)STUtils.createObject("Components/ClothesPanel", typeof(ClothesPanel));
		menuSideBar.pushSideView(clothesPanel, this, viewData);
		Destroy(gameObject);
	}

	private void onAppearanceButtonPressed()
	{
		app.pushView("ChangeAppearanceScene", viewData);
	}
}
