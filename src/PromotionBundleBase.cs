/*
 * Decides which promotional bundle popup to show and drives it. create refreshes the static lists
 * of owned clothes, racquets and shoes and rejects the requested bundle if any of its three items
 * is already owned. It then falls back through promotionNames to the first bundle with no owned
 * item and builds it through the matching subclass. Each subclass factory sets popUp and
 * purcahseId before start wires the buttons and price text, and setData fills colours and stats
 * from the config store. A successful purchase or the close button dispatches promotionClosed,
 * drops the shared lists and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

public class PromotionBundleBase : MonoBehaviour
{
    [System.Serializable]
    public enum PromotionName {
        Beacher,
        Elite,
        Propack,
        Dominator,
        None
    }

    /// <summary>
    /// Listeners hear this once, when the popup closes; onCloseButtonPressed clears them right
    /// after dispatching.
    /// </summary>
    [HideInInspector]
    new public Signal0 promotionClosed = new Signal0();


    public GameObject specialOffer;
    public tk2dUIItem closeButton;
    public tk2dUIItem buyButton;
    public tk2dTextMesh racquetTitleLabel;
    public tk2dTextMesh racquetTitleValue;
    public tk2dTextMesh shoesTitleLabel;
    public tk2dTextMesh shoesTitleValue;
    public tk2dTextMesh clothesTitle;
    public tk2dUIProgressBar accuracyBar;
    public tk2dTextMesh accuracyLabel;
    public tk2dTextMesh accuracyValue;
    public tk2dUIProgressBar powerBar;
    public tk2dTextMesh powerLabel;
    public tk2dTextMesh powerValue;
    public tk2dUIProgressBar speedBar;
    public tk2dTextMesh speedLabel;
    public tk2dTextMesh speedValue;
    public tk2dSprite racquetHigh;
    public tk2dSprite racquetLow;
    public tk2dSprite shoeHigh;
    public tk2dSprite shoeLow;
    public Transform maleClothe;
    public Transform femaleClothe;
    public TextMesh buyButtonText;
    public Color textColor;

    /// <summary>
    /// Both are set by the subclass before base.start runs: start needs popUp to attach the close
    /// handler and purcahseId to build the price label.
    /// </summary>
    protected PopUp popUp;
    protected string purcahseId;

    /// <summary>
    /// Fallback search order used by create; None is left out, so it is never offered as a
    /// fallback.
    /// </summary>
    public static PromotionName[] promotionNames = new PromotionName[] { PromotionName.Beacher, PromotionName.Elite, PromotionName.Propack, PromotionName.Dominator };
    /// <summary>
    /// Owned item ids for each category, shared by all instances; rebuilt by fetchPurchasedIAPs on
    /// every create and set to null when a popup closes.
    /// </summary>
    private static List<string> clothes;
    private static List<string> racquets;
    private static List<string> shoes;
    [HideInInspector]
    public string sourceView;

    /// <summary>
    /// Returns null when every bundle in promotionNames has at least one owned item, so callers
    /// must check the result. Example: asking for Beacher while its racquet is owned skips Beacher,
    /// then tries Elite, Propack and Dominator in that order. Dominator uses the same racquet and
    /// shoe ids as Beacher, so it is skipped for the same reason.
    /// </summary>
    public static PromotionBundleBase create(PromotionBundleBase.PromotionName promotionName, string sourceView)
    {
        // Must run first, because itemsPurchasedFromPromotionBundle reads the static lists this
        // fills.
        fetchPurchasedIAPs();
        string clotheIAPId = clotheId(promotionName);
        string racquetIAPId = racquetId(promotionName);
        string shoeIAPId = shoeId(promotionName);

		PromotionBundleBase promoBundle = null;
        if (!itemsPurchasedFromPromotionBundle(clotheIAPId, racquetIAPId, shoeIAPId))
        {           
			promoBundle = createPopup(promotionName);
            // sourceView is assigned only after the subclass factory has already run start and
            // setData, so those can't read it; only logPurchase uses it later.
            promoBundle.sourceView = sourceView;
			return promoBundle;
        }
        else
        { // if this promobundle has already been purchased, try to find a promobundle which has not been purchased at least one item.
            foreach (PromotionName pn in promotionNames)
            {
                if (pn != promotionName)
                {
                    clotheIAPId = clotheId(pn);
                    racquetIAPId = racquetId(pn);
                    shoeIAPId = shoeId(pn);

                    if (!itemsPurchasedFromPromotionBundle(clotheIAPId, racquetIAPId, shoeIAPId))
                    {
						promoBundle = createPopup(pn);
						promoBundle.sourceView = sourceView;
						return promoBundle;
                    }
                }                
            }
            return null;
        }
    }

    private static void fetchPurchasedIAPs()
    {
        // Empties lists left over from an earlier create before they are replaced; on the first
        // call, or after a close has nulled them, this step is skipped.
        if (clothes != null && racquets != null && shoes != null)
        {
            clothes.Clear();
            racquets.Clear();
            shoes.Clear();
        }

        ConfigStore configStore = null;
        configStore = App.Instance().storeManager.configStore;
        // Starts from every configured id of each type; the loops below keep only the ids the
        // purchase store reports as bought.
        clothes = configStore.retrieveAllIds(ConfigStore.IdType.Clothe);
        racquets = configStore.retrieveAllIds(ConfigStore.IdType.Racquet);
        shoes = configStore.retrieveAllIds(ConfigStore.IdType.Shoe);

        // Walks backwards so removing an entry does not shift the indices still to be visited.
        for (int i = clothes.Count - 1; i >= 0; i--)
        {
            string s = clothes[i];
            if (!App.Instance().storeManager.purchaseStore.isPurchased(s))
                clothes.Remove(s);
        }
        for (int i = racquets.Count - 1; i >= 0; i--)
        {
            string s = racquets[i];
            if (!App.Instance().storeManager.purchaseStore.isPurchased(s))
                racquets.Remove(s);
        }
        for (int i = shoes.Count - 1; i >= 0; i--)
        {
            string s = shoes[i];
            if (!App.Instance().storeManager.purchaseStore.isPurchased(s))
                shoes.Remove(s);
        }
    }

    //This function should return if the player has purchased any of the items (Racquet, pants, shoe) before.
    private static bool itemsPurchasedFromPromotionBundle(string clotheId, string racquetId, string shoeId)
    {
        // Matches by exact string equality; one owned item in any of the three categories is
        // enough for the whole bundle to count as bought.
        foreach (string s in clothes)
        {
            if (s.Equals(clotheId))
                return true;
        }
        foreach (string s in shoes)
        {
            if (s.Equals(shoeId))
                return true;
        }
        foreach (string s in racquets)
        {
            if (s.Equals(racquetId))
                return true;
        }
        return false;
    }

    public static string clotheId(PromotionBundleBase.PromotionName promotionName)
    {
        // Clothing ids depend on the player's gender, so the same bundle maps to a different id
        // for male and female accounts; None and any other value give an empty string.
        switch (promotionName)
        {
            case PromotionName.Beacher: return (!isFemale()) ? "M_2" : "F_2";
            case PromotionName.Elite: return (!isFemale()) ? "M_4" : "F_4";
            case PromotionName.Propack: return (!isFemale()) ? "M_5" : "F_5";
            case PromotionName.Dominator: return (!isFemale()) ? "M_9" : "F_9";
            default: return string.Empty;
        }
    }
    public static string racquetId(PromotionBundleBase.PromotionName promotionName)
    {
        // Unlike clotheId, racquet and shoe ids are the same for both genders.
        switch (promotionName)
        {
            case PromotionName.Beacher: return "ultimaX900R";
            case PromotionName.Elite: return "ultimaGS5";
            case PromotionName.Propack: return "cheetah";
            case PromotionName.Dominator: return "ultimaX900R";
            default: return string.Empty;
        }
    }
    public static string shoeId(PromotionBundleBase.PromotionName promotionName)
    {
        switch (promotionName)
        {
            case PromotionName.Beacher: return "stickResponders";
            case PromotionName.Elite: return "stickSpeed";
            case PromotionName.Propack: return "stickReact";
            case PromotionName.Dominator: return "stickResponders";
            default: return string.Empty;
        }
    }

    public static string getIAPId(PromotionBundleBase.PromotionName promotionName)
    {
        // Builds the store product id for the whole bundle, ending in m or f from the player's
        // gender; None returns null.
        bool isFemale = PromotionBundleBase.isFemale();
        switch(promotionName){
            case PromotionName.Beacher: return"com.garteno.sticktennistour.beacher_pack_" + ((!isFemale) ? "m" : "f");
            case PromotionName.Elite: return "com.garteno.sticktennistour.elite_pack_" + ((!isFemale) ? "m" : "f");
            case PromotionName.Propack: return "com.garteno.sticktennistour.pro_pack_" + ((!isFemale) ? "m" : "f");
            case PromotionName.Dominator: return "com.garteno.sticktennistour.dominator_pack_" + ((!isFemale) ? "m" : "f");
            default: return null;
        }
    }

    private static PromotionBundleBase createPopup(PromotionBundleBase.PromotionName promotionName)
    {
        PromotionBundleBase promotion;
        // Any value other than Beacher, Elite or Propack, None included, falls through to
        // DominatorBundle.
        if (promotionName.Equals(PromotionName.Beacher))
        {
            promotion = BeacherPackBundle.create();
        }
        else if (promotionName.Equals(PromotionName.Elite))
        {
            promotion = ElitePackBundle.create();
        }
        else if (promotionName.Equals(PromotionName.Propack))
        {
            promotion = PropackBundle.create();
        }
        else
        {
            promotion = DominatorBundle.create();
        }
        return promotion;
    }

	protected virtual void start()
	{
		// The special offer badge is shown only when the network is available, matching
		// computeSavingPercentage, which fills it only when online.
		specialOffer.SetActive(NetAvailabiltyService.isAvailable());
		closeButton.OnClick += this.onCloseButtonPressed;
        // Close runs onCloseButtonPressed and then popUp.hide, in subscription order; popUp must
        // already be assigned here.
        closeButton.OnClick += popUp.hide;
		buyButton.OnClick += this.OnBuyButtonPressed;

        // The price comes from the purchase store for purcahseId, so the subclass sets that id
        // before calling base.start.
        buyButtonText.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(purcahseId);
	}

	protected virtual void stop()
	{
		// Removes exactly the handlers start added, so start and stop must be called in pairs on
		// the same popUp.
		closeButton.OnClick -= this.onCloseButtonPressed;
        closeButton.OnClick -= popUp.hide;
		buyButton.OnClick -= this.OnBuyButtonPressed;
	}
	
	protected virtual void setData(PromotionBundleBase.PromotionName promotionName)
	{
        Racquet racquet;
        // Each part is looked up by the bundle's id; a part missing from the config store leaves
        // its sprites and labels as they are in the prefab.
        racquet = App.Instance().storeManager.configStore.retrieveRacquet(PromotionBundleBase.racquetId(promotionName));
        if (racquet != null)
        {
            racquetHigh.color = racquet.highlightColour;
            racquetLow.color = racquet.lowlightColour;

            // The stat widgets are optional per prefab, so each pair is filled only when both the
            // value text and the bar exist; the raw stat is divided by ten for the bar.
            if (accuracyValue != null && accuracyBar != null)
            {
                accuracyValue.text = racquet.displayAccuracy.ToString();
                accuracyBar.Value = (float)(racquet.displayAccuracy / 10);
            }
            if (powerValue != null && powerBar != null)
            {
                powerValue.text = racquet.displayPower.ToString();
                powerBar.Value = (float)(racquet.displayPower / 10);
            }
        }


		Shoe shoe;
		shoe = App.Instance().storeManager.configStore.retrieveShoe(PromotionBundleBase.shoeId(promotionName));
		if (shoe != null)
		{
			shoeHigh.color = shoe.color1;
			shoeLow.color = shoe.color2;
           
			if (speedValue != null && speedBar != null)
			{				
                // The male running speed is shown whatever the player's gender.
                speedValue.text = shoe.displayRunningSpeedMale.ToString();
                speedBar.Value = (float)(shoe.displayRunningSpeedMale / 10);
			}

		}

		Clothes clothes;
		clothes = App.Instance().storeManager.configStore.retrieveClothes(PromotionBundleBase.clotheId(promotionName));
		if (clothes != null)
		{
			// Only the outfit for the player's gender is shown. Its child sprites are found by
			// name, so the prefab must contain children with exactly these names or FindChild
			// returns null and colouring throws.
			bool female = isFemale();
			femaleClothe.gameObject.SetActive(female);
			maleClothe.gameObject.SetActive(!female);

			if (female)
			{
				femaleClothe.FindChild("dress").GetComponent<tk2dSprite>().color = clothes.kitColour;
				femaleClothe.FindChild("dressDetail").GetComponent<tk2dSprite>().color = clothes.kitSecondaryColour;
			}
			else
			{
				maleClothe.FindChild("shirt").GetComponent<tk2dSprite>().color = clothes.kitColour;
				maleClothe.FindChild("shirtDetail").GetComponent<tk2dSprite>().color = clothes.kitSecondaryColour;
				maleClothe.FindChild("shorts").GetComponent<tk2dSprite>().color = clothes.kitSecondaryColour;
			}
		}

        // Titles are localised and tinted with textColor through addColorToString.
        racquetTitleLabel.text = addColorToString(StringsStore.Get("racquet") + ":");
        shoesTitleLabel.text = addColorToString(StringsStore.Get("shoes") + ":");

        specialOffer.SetActive(NetAvailabiltyService.isAvailable());
    }

	protected virtual void onCloseButtonPressed()
	{
		// Dispatching before removeAll lets the current listeners hear the close exactly once.
		promotionClosed.dispatch();
		// Clean memory
		if (clothes != null)
		{
			// Dropping the shared lists does not affect later popups, because fetchPurchasedIAPs
			// rebuilds them on the next create.
			clothes.Clear();
			clothes = null;
		}
		if (racquets != null)
		{
			racquets.Clear();
			racquets = null;
		}
		if (shoes != null)
		{
			shoes.Clear();
			shoes = null;
		}

		promotionClosed.removeAll();
		// Unity destroys the object at the end of the frame, so code that runs after this in the
		// same frame, such as logPurchase in the purchase callback, still runs on this instance.
		GameObject.Destroy(gameObject);
	}

	// event occur when the [Buy] button is pressed.
	protected virtual void OnBuyButtonPressed()
	{
		// The callback is registered before the purchase starts, so a result reported immediately
		// is not missed.
		App.Instance().storeManager.purchaseStore.onItemPurchased.add(this.onPromotionBundlePurchaseCallback);
		App.Instance().storeManager.purchaseStore.purchaseItem(purcahseId);
	}

	// Callback after purchasing the iap product for PromotionBundleBase object
	protected virtual void onPromotionBundlePurchaseCallback(PurchaseManager.PurchaseState status, string IapId)
	{
		// Detaches itself first so that one purchase attempt triggers this handler only once.
		App.Instance().storeManager.purchaseStore.onItemPurchased.remove(this.onPromotionBundlePurchaseCallback);
		if (status == PurchaseManager.PurchaseState.Success)
		{
            // new achievement added due to purchasing promotion pack
			App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.keeping");
			App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.swag");
			// Closing on success dispatches promotionClosed and schedules the popup's destruction
			// before the purchase is logged.
			this.onCloseButtonPressed();

			this.logPurchase(IapId);
		}
		else
		{
			//Handle failure...
			this.logPurchaseFailed(IapId, status);
			// Each failure status maps to a localised message; Cancelled, and any status not
			// listed here, shows nothing.
			if (status == PurchaseManager.PurchaseState.Failed)
			{
				App.Instance().messagePopup.show(StringsStore.Get("iapFailedError"));
			}
			else if (status == PurchaseManager.PurchaseState.Item_Not_Found)
			{
				App.Instance().messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
			}
			else if (status == PurchaseManager.PurchaseState.Error)
			{
				App.Instance().messagePopup.show(StringsStore.Get("iapInternalError"));
			}
			else if (status == PurchaseManager.PurchaseState.Item_already_purchased)
			{
				App.Instance().messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
			}
			else if (status == PurchaseManager.PurchaseState.Cancelled)
			{
                // user requested to cancel the purchase process. dont show any message
			}
		}
	}

	public virtual void logPurchase(string inAppId)
	{
		// GAnalytics   ecommerce
		string sourceView = this.sourceView ?? "Promotion";
		// sourceView falls back to "Promotion" when the caller of create gave none.
		GAManager.logPurchase(sourceView, "Promotion", inAppId);

	}

	public virtual void logPurchaseFailed(string IapId, PurchaseManager.PurchaseState status)
	{
		// GAnalytics   user event
		GAManager.logPurchaseFailed("Promotion", IapId, status);
	}

	protected static bool isFemale()
	{
		// Reads gender from the current player account; every gender-dependent id and the choice
		// of outfit go through this.
		return App.Instance().storeManager.accountStore.playerAccount.female;
	}
	
	public virtual string getPromotionName()
	{
		// The base popup has no name; subclasses such as PropackBundle return their own.
		return null;
	}
	
    protected virtual string addColorToString(string str)
    {
        // Prefixes the string with ^C and the hex of textColor as an inline colour marker, so the
        // text mesh draws the string in that colour.
        return "^C" + STCommon.RGBAToHex(this.textColor) + str;
    }

    protected virtual void computeSavingPercentage(PromotionName promotionPackName)
    {
        // Needs live store prices, so nothing happens offline and the label keeps its prefab text.
        if (NetAvailabiltyService.isAvailable())
        {
            PurchaseManager pm = App.Instance().storeManager.purchaseStore;

            double clotheProdPrice = pm.getProductPrice(PromotionBundleBase.clotheId(promotionPackName));
            double racquetProdPrice = pm.getProductPrice(PromotionBundleBase.racquetId(promotionPackName));
            double shoeProdPrice = pm.getProductPrice(PromotionBundleBase.shoeId(promotionPackName));
            double bundleProdPrice = pm.getProductPrice(this.purcahseId);

            double nonBundleTotalPrice = clotheProdPrice + racquetProdPrice + shoeProdPrice;

            // Example: item prices 2.99, 3.99 and 2.99 sum to 9.97; a 5.99 bundle gives 5.99 /
            // 9.97 * 100 ≈ 60.08, and 100 - 60.08 rounds to 40.
            int profit = Mathf.RoundToInt((float)(100 - bundleProdPrice / nonBundleTotalPrice * 100));

            // round to multiple of 5
            profit = (profit / 5) * 5;
            // Integer division has already cut the saving down to a multiple of five, for example
            // 37 becomes 35. The label is found by its scene path, so an object must exist at
            // SpecialOffer/text/save.
            tk2dTextMesh percentage = GameObject.Find("SpecialOffer/text/save").GetComponent<tk2dTextMesh>();
            if (percentage != null)
                percentage.text = "SAVE " + profit + "%";
        }
    }
}
