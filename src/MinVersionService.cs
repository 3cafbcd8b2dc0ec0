/*
 * Downloads a JSON array of minimum-version entries and stores the key/value pairs from the
 * "minVersion" object of the first entry whose "store" is "google". Only one download runs at a
 * time: a non-null minVersionsRequest blocks new calls. Each outcome removes the listeners, then
 * clears the request. A loaded or unchanged result dispatches minVersionsDownloadComplete; a
 * failure dispatches minVersionsDownloadFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using SimpleJSON;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MinVersionService
{
	
	private MinVersionStore store;
	
	public Signal0 minVersionsDownloadComplete;
	
	public Signal0 minVersionsDownloadFailed;
	
	private Downloader minVersionsRequest;
	
	public MinVersionService(MinVersionStore store)
	{
		this.minVersionsDownloadComplete = new Signal0();
		this.minVersionsDownloadFailed = new Signal0();
		
		this.store = store;
		this.minVersionsRequest = null;
	}
	
	private static string minVersionsUrl { get { return Boo.Lang.Runtime.RuntimeServices.op_Addition(AppConfig.staticConfigsDomain(), "minVersions.json"); } }
	
	/// <summary>
	/// Does nothing while a request is in flight; callers must listen to the signals rather than
	/// expect a second download.
	/// </summary>
	public virtual void getMinVersionDetails()
	{
		if (this.minVersionsRequest != null)
		{
			return;
		}
		this.minVersionsRequest = new Downloader();
		this.minVersionsRequest.complete.add(new CompilerGenerated.StringCallable(minVersionsLoaded));
		this.minVersionsRequest.notChanged.add(new CompilerGenerated.VoidCallable(minVersionsNotChanged));
		this.minVersionsRequest.failed.add(new CompilerGenerated.VoidCallable(minVersionsLoadFailed));
		this.minVersionsRequest.download(MinVersionService.minVersionsUrl);
	}
	
	/// <summary>
	/// The store is cleared and refilled only when an array and a google entry were both found;
	/// otherwise it keeps its old values. Complete is dispatched even when parsing finds nothing.
	/// </summary>
	private void minVersionsLoaded(string minVersionsDetails)
	{
		this.removeListeners();
		JSONArray minVersionsJsonArray = SimpleJSON.JSON.Parse(minVersionsDetails) as JSONArray;
		JSONClass minVersionsJson = null;
		JSONClass minVersionJson = null;
		if (minVersionsJsonArray != null)
		{
			try
			{
				System.Collections.IEnumerator entries = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(minVersionsJsonArray);
				while (entries.MoveNext())
				{
					object current = entries.Current;
					minVersionJson = ((JSONClass) ((current is JSONClass) ? current : Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(JSONClass))));
					string tmpStore = (string) minVersionJson["store"];
					UnityScript.Lang.UnityRuntimeServices.Update(entries, minVersionJson);
					if (tmpStore == "google")
					{
						minVersionsJson = ((JSONClass) minVersionJson["minVersion"]);
						UnityScript.Lang.UnityRuntimeServices.Update(entries, minVersionJson);
						break;
					}
				}
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogError(e);
				GAManager.logError(e.ToString());
			}
		}
		if (minVersionsJsonArray != null && minVersionsJson != null)
		{
			this.store.clear();
			System.Collections.IEnumerator versions = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(minVersionsJson);
			while (versions.MoveNext())
			{
				System.Collections.Generic.KeyValuePair<string, JSONNode> item = (System.Collections.Generic.KeyValuePair<string, JSONNode>) versions.Current;
				this.store.store(item.Key, ((string) item.Value));
				UnityScript.Lang.UnityRuntimeServices.Update(versions, item);
			}
		}
		this.minVersionsRequest = null;
		this.minVersionsDownloadComplete.dispatch();
	}
	
	/// <summary>
	/// Not-changed leaves the store as it is but still counts as complete.
	/// </summary>
	private void minVersionsNotChanged()
	{
		this.removeListeners();
		this.minVersionsRequest = null;
		this.minVersionsDownloadComplete.dispatch();
	}
	
	private void minVersionsLoadFailed()
	{
		this.removeListeners();
		this.minVersionsRequest = null;
		this.minVersionsDownloadFailed.dispatch();
	}
	
	/// <summary>
	/// Must run before minVersionsRequest is set to null; once it is null, this returns without
	/// removing anything.
	/// </summary>
	private void removeListeners()
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.minVersionsRequest, null))
		{
			return;
		}
		this.minVersionsRequest.complete.remove(new CompilerGenerated.StringCallable(minVersionsLoaded));
		this.minVersionsRequest.failed.remove(new CompilerGenerated.VoidCallable(minVersionsLoadFailed));
		this.minVersionsRequest.notChanged.remove(new CompilerGenerated.VoidCallable(minVersionsNotChanged));
	}
	
	/// <summary>
	/// Nulls both signals and the store after removing their listeners, so this service cannot be
	/// used again after dispose.
	/// </summary>
	public virtual void dispose()
	{
		this.removeListeners();
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.minVersionsDownloadComplete, null))
		{
			this.minVersionsDownloadComplete.removeAll();
			this.minVersionsDownloadComplete = null;
		}
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.minVersionsDownloadFailed, null))
		{
			this.minVersionsDownloadFailed.removeAll();
			this.minVersionsDownloadFailed = null;
		}
		this.store = null;
	}
}
