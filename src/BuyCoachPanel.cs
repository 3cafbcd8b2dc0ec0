using System;
using UnityEngine;

/// <summary>
/// The side panel offering the next coach: the Hire button buys that coach, moves the player up to
/// it once bought, and closes the panel. Closing goes back to the energy panel.
/// </summary>
[Serializable]
public class BuyCoachPanel : SideViewContainer
{
	public tk2dTextMesh coachName;
	public tk2dTextMesh energySaving;
	public tk2dUIItem hireButton;

	private Coach coach;

	public override void prepare()
	{
		base.prepare();
		if (app.storeManager == null)
			app.init();
		menuSideBar.setBackMenu(SideBarBackMenu.EnergyPanel);
		coach = app.storeManager.coachService.checkNextAvailableCoachToPurchase();
		coachName.text = coach != null ? coach.name : string.Empty;
		// The rate is how much less energy the end of a tour costs with this coach.
		energySaving.text = coach != null ? coach.endTourEnergyReductionRate.ToString() : string.Empty;
		hireButton.gameObject.SetActive(coach != null);
	}

	public override void start()
	{
		base.start();
		menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
		hireButton.OnClick += onHireButtonPressed;
	}

	public override void stop()
	{
		menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
		hireButton.OnClick -= onHireButtonPressed;
		base.stop();
	}

	/// <summary>The coach is bought: the upgrade follows only a purchase that succeeds.</summary>
	private void onHireButtonPressed()
	{
		hireButton.OnClick -= onHireButtonPressed;
		app.storeManager.purchaseStore.onItemPurchased.add(new Action<PurchaseManager.PurchaseState, string>(onCoachPurchased));
		app.storeManager.purchaseStore.purchaseItem(coach.tier);
	}

	private void onCoachPurchased(PurchaseManager.PurchaseState state, string productId)
	{
		app.storeManager.purchaseStore.onItemPurchased.remove(new Action<PurchaseManager.PurchaseState, string>(onCoachPurchased));
		if (state == PurchaseManager.PurchaseState.Success)
			app.storeManager.coachService.updatePlayerCoach();
		onSideCloseButtonPressed();
	}

	private void onSideCloseButtonPressed()
	{
		animateOutOfSidebar(27, "menuAnimationCompleted");
	}

	private void menuAnimationCompleted()
	{
		menuSideBar.loadPreviousMenu();
		Destroy(gameObject);
	}
}
