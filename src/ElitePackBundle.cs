/*
 * Shows the Elite promotion pack as a full-intensity popup. Its purchase id depends on the
 * player's gender, and it fills the pack's racquet, shoes and clothes titles and its saving
 * percentage.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ElitePackBundle : PromotionBundleBase{
	
	[NonSerialized] static PromotionName promotionPackName = PromotionName.Elite;
	
	/// <summary>
	/// The PopUp component is added if missing and shown before start, so the purchase id and the
	/// text are set only after the popup is already visible.
	/// </summary>
	public static ElitePackBundle create () {
		
		ElitePackBundle thisPackBundle = (ElitePackBundle)STUtils.createObject("Components/ElitePackBundle", typeof(ElitePackBundle));
		thisPackBundle.popUp = (PopUp)STUtils.AddComponentIfNotAdded(thisPackBundle.gameObject, typeof(PopUp));
		thisPackBundle.popUp.intensity = PopUp.Intensity.FULL;
		thisPackBundle.popUp.show();

		thisPackBundle.start();
		return thisPackBundle;
	}
	
	protected override void start() {
		// purcahseId is set before base.start runs. The prefix is "F" or "M" from isFemale.
		purcahseId = (isFemale() ? "F" : "M") + "_ElitePack";
		base.start();
		setData();
	}
	
	/// <summary>
	/// The base fills the shared fields first, then the titles are set here, and the saving is
	/// computed last.
	/// </summary>
	private void setData() {
		base.setData(promotionPackName);
		racquetTitleValue.text = StringsStore.Get("racquet5Name");
		shoesTitleValue.text = StringsStore.Get("elitePackShoesTitle");
		clothesTitle.text = StringsStore.Get("elitePackClothesTitle");
		computeSavingPercentage(promotionPackName);
	}
	public override string getPromotionName() {
		return "elite";
	}
}
