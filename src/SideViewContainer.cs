/*
 * Base for views shown beside the menu sidebar. Awake resets state, finds the character model and
 * calls prepare, which looks up the app and sidebar. Each enable calls start and, unless
 * runBasicAnimation is turned off, tweens the view to animatedPosition. Each disable calls stop,
 * but only once start has run. Purchase logging adds the sidebar's analytics key.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SideViewContainer : MonoBehaviour
{
	public Hashtable viewData;
	protected App app;
	protected MenuSideBar menuSideBar;
	protected CharacterModel character;
	protected bool runBasicAnimation;
	
	/// <summary>
	/// Local target for the enable tween; zero unless a subclass sets it.
	/// </summary>
	protected Vector3 animatedPosition;
	
	/// <summary>
	/// Set once start has run so OnDisable skips stop if start never ran.
	/// </summary>
	private bool startCalled;
	
	public SideViewContainer()
	{
		animatedPosition = Vector3.zero;
	}
	
	public virtual void Awake()
	{
		viewData = null;
		runBasicAnimation = true;
		startCalled = false;
		
		// Takes the first CharacterModel under the named object; an empty result throws on index
		// 0.
		character = GameObject.Find("CharacterTransform").GetComponentsInChildren<CharacterModel>()[0];

		prepare();
	}
	
	public virtual void OnEnable()
	{
		start();
		startCalled = true;		

		if(runBasicAnimation)
			animateObject();	
	}
	
	public virtual void OnDisable()
	{
		if(startCalled)
			stop();
	}
	
	public virtual void prepare()
	{
		app = App.Instance();
		menuSideBar = UnityEngine.Object.FindObjectOfType(typeof(MenuSideBar)) as MenuSideBar;
	}
	
	public virtual void start(){}
	
	public virtual void stop(){}
	
	public virtual void dispose(){}
	
	public virtual void logPurchase(string purchasedItemType, string inAppId)
	{
		// -1 stands for no value given.
		logPurchase(purchasedItemType, inAppId, -1f);
	}
	
	public virtual void logPurchase(string purchasedItemType, string inAppId, float value)
	{
		GAManager.logPurchase(menuSideBar.getGAKey(), purchasedItemType, inAppId, value);
	}
	
	public virtual void logPurchaseFailed(string purchasedItemType, string IapId, PurchaseManager.PurchaseState status)
	{
		GAManager.logPurchaseFailed(purchasedItemType, IapId, status);
	}
	
	/// <summary>
	/// onCompleteCallback names a method that iTween calls on this object after the move.
	/// </summary>
	protected virtual void animateOutOfSidebar(int xPos, string onCompleteCallback)
	{
		iTween.MoveTo(gameObject,
		              iTween.Hash("x",xPos,
		                          "time",MenuSideBar.animationDuration,
		                          "delay",MenuSideBar.animationDelay,
		                          "islocal",true,
		                          "oncompletetarget", gameObject,
		                          "oncomplete",onCompleteCallback,
		                          "easetype","linear",
		                          "looptype","none"));
	}
	
	protected virtual void animateObject()
	{
		iTween.MoveTo(gameObject,
		              iTween.Hash("position",animatedPosition,
		                          "time",MenuSideBar.animationDuration,
		                          "delay",MenuSideBar.animationDelay,
		                          "islocal",true,
		                          "easetype","linear",
		                          "looptype","none"));
	}
}
