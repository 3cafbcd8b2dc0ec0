using System;
using UnityEngine;

/// <summary>
/// Promotion popup for the Beacher equipment bundle.
/// </summary>
[Serializable]
public class BeacherPackBundle : PromotionBundleBase
{
	[NonSerialized]
	private static PromotionName promotionPackName = PromotionName.Beacher;

	public static BeacherPackBundle create()
	{
		BeacherPackBundle pack = (BeacherPackBundle)STUtils.createObject("Components/BeacherPackBundle", typeof(BeacherPackBundle));
		pack.popUp = (PopUp)STUtils.AddComponentIfNotAdded(pack.gameObject, typeof(PopUp));
		pack.popUp.intensity = PopUp.Intensity.FULL;
		pack.popUp.show();
		pack.start();
		return pack;
	}

	/// <summary>
	/// The purchase id, M_ or F_ then BeacherPack, must be set before base.start builds the price
	/// label from it.
	/// </summary>
	protected override void start()
	{
		purcahseId = (isFemale() ? "F" : "M") + "_BeacherPack";
		base.start();
		setData();
	}

	private void setData()
	{
		base.setData(promotionPackName);
		// The Beacher pack holds the same racquet as the Dominator pack.
		racquetTitleValue.text = StringsStore.Get("racquet7Name");
		shoesTitleValue.text = StringsStore.Get("beacherPackShoesTitle");
		clothesTitle.text = StringsStore.Get("beacherPackClothesTitle");
		computeSavingPercentage(promotionPackName);
	}

	public override string getPromotionName()
	{
		return "beacher";
	}
}
