/*
 * Downloads a URL through a shared coroutine runner and reports the outcome through three signals.
 * complete carries the text or bytes, notChanged covers an empty body or a 304, and failed covers
 * everything else. download sends a GET with a Content-Language header, adds If-Modified-Since
 * when a time is given, and can write the body to the file path set on the instance.
 * loadFromCacheOrDownload reads an existing file through a file URL instead, and otherwise fetches
 * the URL and saves the result. finishDownload writes to, and logs, the url and file stored by the
 * latest call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Downloader
{
	public Signal1 complete;
	public Signal0 notChanged;
	public Signal0 failed;
	private string url;
	public string file;
	[NonSerialized]
	private static MonoBehaviour _runner;
	/// <summary>
	/// Created on first use and kept across scene loads; that first use also makes sure the
	/// directory at AppConfig.pngCachePath exists.
	/// </summary>
	private static MonoBehaviour runner
	{
		get
		{
			if (Downloader._runner == null)
			{
				Downloader._runner = new GameObject("Downloader").AddComponent<CoroutineRunner>();
				UnityEngine.Object.DontDestroyOnLoad(Downloader._runner);
				if (!Directory.Exists(AppConfig.pngCachePath))
				{
					Directory.CreateDirectory(AppConfig.pngCachePath);
				}
			}
			return Downloader._runner;
		}
	}

	public Downloader()
	{
		complete = new Signal1(typeof(UnityScript.Lang.Array));
		notChanged = new Signal0();
		failed = new Signal0();
	}

	public virtual void download(string url)
	{
		this.download(url, null, DateTime.MinValue, false);
	}

	public virtual void download(string url, string file, DateTime time, bool saveAsFile)
	{
		this.url = url;
		this.file = file;
		// Only a service that has finished initialising can block the request; before that,
		// downloads go ahead.
		if (NetAvailabiltyService.isInitialized() && !NetAvailabiltyService.isAvailable())
		{
			Debug.Log(string.Format("Ignoring download request since internet is not available. Url: {0} - File: {1}", url, file));
			App.Instance().netAvailabiltyService.checkIsNetworkReachable();
			this.failed.dispatch();
			return;
		}
		Debug.Log(string.Format("Download starting for url: {0}", url));
		Hashtable headers = new Hashtable();
		headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
		// DateTime.MinValue, as passed by the one-argument overload, means no conditional header
		// is sent.
		if (time.CompareTo(DateTime.MinValue) != 0)
		{
			headers.Add("If-Modified-Since", httpDate.mt(time));
		}
		try
		{
			Downloader.runner.StartCoroutine(this.sendGetRequest(url, headers, saveAsFile));
		}
		catch (Exception error)
		{
			this.downloadFailed();
			string errorString = error.ToString();
			// A not-modified error is only written to the debug log; other errors are also passed
			// to GAManager.logError.
			if (errorString != null && errorString.ToLower().IndexOf("not modified") >= 0)
			{
				Debug.Log("File not modified since last download, ignoring it: " + url);
			}
			else
			{
				GAManager.logError(url, null, errorString);
			}
		}
	}

	public virtual void loadFromCacheOrDownload(string file, string url)
	{
		this.file = file;
		this.url = url;
		try
		{
			Downloader.runner.StartCoroutine(this.sendGetRequestOrLoadFromCache(file, url));
		}
		catch (Exception ignored)
		{
			this.downloadFailed();
		}
	}

	public virtual IEnumerator sendGetRequestOrLoadFromCache(string file, string url)
	{
		WWW www = null;
		bool fromCache = false;
		// A cached file is dispatched as raw bytes without any status check. A fresh download goes
		// through finishDownload and is saved to the file path.
		if (File.Exists(file))
		{
			www = new WWW("file://" + file);
			fromCache = true;
		}
		else
		{
			Hashtable headers = new Hashtable();
			headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
			www = new WWW(url, null, headers);
			fromCache = false;
		}
		yield return www;
		if (www.isDone)
		{
			if (string.IsNullOrEmpty(www.error))
			{
				if (!fromCache)
				{
					this.finishDownload(www, true);
				}
				else
				{
					this.complete.dispatch(www.bytes);
				}
			}
			else
			{
				this.downloadFailed(www);
			}
		}
	}

	private IEnumerator sendGetRequest(string url, Hashtable headers, bool saveAsFile)
	{
		WWW www = new WWW(url, null, headers);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			this.finishDownload(www, saveAsFile);
		}
		else
		{
			this.downloadFailed(www);
		}
		www = null;
	}

	private void finishDownload(WWW wwwData, bool saveAsFile)
	{
		do
		{
		}
		while (!wwwData.isDone);
		// httpStatus has already dispatched notChanged or failed when it returns false, so this
		// branch only logs.
		if (!this.httpStatus(wwwData))
		{
			Debug.Log(string.Format("Download finished but ignored. url: {0}", url));
		}
		else if (!string.IsNullOrEmpty(wwwData.error))
		{
			this.failed.dispatch();
		}
		else
		{
			try
			{
				Debug.Log(string.Format("Download finished: {0}", url));
				// Saved downloads dispatch bytes after the old file is removed and rewritten;
				// other downloads dispatch the body text.
				if (saveAsFile)
				{
					try
					{
						File.Delete(this.file);
					}
					catch (Exception ignored)
					{
						Debug.Log(ignored);
					}
					File.WriteAllBytes(this.file, wwwData.bytes);
					this.complete.dispatch(wwwData.bytes);
				}
				else
				{
					this.complete.dispatch(wwwData.text);
				}
			}
			catch (Exception error)
			{
				Debug.LogError(error);
				this.failed.dispatch();
			}
		}
	}

	private void fileNotChanged()
	{
		Debug.Log("File not changed: " + url);
		this.notChanged.dispatch();
	}

	private void downloadFailed()
	{
		this.downloadFailed(null);
	}

	private void downloadFailed(WWW www)
	{
		this.failed.dispatch();
		// Errors are logged only when the network is reported available; failed is dispatched
		// either way.
		if (!NetAvailabiltyService.isAvailable())
		{
			return;
		}
		if (www != null)
		{
			if (this.getStatusCodeForWWW(www) == 304)
			{
				Debug.Log("File not modified status after download failed: " + www.url);
			}
			else
			{
				GAManager.logError(www.url, www.text, www.error);
			}
		}
	}

	private bool httpStatus(WWW www)
	{
		// An empty body counts as unchanged before any status is read.
		if (string.IsNullOrEmpty(www.text))
		{
			this.fileNotChanged();
			return false;
		}
		int statusCode = this.getStatusCodeForWWW(www);
		// -1 means there is no STATUS header, so the body is accepted.
		if (statusCode == -1 || statusCode == 200)
		{
			return true;
		}
		if (statusCode == 304)
		{
			this.fileNotChanged();
		}
		else
		{
			this.downloadFailed(www);
		}
		return false;
	}

	private int getStatusCodeForWWW(WWW www)
	{
		if (www == null)
		{
			return -1;
		}
		if (www.error != null && www.error.Contains("304"))
		{
			return 304;
		}
		if (www.responseHeaders == null || !www.responseHeaders.ContainsKey("STATUS"))
		{
			return -1;
		}
		// The status line is split on spaces, so HTTP/1.1 404 Not Found gives 404. A line without
		// a second token, or one that does not parse, gives 0, which httpStatus treats as a
		// failure.
		string[] statusArray = www.responseHeaders["STATUS"].Split(' ');
		int statusCode = 0;
		if (statusArray.Length > 1)
		{
			int.TryParse(statusArray[1], out statusCode);
		}
		return statusCode;
	}

	public virtual void dispose()
	{
		if (this.complete != null)
		{
			// Each signal is emptied of listeners before it is dropped.
			this.complete.removeAll();
			this.complete = null;
		}
		if (this.notChanged != null)
		{
			this.notChanged.removeAll();
			this.notChanged = null;
		}
		if (this.failed != null)
		{
			this.failed.removeAll();
			this.failed = null;
		}
	}
}
