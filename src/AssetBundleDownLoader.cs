using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Static-only loader: every bundle URL shares one cache, one request table and one signal per URL,
/// so all callers see the same load.
/// </summary>
[Serializable]
public class AssetBundleDownLoader
{
	[NonSerialized]
	private static MonoBehaviour _runner;

	[NonSerialized]
	private static Dictionary<String, IEnumerator> requests = new Dictionary<String, IEnumerator>();

	/// <summary>
	/// Only one download's progress is tracked here; a later request replaces this reference while
	/// an earlier one is still running.
	/// </summary>
	[NonSerialized]
	private static WWW www;

	[NonSerialized]
	private static Dictionary<String, Signal1> signals = new Dictionary<String, Signal1>();

	[NonSerialized]
	private static Dictionary<String, AssetBundle> cache = new Dictionary<String, AssetBundle>();

	/// <summary>
	/// Holds the keys of bundles that were served from the bundled standard court instead of their
	/// own URL.
	/// </summary>
	[NonSerialized]
	private static List<String> cacheStandardBundles = new List<String>();

	[NonSerialized]
	public static String standardCourtOriginalVenueName = "cincinnati";

	[NonSerialized]
	private static String standardCourtVenueName = "standardcourt";

	[NonSerialized]
	private static String standardCourtFileName2x = (standardCourtVenueName + "@2x.unity3d");

	[NonSerialized]
	private static String standardCourtFileName4x = (standardCourtVenueName + "@4x.unity3d");

	/// <summary>
	/// Cleared after the standard bundle itself fails once, so later failures dispatch null instead
	/// of retrying the fallback.
	/// </summary>
	[NonSerialized]
	private static bool standardAssetAvailable = true;

	[NonSerialized]
	private static String assetBundlesFolder = "assetBundles";

	// #region Forcing Error Variable

	[NonSerialized]
	private static bool forceErrorOnEditor = false;

	// #endregion

	public static MonoBehaviour runner() {
		// Created lazily and kept across scene loads so coroutines started here are not stopped by
		// a scene change.
		if ( _runner == null ) {
			_runner = new GameObject( "AssetBundleDownloader" ).AddComponent<CoroutineRunner>();
			GameObject.DontDestroyOnLoad( _runner );
		}
		return _runner;
	}
	
	public static Signal1 onBundleLoaded( String url ) {
		// One signal per URL, created on first ask, so listeners can subscribe before load is
		// called.
		if ( !signals.ContainsKey( url ) ) signals.Add( url, new Signal1( typeof(AssetBundle) ) );
		return signals[url];
	}

	public static bool isStandardBundle( String url ) {
		// The plain standard court name always counts as a standard bundle, even before any
		// fallback has loaded.
		if (!cacheStandardBundles.Contains(standardCourtVenueName))
			cacheStandardBundles.Add(standardCourtVenueName);

		return cacheStandardBundles.Contains( url );
	}
	
	public static bool exists( String url ) {
		// Version 0 matches the version passed to LoadFromCacheOrDownload, so this reports whether
		// that exact cached copy exists.
		return Caching.IsVersionCached( url, 0 );
	}

	public static void load( String url ) {
		// A bundle already in memory is dispatched at once, without starting a new request.
		if ( cache.ContainsKey( url ) ) { 
			onBundleLoaded( url ).dispatch( cache[url] );
			return;
		}
		
		// A second load for a URL already in flight returns without queuing anything; its
		// listeners are served by the running request's dispatch.
		if ( requests.ContainsKey( url ) ) return;

		// Offline with no cached copy and a remote URL, the standard court is loaded straight away
		// instead of attempting the download.
		if (!NetAvailabiltyService.isAvailable() && !exists(url) && !isLocalUrl(url))
		{
			// Held in requests like a download, so a repeated offline load of the same URL waits for
			// this fallback instead of starting its own.
			requests.Add( url, null );
			loadStandardAssetBundle(url);
		}
		else
		{
	        IEnumerator request = assetBundleRequest(url, url);
			requests.Add( url, request );
			runner().StartCoroutine( request );
		}	
	}
	
	public static void unload( String url ) {
		if ( !signals.ContainsKey( url ) || signals[url].numListeners == 0 ) {
			signals.Remove( url );
			if ( cache.ContainsKey( url ) ) {
				if ( cache[url] != null ) cache[url].Unload( false );
				cache.Remove( url );
			}

			if (cacheStandardBundles.Contains(url))
				cacheStandardBundles.Remove(url);
		}
	}
	
	public static float getCurrentDownloadProgress() {
		return www == null ? 0 : www.progress;
	}

	private static String getStreamingAssetPathForFile(String fileName)
	{
		String assetBundlePath = Path.Combine(Application.streamingAssetsPath, Path.Combine(assetBundlesFolder, fileName));

		if (!assetBundlePath.Contains("://"))
		{
			assetBundlePath = "file://" + assetBundlePath;
		}	

		return assetBundlePath;
	}

	private static bool isLocalUrl(String url)
	{
		bool isLocal = url.StartsWith("file://");
		
		if (!isLocal)
		{
			isLocal = url.StartsWith("jar://");
		}

		return isLocal;		
	}

	private static void loadStandardAssetBundle(String url)
	{
		// Picks the 4x or 2x standard file from whether the requested URL contains "4x"; any other
		// URL gets the 2x file.
		String assetBundlePath = getStreamingAssetPathForFile(url.Contains("4x") ? standardCourtFileName4x : standardCourtFileName2x);

		IEnumerator request = assetBundleRequest(url, assetBundlePath);
		
		runner().StartCoroutine( request );
	}

	private static IEnumerator assetBundleRequest( String url, String realUrl ) {
		while ( !Caching.ready ) yield return 0;
		bool downloadInterrupted = false;
		// Makes life easier for the client (doesn't need to pass the diffrent urls)
		// When trying to acces the standard assetbundle this parameter is the assetBundleName
		// While on the normal flow it is the AssetBundle full url
		bool isStandardBundle = url != realUrl;
		
		// Logs the asset bundle downloud progress from cache or now
		// Do not log intern bundles
		bool cached = ( exists( url ) || isStandardBundle || isLocalUrl(realUrl) );
		
		// The AssetBundle item has a shared internal reference count.
	    // This means that instantiated objects stay around as long as
	    // the AssetBundle is loaded or at least one instantiated object
	    // remains alive.
	    // You can therefore follow the pattern below:
    	// 1) Load an asset bundle from disk or memory.
    	// 2) Load assets that you need from the bundle.
    	// 3) Dispose of the AssetBundle. 
        // Each load watches its own download; the shared one only reports the latest's progress.
        WWW www = WWW.LoadFromCacheOrDownload( realUrl, 0 );
        AssetBundleDownLoader.www = www;
        // Send Asset Bundle Start Log
        
        if ( isStandardBundle ) GAManager.logAssetBundleLoaderStandard("Start");
        else if ( !cached ) GAManager.logAssetBundleLoader("Start");
				
		// Only uncached remote downloads are cut short when the network drops; cached, standard
		// and local loads run until done or error.
		while ( !www.isDone && www.error == null && !downloadInterrupted ) {
	
			if (!cached && !NetAvailabiltyService.isAvailable())
			{
				downloadInterrupted = true;
				break;
			}

			yield return null;
		}
		
		String key = url;
		if ( downloadInterrupted || www.error != null || !www.isDone ) {
			Debug.LogWarning( "Error while downloading asset bundle: " + www.error + " - downloadInterrupted: "+downloadInterrupted + " - www.isDone: " + www.isDone);
			if ( isStandardBundle ) GAManager.logAssetBundleLoaderStandard("Failed");
			else if ( !cached ) GAManager.logAssetBundleLoader("Failed");
			App.Instance().netAvailabiltyService.checkIsNetworkReachable();
			
			
			// A failed normal download is retried once with the standard court; the fallback
			// coroutine does the dispatch and cleanup, so this one ends early without dispatching.
			if (!isStandardBundle)
			{
				if (standardAssetAvailable)
				{
					if ( AssetBundleDownLoader.www == www ) AssetBundleDownLoader.www = null;
					www.Dispose();
					
					loadStandardAssetBundle(url);
					// requests still holds this URL here, so later load calls for it return early
					// without a new attempt.
					yield break;
				}
			}
			else
			{
				Debug.LogError("Error trying to get standard asset bundle. Will ignore the next tries.");
				standardAssetAvailable = false;
			}
			
			// Listeners get null when both the download and the fallback have failed, or when the
			// fallback is already disabled.
			onBundleLoaded(url).dispatch( null );
		} else {
			if ( isStandardBundle ) GAManager.logAssetBundleLoaderStandard("Success");
			else if ( !cached ) GAManager.logAssetBundleLoader("Success");
			
			// Add throws if the key is already cached; the requests guard in load keeps the normal
			// path from loading the same URL twice.
			cache.Add( key, www.assetBundle );

			if (isStandardBundle)
			{
				if (!cacheStandardBundles.Contains(key))
					cacheStandardBundles.Add(key);
			}

			onBundleLoaded( url ).dispatch( www.assetBundle );
			// Right after dispatch, a URL with no remaining listeners is evicted and its bundle
			// unloaded, keeping loaded objects but freeing the bundle.
			unload( url );
		}

		if ( AssetBundleDownLoader.www == www ) AssetBundleDownLoader.www = null;
		www.Dispose ();
		// Removed last so load keeps refusing duplicates until the coroutine has fully finished.
		requests.Remove( key );
	}
	
}
