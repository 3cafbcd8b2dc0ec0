/*
 * Runs a full-screen fade through black, with a logo, between two views, and keeps one instance
 * that survives scene loads. transit starts the start coroutine. That coroutine fades a tagged
 * background sprite and the logo to opaque, waits for the caller-supplied midPoint coroutine,
 * dispatches newViewPrepared with the target view name, fades back to transparent, then runs
 * complete and cleans up. The showing flag blocks a second transit until wrapUp clears it, and the
 * collider is enabled only for that span. When isSideMenuTransition is set, both fade loops are
 * skipped, so the sprite and logo stay at alpha zero while midPoint and the dispatch still run.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BlackFadeTransition : MonoBehaviour {
    [System.NonSerialized]
    static public bool isSideMenuTransition = false;
    
	double transitionTime;
	double defaultTransitionTime = (double)0.2f;
	
	private GameObject blackGo;
	private GameObject backGo;
	private SpriteRenderer blackSp;
	private Color black = new Color (0, 0, 0, 0);
	public IEnumerator begin;
	public IEnumerator midPoint;
	public IEnumerator complete;
	
	// this one for logo fade
	private tk2dSprite logo;
	private GameObject logoGo;
	
	private BoxCollider boxCollider;
	public float scale = 2500;    

	public Signal1 newViewPrepared = new Signal1(typeof(ViewContainer));
	public string toViewName;
	
	[System.NonSerialized]
	static BlackFadeTransition instance;

	private bool showing;

    /// <summary>
    /// Returns the cached instance, else one found in the scene, else a new object at z -250
    /// carrying a disabled 200 by 200 box collider. AddComponent runs Awake at once, which already
    /// sets instance to the new component.
    /// </summary>
    public static BlackFadeTransition Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BlackFadeTransition)) as BlackFadeTransition;
			if (instance == null)
			{								
				var blackTransitionGo 	= new GameObject("BlackFadeTransition");
				blackTransitionGo.transform.localPosition = new Vector3(blackTransitionGo.transform.localPosition.x, blackTransitionGo.transform.localPosition.y, -250);
				instance 				= blackTransitionGo.AddComponent<BlackFadeTransition>();	
				// add collider
				instance.boxCollider    = blackTransitionGo.AddComponent<BoxCollider>();
				instance.boxCollider.size = new Vector3(200, instance.boxCollider.size.y, instance.boxCollider.size.z);
				instance.boxCollider.size = new Vector3(instance.boxCollider.size.x, 200, instance.boxCollider.size.z);
				instance.boxCollider.enabled = false;
			}
		}
		return instance;
	}
	
	public virtual void Awake()
	{
		// The first instance to wake becomes the shared one; any later one destroys its own object
		// and returns before creating a Logo child.
		if (instance == null)
		{
			instance = this;

			if (instance.transform.childCount != 0)
				Debug.LogError("You should not attach anything to the BlackFadeTransition object. " +
					"The BlackFadeTransition will not get destroyed between scene switches and any children will persist as well.");
			
			if (Application.isPlaying)
				DontDestroyOnLoad(this.gameObject);
		}
		else if (instance != this)
		{
			Debug.Log("Discarding unnecessary BlackFadeTransition instance.");
			Destroy(this.gameObject);
			return;
		}

		// create logoGO
		logoGo = new GameObject("Logo");
		logoGo.transform.SetParent(this.gameObject.transform, false);
	}
	
	// first step of transition: transition the in game background to black
	public virtual void transit(string fromView, string toView)
	{
        if(showing)
        {
            Debug.Log("Transition in progress. Ignoring duplicate call.");
            return;
        }
        showing = true;

		toViewName = toView; // save the view name for later use

		// The prefab copy is kept across scene loads until wrapUp destroys it.
		blackGo = (GameObject)Instantiate(Resources.Load("FadeTransition"));
		DontDestroyOnLoad(blackGo);
		if (blackGo != null)
			Debug.Log("success with prefab location!");

		backGo = GameObject.FindWithTag("transition");
		if (backGo != null)
			Debug.Log("success with transition background located!");
		
		blackSp = backGo.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		if (blackSp != null)
			Debug.Log("success with SpriteRenderer location!");
		
		// Color is a struct, so black is a copy: every change made to it below is written back to
		// blackSp.color to take effect.
		black = blackSp.color;
		if (black != null)
			Debug.Log("success with Color location!");

		logo = BitmapSprite.AddSprite("SpriteCollections/UIShared", "10_logo", logoGo, 1f);
		logo.transform.localPosition = new Vector3(0, 0, -51);

		StartCoroutine(start());
	}

	public virtual void Update()
	{
	}
	
	/// <summary>
	/// Order matters here: begin1 resets alpha before the fade-in, midPoint must finish before
	/// begin2 announces the new view, and wrapUp runs only after the fade-out.
	/// </summary>
	IEnumerator start()
	{
		StartCoroutine(begin1());
		yield return null;

        if(!isSideMenuTransition)
        {
            yield return StartCoroutine(update1());
            finish1();
        }
		yield return null;

		yield return StartCoroutine(midPoint);
        begin2();
		yield return null;

        if(!isSideMenuTransition)
        {
            yield return StartCoroutine(update2());
            finish2();
		}
		yield return null;
	    StartCoroutine(wrapUp());
	}

	/// <summary>
	/// Has no yield, so its body runs as soon as start calls it, before the first frame wait, and
	/// the empty enumerator it returns ends at once; wrapUp works the same way.
	/// </summary>
	IEnumerator begin1()
	{
		// An instance placed in the scene got no collider from Instance(): it takes its own or a new one.
		if (boxCollider == null)
			boxCollider = GetComponent<BoxCollider>();
		if (boxCollider == null)
			boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.enabled = true;
		
		if (begin != null)
			StartCoroutine(begin);

		transitionTime = defaultTransitionTime;
	
		logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 0); //logo alpha is 0
	
		// alpha is 0, image is transparent
			
		black.a = 0;
		blackSp.color = black;

		return EmptyEnumerator();
	}

	IEnumerator EmptyEnumerator()
	{
		yield break;
	}
	
	IEnumerator update1()
	{
		yield return null;
		// Counts down from 0.2 seconds: after a 0.05 second frame transitionTime is 0.15 and alpha
		// is 1 - 0.15 / 0.2 = 0.25. The last frame can push transitionTime below zero, so finish1
		// then sets alpha to exactly 1.
		while (transitionTime > 0)
		{
			transitionTime 	-= Time.deltaTime;
			logo.color 		 = new Color(logo.color.r, logo.color.g, logo.color.b, (float)(1 - transitionTime / defaultTransitionTime));
			black.a 		 = (float)(1 - transitionTime / defaultTransitionTime);
			blackSp.color 	 = black;
			
			yield return null;
		}
	}

	void finish1()
	{
		logo.color 		= new Color(logo.color.r, logo.color.g, logo.color.b, 1); // set alpha
		black.a 		= 1;
		blackSp.color 	= black;
		
		Debug.Log("<color=lime>Fade Complete 1 </color>");
	}
	
	IEnumerator midPointReached()
	{
		//run something half way
		yield return midPoint;
	}

	public virtual void updateScale(float scale)
	{
		this.scale = scale;
	}
	
	/// <summary>
	/// Dispatches the saved target view name after the fade-in and midPoint, then restarts the
	/// countdown for update2.
	/// </summary>
	void begin2()
	{
		// dispatch 
		newViewPrepared.dispatch(toViewName);
		
		transitionTime = defaultTransitionTime;
	}

	IEnumerator update2()
	{
		yield return null;
		// Mirror of update1: alpha is transitionTime / 0.2, so it falls from 1 toward 0, and
		// finish2 pins it to 0.
		while (transitionTime > 0)
		{
			transitionTime 	-= Time.deltaTime;
			logo.color 		 = new Color(logo.color.r, logo.color.g, logo.color.b,       (float)(transitionTime / defaultTransitionTime));
			black.a 		 = (float)(transitionTime / defaultTransitionTime);
			blackSp.color 	 = black;
			
			yield return null;
		}
	}
		
	void finish2()
	{
		logo.color 		= new Color(logo.color.r, logo.color.g, logo.color.b, 0); //set alpha
		transitionTime 	= 0;
		black.a 		= 0;
		blackSp.color 	= black;
		
		Debug.Log("<color=lime>Fade Complete 2 </color>");
	}
	
	IEnumerator wrapUp()
	{
		// complete is advanced one step rather than started as a coroutine, so only its code up to
		// its first yield runs.
		complete.MoveNext();
		boxCollider.enabled = false;

		Debug.Log("<color=lime>Done! </color>");
		Destroy(blackGo); // destroy fade transition go
        showing = false;
		return EmptyEnumerator();	
	}
}
