using System;
using System.Collections;

using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Wraps one XML fetch and reports it through exactly one of complete, notChanged or failed,
/// guarded by done so a late callback cannot fire a second signal.
/// </summary>
[Serializable]
public class XmlRequest {
    public Signal1 complete;
    public Signal0 notChanged;
    public Signal0 failed;

    public bool done;

    public XmlRequest()
    {
        complete = new Signal1(typeof(Boo.Lang.Hash));
        notChanged = new Signal0();
        failed = new Signal0();
    }

    public virtual void load(string url, string method)
    {
    }

    public virtual void load(string url, string method, DateTime time)
    {
        done = false;
        Hashtable headers = new Hashtable();
        headers["User-Agent"] = "StickTennis " + AppConfig.platform + " " + "2.1.1";
        headers["Accept"] = "application/xml,text/xml";
        // The default value means no cached copy, so a full download with no conditional header.
        if (time.CompareTo(default(DateTime)) != 0)
            headers["If-Modified-Since"] = httpDate.mt(time);
        SSDownloadManager.Instance().Download(url, finishLoad, headers);
    }

    void finishLoad(WWW www)
    {
        httpStatus(www);
        // Ignores the download once a status check has already settled the request as not changed
        // or failed.
        if (!done)
        {
            done = true;
            // An empty body still counts as completion and dispatches null, so listeners of
            // complete must handle a null hash.
            if (!string.IsNullOrEmpty(www.data))
            {
                try
                {
                    XMLParser parser = new XMLParser();
                    Boo.Lang.Hash hash = parser.Parse(www.data);
                    complete.dispatch(hash);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    failed.dispatch();
                }
            }
            else
            {
                complete.dispatch(null);
            }
        }
    }

    void httpStatus(WWW www)
    {
        // The STATUS header holds the status line, such as "HTTP/1.1 304 Not Modified", so the
        // code sits in the second space-separated field; a missing header or field leaves statusCode at
        // 0 and counts as a failure.
        string[] statusFields = (www.responseHeaders.ContainsKey("STATUS") ? www.responseHeaders["STATUS"] : string.Empty).Split(' ');
        int statusCode = 0;
        if (statusFields.Length > 1)
            int.TryParse(statusFields[1], out statusCode);
        if (statusCode == 304)
            fileNotChanged();
        else if (statusCode < 200 || statusCode >= 300)
            loadFailed(www);
    }

    void fileNotChanged()
    {
        done = true;
        notChanged.dispatch();
    }

    void loadFailed(WWW www)
    {
        if (!done)
        {
            done = true;
            failed.dispatch();
        }
    }
}
