/*
 * Shows a popup that offers a racquet, shoes and clothes pack picked from a fixed rotation of
 * promotions, and handles buying it. The static entry points choose a promotion whose racquet and
 * shoes the player does not own yet. That check also loads the three items and the percentage
 * gains into static fields that the next instance reads. createPopup then instantiates the prefab,
 * attaches the PopUp animator and calls start, which picks the matching BundleColor, builds the
 * purchase id, binds the buttons and fills the UI. Closing the popup or buying the pack dispatches
 * promotionClosed, clears the static items and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PromotionBundle : MonoBehaviour
{
	[Serializable]
	public enum PromotionName
	{
		Beacher,
		Elite,
		Propack,
		Dominator,
		None
	}

	[HideInInspector]
	public Signal0 promotionClosed = new Signal0();
	
	/// <summary>
	/// Shown only when the rounded saving percentage is above zero.
	/// </summary>
	public GameObject specialOffer;
	
	public tk2dTextMesh savingsText;
	public tk2dUIItem closeButton;
	public tk2dUIItem buyButton;
	
	public tk2dTextMesh racquetTitleLabel;
	public tk2dTextMesh racquetTitleValue;
	public tk2dTextMesh shoesTitleLabel;
	public tk2dTextMesh shoesTitleValue;
	public tk2dTextMesh clothesTitleLabel;
	public tk2dTextMesh clothesTitleValue;
	public tk2dTextMesh bundleDescriptionLabel;
	public tk2dTextMesh speedValue ;
	public tk2dTextMesh serveValue;
	public tk2dTextMesh forehandValue;
	public tk2dTextMesh backhandValue;
	public tk2dTextMesh reactionValue;
	public tk2dTextMesh accuracyValue;
	public tk2dSprite racquetHigh;
	public tk2dSprite racquetLow;
	public tk2dSprite shoeHigh;
	public tk2dSprite shoeLow;
	public Transform maleClothe;
	public Transform femaleClothe;
	public TextMesh buyButtonText;
	
	/// <summary>
	/// Inspector-set presentation for each promotion, searched by its promotion field; entry 0 is
	/// the fallback when none matches.
	/// </summary>
	public BundleColor[] bundleColours;
	[HideInInspector]
	public BundleColor bundleSelected;
	
	private PopUp popUp; //Popup parent component - used to show it. This object provides the animations
	
	/// <summary>
	/// Built in start as gender prefix, underscore and the selected packName. It drives the price
	/// label, the saving calculation and the purchase request.
	/// </summary>
	private string purcahseId;
	[HideInInspector]
	public string sourceView;
	
	[NonSerialized]
	private static Racquet racquet;
	[NonSerialized]
    private static Shoe shoe;
    [NonSerialized]
    private static Clothes clothe;

    [NonSerialized]
    private static float speedImprovement;
    [NonSerialized]
    private static float serveSpeedImprovement;
    [NonSerialized]
    private static float forehandSpeedImprovement;
    [NonSerialized]
    private static float backhandSpeedImprovement;
    [NonSerialized]
    private static float reactionImprovement;
    [NonSerialized]
    private static float accuracyImprovement;
    
    [NonSerialized]
    private static int m_nextIndex;
	[NonSerialized] //In the world of Unityscript where everything is public, we need to force the fields not to be serialized
	private static int m_firstIndex = -1;
	[NonSerialized]
	private static int m_timesShowedInThisSession;

	[NonSerialized]
	public static PromotionName[] promotionNames = { PromotionName.Propack, PromotionName.Elite, PromotionName.Dominator ,PromotionName.Beacher };

	/// <summary>
	/// Takes the promotion at the cursor and advances the cursor first (index 3 wraps to 0), so the
	/// next call starts after the one just tried. On a failure, the cursor position after the first
	/// failure is recorded and the method recurses. The recursion returns once the advanced cursor
	/// comes back to that position. On success the record is reset and the popup is built directly,
	/// without create's network and per-session checks.
	/// </summary>
	public static void forceShowNext()
	{
		PromotionName name = promotionNames[m_nextIndex];
		if (m_nextIndex == promotionNames.Length -1){
			m_nextIndex = 0;
		}else{
			m_nextIndex++;
		}
		if (m_nextIndex == m_firstIndex){//we already tried to show all the promotions and cant show anything, break
			return;
		}
		
		if (!setDataAndCheckIfCanShow(name)){
			if (m_firstIndex < 0){
				//We have to update it only once, once it's good, it will always be good.
				m_firstIndex = m_nextIndex;
			}
			forceShowNext();
		}else{
			m_firstIndex = -1;
			PromotionBundle bundle = createPopup(name);
			bundle.sourceView = "MainMenu";
		}
	}
    
    public static void showIfNeeded()
    {
		// A stored value of 1 means one show is pending.
		double showPromotionAd = App.Instance().storeManager.settingsStore.retrieve(@"showPromotionAd");
		if (showPromotionAd == 1){
			// The flag is cleared before trying, so a pending show is used up even when no
			// promotion qualifies.
			App.Instance().storeManager.settingsStore.store(@"showPromotionAd", 0);
			PromotionBundle bundle = create(promotionNames[0], "MainMenu");
	    	
			if (bundle != null){
        		return;
        	}
			// Reached only when create returned null.
			Debug.Log("No promotion left to be showed to this user");			
		}
	}

	//This is the correct way to create a popup of this type
    public static PromotionBundle create(PromotionName promotionName, string sourceView)
    {
    	// The checks run in order: connectivity, then the per-session limit (with a limit of 2,
    	// the third call returns null). Then the requested promotion is tried, then the rest in
    	// rotation order. The first one that passes setDataAndCheckIfCanShow gets the popup.
    	if (!NetAvailabiltyService.isAvailable()) {
    		Debug.Log("Internet is down so wont try to show promotion bundle screen");
    		return null;
    	}
    	int timesAllowedPerSession = (int)App.Instance().storeManager.configStore.retrieve("promotionTimesAllowedPerSession");
    	if (m_timesShowedInThisSession >= timesAllowedPerSession){
    		Debug.Log(string.Format("Already reached the limit of {0} per session so will not show promotion bundle anymore in this session", timesAllowedPerSession));
    		return null;
    	}
    	// Incremented before knowing whether any promotion qualifies.
    	m_timesShowedInThisSession++;
    	PromotionBundle promotionBundle = null;
    	if (setDataAndCheckIfCanShow(promotionName)){
    		promotionBundle = createPopup(promotionName);
	    	promotionBundle.sourceView = sourceView;
	    	return promotionBundle;
    	}else{
    		for (int i = 0; i < promotionNames.Length; i++){
	    		// Skips the requested promotion, which has already failed above.
	    		if (promotionNames[i] != promotionName){
		    		if (setDataAndCheckIfCanShow(promotionNames[i])){
		    			promotionBundle = createPopup(promotionNames[i]);
				    	promotionBundle.sourceView = sourceView;
				    	return promotionBundle;
		    		}
	    		}
	    	}
    	}
    	return null; //No promotion bundle can be shown
    }
    
    /// <summary>
    /// Only on success does it overwrite the static items and stats, which createPopup consumes
    /// straight afterwards; on failure the previous values stay.
    /// </summary>
    private static bool setDataAndCheckIfCanShow(PromotionName promotionName){
    	if (areItemsPurchasedAlready(promotionName)){
    		Debug.Log(string.Format("Promotion bundle will NOT be shown because user already bought one of its items: {0}", promotionName));
    		return false;
    	}
    	
    	racquet = App.Instance().storeManager.configStore.retrieveRacquet(racquetId(promotionName));
        shoe = App.Instance().storeManager.configStore.retrieveShoe(shoeId(promotionName));
        clothe = App.Instance().storeManager.configStore.retrieveClothes(clotheId(promotionName));

        updateStats(racquet, shoe);
    	Debug.Log(string.Format("Promotion bundle will be show: {0}", promotionName));
    	return true;
    }
    
    /// <summary>
    /// Only racquets and shoes are checked; owning the clothes alone does not block the bundle.
    /// </summary>
    private static bool areItemsPurchasedAlready(PromotionName promotionName)
	{
    	ConfigStore configStore = App.Instance().storeManager.configStore;
    	List<string> racquetIds = configStore.retrieveAllIds(ConfigStore.IdType.Racquet);
    	List<string> shoeIds = configStore.retrieveAllIds(ConfigStore.IdType.Shoe);
    	
    	string bundleRacquetId = racquetId(promotionName);
    	string bundleShoeId = shoeId(promotionName);
    	// Walking backwards means removing an entry does not shift the ones still to visit.
    	for (int i=racquetIds.Count-1; i>= 0; i--) {
			string id = racquetIds[i];
			if (!App.Instance().storeManager.purchaseStore.isPurchased(id)) {
				racquetIds.Remove(id);
			}
        }
		for (int i=shoeIds.Count-1; i >= 0; i--) {
			string id = shoeIds[i];
			if (!App.Instance().storeManager.purchaseStore.isPurchased(id)) {
				shoeIds.Remove(id);
			}
		}
		
		// After filtering, both lists hold only purchased ids, so a match means the item is
		// already owned.
		foreach(string s in shoeIds) {
			if(s.Equals(bundleShoeId)) {
				return true;
			}
		}
		foreach(string s in racquetIds) {
			if(s.Equals(bundleRacquetId)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each gain is (modified stat / base stat × 100) − 100 for the player's gender. The base stat
	/// cancels out, so only the item modifier matters. A shoe running speed of 10 gives run × 1.1,
	/// so +10. A powerFactor of 1.15 gives about +15 for serve, forehand and backhand.
	/// </summary>
	private static void updateStats(Racquet racquet, Shoe shoe)
	{
		bool female = isFemale();
		PlayerConfig player = App.Instance().storeManager.playersStore.retrievePlayer(!female ? "youMale" : "youFemale");
				
		// Math.Abs turns the shoe modifier into a gain whatever its sign: −8 is shown as +8%.
		float speedTemp = (float)(player.runSpeed + player.runSpeed * (Math.Abs(!female ? shoe.runningSpeedMale : shoe.runningSpeedFemale)/100));
		speedImprovement = (float)((speedTemp*100 / player.runSpeed) - 100);

		float serveTemp = (float)(player.serveSpeed * racquet.powerFactor);
		serveSpeedImprovement = (float)((serveTemp*100 / player.serveSpeed) - 100);
		
		float forehandTemp = (float)(player.forehandSpeed * racquet.powerFactor);
		forehandSpeedImprovement = (float)((forehandTemp*100 / player.forehandSpeed) - 100);

		float backhandTemp = (float)(player.backhandSpeed * racquet.powerFactor);
		backhandSpeedImprovement = (float)((backhandTemp*100 / player.backhandSpeed) - 100);

		float reactionTemp = (float)(player.reactionTime + player.reactionTime * (Math.Abs(!female ? shoe.reactionTimeMale : shoe.reactionTimeFemale)/100));
		reactionImprovement = (float)((reactionTemp*100 / player.reactionTime) - 100);

		float accuracyTemp = (float)(player.accuracy * racquet.accuracyFactor);
		accuracyImprovement = (float)((accuracyTemp*100 / player.accuracy) - 100);
	}

    //Always call this method to create the work transform
    private static PromotionBundle createPopup(PromotionName promotionName)
    {
    	// Loads the prefab; the PopUp component is added only if the prefab lacks one.
    	PromotionBundle promotionBundle = (PromotionBundle)STUtils.createObject("Components/PromotionBundle", typeof(PromotionBundle));
    	//Try to find the pop up component and add if missing
		promotionBundle.popUp = (PopUp)STUtils.AddComponentIfNotAdded(promotionBundle.gameObject, typeof(PopUp));
        promotionBundle.popUp.intensity = PopUp.Intensity.MEDIUM;
        
    	// start fills the content before show begins the animation.
    	promotionBundle.start(promotionName);        
	    promotionBundle.popUp.show();
	    return promotionBundle;
    }
    
    /// <summary>
    /// The order matters: updateBundleSelected must run first, because purcahseId needs
    /// bundleSelected.packName. purcahseId must be set before setData, whose saving calculation
    /// prices it.
    /// </summary>
    private void start(PromotionName promotionName)
    {	
    	updateBundleSelected(promotionName);
    	logAnalytics ("Opened");
    	
    	//IAP string components
  	    purcahseId = (isFemale() ? "F" : "M")+"_"+bundleSelected.packName;
    	
    	closeButton.OnClick += onCloseButtonPressed;
    	buyButton.OnClick += OnBuyButtonPressed;
    	buyButtonText.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(purcahseId);
    	
    	setData(promotionName);
    }
    
    
    private void stop()
    {
    	// Undoes the handler subscriptions made in start.
    	closeButton.OnClick -= onCloseButtonPressed;
    	buyButton.OnClick -= OnBuyButtonPressed;
    }
    
    private void logAnalytics(String status)
    {
    	GAManager.logPromotionBundle(bundleSelected.promotion.ToString(), status);
    }

    /// <summary>
    /// Hides every logo and racquet logo, then keeps the matching entry. Because the loop runs
    /// backwards, the lowest index wins if two entries share a promotion.
    /// </summary>
    private void updateBundleSelected(PromotionName promotionName){
    	for (int i = bundleColours.Length-1; i >=0; i--){
    		if (bundleColours[i].logo != null) bundleColours[i].logo.gameObject.SetActive(false);
    		if (bundleColours[i].racquetLogo != null) bundleColours[i].racquetLogo.gameObject.SetActive(false);
    		if (bundleColours[i].promotion == promotionName){
    		 	bundleSelected = bundleColours[i];
    		 }
    	}
    	// ReferenceEquals is used because BundleColor is a plain class, not a UnityEngine.Object.
    	if (ReferenceEquals(bundleSelected,null)){
    		Debug.LogError("Could not find promotion bundle requested to show: "+promotionName);
    		bundleSelected = bundleColours[0];
    	}
    }
    
    public static string clotheId(PromotionName promotionName){
    	// The clothes id depends on the player's gender, with an F_ or M_ prefix.
    	return promotionName == PromotionName.Beacher ? (isFemale() ? "F_9" : "M_9") : promotionName == PromotionName.Elite ? (isFemale() ? "F_5" : "M_5") : promotionName == PromotionName.Propack ? (isFemale() ? "F_4" : "M_4") : promotionName == PromotionName.Dominator ? (isFemale() ? "F_2" : "M_2") : "";
    }
    
    public static string racquetId(PromotionName promotionName){
    	return promotionName == PromotionName.Beacher ? "ultimaX900R" : promotionName == PromotionName.Elite ? "ultimaGS5" : promotionName == PromotionName.Propack ? "cheetah" : promotionName == PromotionName.Dominator ? "ultimaX900" : "";
    }
    
    public static string shoeId(PromotionName promotionName){
    	// Beacher and Dominator map to the same shoe id.
    	return promotionName == PromotionName.Beacher ? "stickResponders" : promotionName == PromotionName.Elite ? "stickSpeed" : promotionName == PromotionName.Propack ? "stickReact" : promotionName == PromotionName.Dominator ? "stickResponders" : "";
    }
    
    public static string getIAPId(PromotionName promotionName){
    	bool female = isFemale();
    	// Product ids are chosen per promotion and gender suffix; None yields null.
    	return promotionName == PromotionName.Beacher ? "com.garteno.sticktennistour.beacher_pack_"+(female ? "f" : "m") : promotionName == PromotionName.Elite ? "com.garteno.sticktennistour.elite_pack_"+(female ? "f" : "m") : promotionName == PromotionName.Propack ? "com.garteno.sticktennistour.pro_pack_"+(female ? "f" : "m") : promotionName == PromotionName.Dominator ? "com.garteno.sticktennistour.dominator_pack_"+(female ? "f" : "m") : null;
    }
    
	private void setData(PromotionName promotionName)
    {
		// Each item group is skipped when its static was not loaded.
		if (!ReferenceEquals(racquet, null)){
			racquetHigh.color = racquet.highlightColour;
			racquetLow.color = racquet.lowlightColour;
		} 
        if (!ReferenceEquals(shoe, null)){
			shoeHigh.color = shoe.color1;
			shoeLow.color = shoe.color2;
			// This text is replaced by updateStatsUI at the end of setData.
			if (speedValue != null) speedValue.text = shoe.displayRunningSpeedMale + "";
        }
		if (!ReferenceEquals(clothe, null)){
			bool female = isFemale();
			// Only the figure matching the player's gender is active, and only its child sprites
			// are recoloured.
			femaleClothe.gameObject.SetActive(female);
			maleClothe.gameObject.SetActive(!female);
			if (female){
				femaleClothe.FindChild("dress").GetComponent<tk2dSprite>().color = clothe.kitColour; 
				femaleClothe.FindChild("dressDetail").GetComponent<tk2dSprite>().color = clothe.kitSecondaryColour;
			}else{
				maleClothe.FindChild("shirt").GetComponent<tk2dSprite>().color = clothe.kitColour;
				maleClothe.FindChild("shirtDetail").GetComponent<tk2dSprite>().color = clothe.kitSecondaryColour;
				maleClothe.FindChild("shorts").GetComponent<tk2dSprite>().color = clothe.kitSecondaryColour;
			}
		}
		
		// The background named by the selected entry is loaded from Resources and placed under the
		// logo's parent at local origin; localPosition is set last and decides the final offset.
		GameObject backgroundPrefab = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(bundleSelected.backgroundPrefab, typeof(GameObject)) as GameObject);
		backgroundPrefab.transform.parent = bundleSelected.logo.transform.parent;
		backgroundPrefab.transform.position = Vector3.zero;
		backgroundPrefab.transform.localPosition = Vector3.zero;
		
		bundleSelected.logo.gameObject.SetActive(true);
		
		// Without a racquet logo the racquet name is shown as text; with one, the text pair is
		// hidden and the logo shown.
		if (bundleSelected.racquetLogo == null) {
			racquetTitleValue.text = StringsStore.Get(bundleSelected.racquetName);
			racquetTitleLabel.gameObject.SetActive(true);
			racquetTitleValue.gameObject.SetActive(true);
		}else {
			racquetTitleValue.gameObject.SetActive(false);
			racquetTitleLabel.gameObject.SetActive(false);
			bundleSelected.racquetLogo.gameObject.SetActive(true);
		}
		
		shoesTitleValue.text = StringsStore.Get(bundleSelected.shoeName);
		clothesTitleValue.text = StringsStore.Get(bundleSelected.kitName);
		bundleDescriptionLabel.text = StringsStore.Get(bundleSelected.description);
		
		racquetTitleLabel.color = bundleSelected.textColor;
		shoesTitleLabel.color = bundleSelected.textColor;
		clothesTitleLabel.color = bundleSelected.textColor;
		bundleDescriptionLabel.color = bundleSelected.textColor;
		
		computeSavingPercentage(bundleSelected.promotion);
		updateStatsUI();
    }
    
    private void updateStatsUI()
	{
    	// Math.Round rounds halves to even, so 12.5 shows "+12%".
    	speedValue.text = String.Format("+{0}%", Math.Round(speedImprovement));
		serveValue.text = String.Format("+{0}%", Math.Round(serveSpeedImprovement));
		forehandValue.text = String.Format("+{0}%", Math.Round(forehandSpeedImprovement));
		backhandValue.text = String.Format("+{0}%", Math.Round(backhandSpeedImprovement));
		reactionValue.text = String.Format("+{0}%", Math.Round(reactionImprovement));
		accuracyValue.text = String.Format("+{0}%", Math.Round(accuracyImprovement));
		
		speedValue.color = bundleSelected.textColor;
		serveValue.color = bundleSelected.textColor;
		forehandValue.color = bundleSelected.textColor;
		backhandValue.color = bundleSelected.textColor;
		reactionValue.color = bundleSelected.textColor;
		accuracyValue.color = bundleSelected.textColor;
	}

    private void onCloseButtonPressed()
    {
    	logAnalytics("Closed");
       	// The hide animation is started before close destroys the object.
       	popUp.hide();
       	
       	close();
    }
    
    private void close(){
    	// Dispatching before removeAll lets the current listeners hear the close exactly once.
    	promotionClosed.dispatch();
    	promotionClosed.removeAll();
    	racquet = null;
    	shoe = null;
    	clothe = null;
    	// Destroy takes effect at the end of the frame, so code that runs after close in the same
    	// call can still read fields.
    	Destroy(gameObject);
    }
    
    private void OnBuyButtonPressed() 
	{
    	logAnalytics("Buy");
    	
		// Subscribing before the request means a result reported during purchaseItem still reaches
		// the callback.
		App.Instance().storeManager.purchaseStore.onItemPurchased.add(onPromotionBundlePurchaseCallback);
		App.Instance().storeManager.purchaseStore.purchaseItem(purcahseId);
    }
    
    private void onPromotionBundlePurchaseCallback(PurchaseManager.PurchaseState status, string IapId)
    {
    	// Unsubscribes first, so one buy press handles one result.
    	App.Instance().storeManager.purchaseStore.onItemPurchased.remove(onPromotionBundlePurchaseCallback);
		logAnalytics(status.ToString());
		
		if (status == PurchaseManager.PurchaseState.Success){
			// Must run before close, which nulls the static racquet and shoe that this reads.
			equipItemsOnPlayer();
			App.Instance().storeManager.achievementService.achievementComplete(@"com.garteno.sticktennistour.keeping");
			App.Instance().storeManager.achievementService.achievementComplete(@"com.garteno.sticktennistour.swag");
			close();
	        logPurchase(IapId);
		}else {
			logPurchaseFailed(IapId, status);
			if (status == PurchaseManager.PurchaseState.Failed) {
				// Each failure status has its own localized message; Cancelled shows nothing.
				App.Instance().messagePopup.show(StringsStore.Get("iapFailedError"));
			}else if (status == PurchaseManager.PurchaseState.Item_Not_Found) {
				App.Instance().messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
			}else if (status == PurchaseManager.PurchaseState.Error) {
				App.Instance().messagePopup.show(StringsStore.Get("iapInternalError"));
			} else if (status == PurchaseManager.PurchaseState.Item_already_purchased) {
				App.Instance().messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
			} else if (status == PurchaseManager.PurchaseState.Cancelled) {//do nothing on cancel
			}
		}
    }
    
    /// <summary>
    /// Only the racquet and shoe ids are written to the avatar. It is saved locally and then posted
    /// with syncRequired set.
    /// </summary>
    private void equipItemsOnPlayer()
    {
    	STAvatar avatar = App.Instance().storeManager.accountStore.retrievePlayerAvatar();
    	avatar.racquet = racquet.id;
    	avatar.shoes = shoe.id;
	    avatar.syncRequired = true;
    	App.Instance().storeManager.accountStore.savePlayerAvatar(avatar);
    	App.Instance().storeManager.avatarService.postAvatar(avatar);
    	Debug.Log(string.Format("Promotion bundle items equipped in player avatar. Racquet: {0} - Shoes: {1}", racquet.id, shoe.id));
    }
    
	public virtual void logPurchase(String inAppId){
		// Falls back to "Promotion" when no source view was given.
		String source = sourceView == null ? "Promotion" : sourceView;
        GAManager.logPurchase(source, "Promotion", inAppId);
    }
    
    public virtual void logPurchaseFailed(String IapId, PurchaseManager.PurchaseState status){
        GAManager.logPurchaseFailed("Promotion", IapId, status);
    }
    
    private static bool isFemale()
	{
		return App.Instance().storeManager.accountStore.playerAccount.female;
	}
    
    /// <summary>
    /// Saving is 100 − pack / (clothes + racquet + shoes) × 100, rounded and then cut down to a
    /// multiple of 5. With prices 2.99, 1.99 and 0.99 (total 5.97) and a pack at 3.99, that is
    /// 33.17, which rounds to 33 and becomes 30, so "SAVE 30%". Integer division truncates toward
    /// zero, so −7 becomes −5 and the offer stays hidden.
    /// </summary>
    private void computeSavingPercentage(PromotionName promotionPackName){
    	PurchaseManager pStore = App.Instance().storeManager.purchaseStore;
		double clothesPrice = pStore.getProductPrice(clotheId(promotionPackName));
		double racquetPrice = pStore.getProductPrice(racquetId(promotionPackName));
		double shoesPrice = pStore.getProductPrice(shoeId(promotionPackName));
		double promotionPackPrice = pStore.getProductPrice(purcahseId);
		
		double total = clothesPrice + racquetPrice + shoesPrice;
		int savingPercentage = Mathf.RoundToInt((float)(100 - (promotionPackPrice/total*100)));
		savingPercentage = (savingPercentage/5)*5;
		// When the saving is not positive the text keeps its old value, but specialOffer is hidden
		// below.
		if (savingPercentage > 0) savingsText.text = "SAVE "+ savingPercentage + "%";
		
		specialOffer.SetActive(savingPercentage > 0 ? true : false);
    }
    
    [Serializable]
	public class BundleColor
	{
		public PromotionName promotion;
		public Color textColor;
		public tk2dSprite logo;
		public tk2dSprite racquetLogo;
		public string packName;
		public string description;
		public string racquetName;
		public string shoeName;
		public string kitName;
		public string backgroundPrefab;
	}
}
