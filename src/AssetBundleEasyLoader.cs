/*
 * Lets a scene object request an asset bundle by url through the shared downloader, with the
 * request started from the inspector while in the editor.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleEasyLoader : MonoBehaviour
{
	public String url = null;

	public bool loadNow = false;

	public virtual void Update () {
		if ( loadNow && Application.isEditor && !String.IsNullOrEmpty( url ) ) {
			load( url );
			// Reset so the request fires once rather than on every frame.
			loadNow = false;
		}
	}

	public virtual void load( object assetUrl ) {
		AssetBundleDownLoader.onBundleLoaded( this.url ).add( onLoaded );
		AssetBundleDownLoader.load( this.url );
	}

	private void onLoaded( AssetBundle bundle ) {
		
	}

	public virtual void Start () {

	}
}
