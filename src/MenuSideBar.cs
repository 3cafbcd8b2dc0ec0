using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The side bar of the main menu and the pre-match screen. Its open button slides in the side
/// menu (SideMenuTrainingOptions); the side menu and the panels push the panels they open with
/// pushSideView. The close button closes the side bar from the side menu; over a panel it
/// dispatches onSideBarClosePressed, and the panel slides out and calls loadPreviousMenu, which
/// opens what the panel named with setBackMenu.
/// </summary>
[Serializable]
public class MenuSideBar : MonoBehaviour
{
	/// <summary>The panels the side bar can be opened on directly.</summary>
	public enum OpenSideBarWithMenuOptions
	{
		Coach,
		EnergyDrink,
		Racquet,
		Shoe
	}

	public static float animationDuration = 0.3f;
	public static float animationDelay = 0f;

	/// <summary>The view's data for the side menu and the panels ("Game Mode", "gaMode").</summary>
	public Hashtable viewData;

	public tk2dUIItem openButton;
	public tk2dUIItem closeButton;

	public readonly Signal0 onSideBarClosePressed = new Signal0();

	private SideBarBackMenu backMenu = SideBarBackMenu.None;
	private SideBarTrigger trigger = SideBarTrigger.None;
	private MonoBehaviour current;

	public virtual void Awake()
	{
		openButton.OnClick += openSideBar;
		closeButton.OnClick += onCloseButtonPressed;
		closeButton.gameObject.SetActive(false);
	}

	public virtual void OnDestroy()
	{
		if (openButton)
			openButton.OnClick -= openSideBar;
		if (closeButton)
			closeButton.OnClick -= onCloseButtonPressed;
		onSideBarClosePressed.removeAll();
	}

	public virtual bool isOpen
	{
		get { return closeButton.gameObject.activeSelf; }
	}

	/// <summary>Opens the side bar on the side menu.</summary>
	public virtual void openSideBar()
	{
		if (isOpen)
			return;
		trigger = SideBarTrigger.None;
		setOpen(true);
		showSideMenu();
	}

	/// <summary>Opens the side bar straight on a panel; trigger tells what asked for it.</summary>
	public virtual void openSideBarWithMenu(OpenSideBarWithMenuOptions option, SideBarTrigger trigger)
	{
		this.trigger = trigger;
		setOpen(true);
		removeCurrent();
		SideViewContainer panel = null;
		switch (option)
		{
		case OpenSideBarWithMenuOptions.Coach:
			panel = (SideViewContainer)STUtils.createObject("Components/BuyCoachPanel", typeof(BuyCoachPanel));
			break;
		case OpenSideBarWithMenuOptions.EnergyDrink:
			panel = (SideViewContainer)STUtils.createObject("Components/EnergyDrinkPanel", typeof(EnergyDrinkPanel));
			break;
		case OpenSideBarWithMenuOptions.Racquet:
			panel = (SideViewContainer)STUtils.createObject("Components/RacquetPanel", typeof(RacquetPanel));
			break;
		case OpenSideBarWithMenuOptions.Shoe:
			panel = (SideViewContainer)STUtils.createObject("Components/ShoePanel", typeof(ShoePanel));
			break;
		}
		pushSideView(panel, null, viewData);
	}

	/// <summary>Shows a panel in the side bar; from is the menu it was opened from, or null.</summary>
	public virtual void pushSideView(SideViewContainer panel, MonoBehaviour from, Hashtable viewData)
	{
		panel.viewData = viewData;
		STUtils.AddChild(gameObject, panel);
		current = panel;
	}

	/// <summary>Where the close button leads from the panel now shown.</summary>
	public virtual void setBackMenu(SideBarBackMenu backMenu)
	{
		this.backMenu = backMenu;
	}

	/// <summary>Opens the menu the closing panel named with setBackMenu.</summary>
	public virtual void loadPreviousMenu()
	{
		switch (backMenu)
		{
		case SideBarBackMenu.MainMenu:
			showSideMenu();
			break;
		case SideBarBackMenu.EnergyPanel:
			pushSideView((SideViewContainer)STUtils.createObject("Components/EnergyPanel", typeof(EnergyPanel)), null, viewData);
			break;
		case SideBarBackMenu.CustomizeMenu:
			pushSideView((SideViewContainer)STUtils.createObject("Components/ChangeAppearancePanel", typeof(ChangeAppearancePanel)), null, viewData);
			break;
		default:
			closeSideBar();
			break;
		}
	}

	public virtual void closeSideBar()
	{
		removeCurrent();
		backMenu = SideBarBackMenu.None;
		trigger = SideBarTrigger.None;
		setOpen(false);
	}

	/// <summary>
	/// The source reported with purchases made in the side bar: the view's gaMode, followed by
	/// what opened the side bar when it was not its own button.
	/// </summary>
	public virtual string getGAKey()
	{
		string gaMode = viewData != null ? viewData["gaMode"] as string : null;
		if (string.IsNullOrEmpty(gaMode))
			gaMode = "SideMenu";
		return trigger == SideBarTrigger.None ? gaMode : gaMode + "_" + trigger;
	}

	private void onCloseButtonPressed()
	{
		if (backMenu == SideBarBackMenu.None)
			closeSideBar();
		else
			onSideBarClosePressed.dispatch();
	}

	private void showSideMenu()
	{
		SideMenuTrainingOptions sideMenu = SideMenuTrainingOptions.create(viewData);
		STUtils.AddChild(gameObject, sideMenu);
		sideMenu.slideIn();
		current = sideMenu;
	}

	private void removeCurrent()
	{
		if (current)
			Destroy(current.gameObject);
		current = null;
	}

	private void setOpen(bool open)
	{
		closeButton.gameObject.SetActive(open);
		openButton.gameObject.SetActive(!open);
	}
}
