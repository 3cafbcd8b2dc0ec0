/*
 * Propack variant of the promotion popup. create instantiates its prefab, attaches or reuses a
 * PopUp at full intensity, shows it and calls start. start sets the gender-prefixed purchase id
 * before base.start so the price label can use it, then fills the Propack titles, colours, stats
 * and saving percentage.
 */
using UnityEngine;
using Boo.Lang.Runtime;

public class PropackBundle : PromotionBundleBase
{
    private static PromotionName promotionPackName = PromotionName.Propack;

    public static PropackBundle create()
    {
        PropackBundle popup = STUtils.createObject("Components/PropackBundle", typeof(PropackBundle)) as PropackBundle;
        popup.popUp = STUtils.AddComponentIfNotAdded(popup.gameObject, typeof(PopUp)) as PopUp;
        popup.popUp.intensity = PopUp.Intensity.FULL;
        popup.popUp.show();
        popup.start();
        return popup;
    }

	protected override void start()
	{	
		purcahseId = (PromotionBundleBase.isFemale() ? "F" : "M") + "_Propack";
		base.start();
        setData();
	}

    void setData()
    {
		base.setData(promotionPackName);
        racquetTitleValue.text = StringsStore.Get("racquet2Name");
        shoesTitleValue.text = StringsStore.Get("shoeStickReact");
        clothesTitle.text = StringsStore.Get("proPackClothesTitle");

       
        computeSavingPercentage(promotionPackName);
    }
	
	public override string getPromotionName()
	{
		return "pro";
	}
}
