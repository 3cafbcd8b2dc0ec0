/*
 * Promotion popup for the dominator pack. create loads it, shows it full-screen and calls start.
 * start picks the purchase id by gender before the base start runs, then fills the pack texts and
 * the saving percentage through the base class.
 */
using System;
[System.Serializable]
public class DominatorBundle : PromotionBundleBase {
	[System.NonSerialized]
	private static PromotionBundleBase.PromotionName promotionPackName = PromotionBundleBase.PromotionName.Dominator;
	
	
	public DominatorBundle() {
	}

	public static DominatorBundle create() {
	var pack = STUtils.createObject("Components/DominatorBundle", typeof(DominatorBundle)) as DominatorBundle;
	pack.popUp = (PopUp)STUtils.AddComponentIfNotAdded(pack.gameObject, typeof(PopUp));
	pack.popUp.intensity = PopUp.Intensity.FULL;
	pack.popUp.show();
	pack.start();
	return pack;
	}

	protected override void start() {
	// Gives M_DominatorPack or F_DominatorPack.
	this.purcahseId = (!PromotionBundleBase.isFemale() ? "M" : "F") + "_DominatorPack";
	base.start();
	this.setData();
	}

	private void setData() {
	base.setData(promotionPackName);
	// These three titles are set after the base data is filled.
	this.racquetTitleValue.text = StringsStore.Get("racquet7Name");
	this.shoesTitleValue.text = StringsStore.Get("dominatorPackShoesTitle");
	this.clothesTitle.text = StringsStore.Get("dominatorPackClothesTitle");
	this.computeSavingPercentage(promotionPackName);
	}

	public override string getPromotionName() {
	return "dominator";
	}
}
