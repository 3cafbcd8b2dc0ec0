/*
 * Looks up translated strings by id in one SQLite file per language, keeping one connection for
 * the current language and one for the fallback, which is the first entry of availableLanguages. A
 * lookup tries the current file, then the fallback, then returns the id itself.
 * downloadLanguageIfDue fetches a newer file at most once per period per language through
 * Downloader callbacks. After the current language's download ends, the fallback's download is
 * chained. initialise must run before lookups, and a finished download reopens both connections.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using Mono.Data.SqliteClient;
using System;
using System.Data;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StringsStoreSqlite : StringsStore
{
    /// <summary>
    /// Added to the stored last-download value and compared with timestamp.now(). For example, a
    /// last download of 1000 allows the next check only once now exceeds 87400.
    /// </summary>
    [NonSerialized]
    public static readonly int languageDbUpdatePeriod = 86400;

    protected SqliteDatabase connection;

    protected SqliteDatabase connectionFallback;

    private SettingsStore settingsStore;

    private string currentLanguage;

    private Downloader downloader;

    /// <summary>
    /// Set by the no-argument downloadLanguageIfDue. It tells finishDownload which file to replace
    /// and tells removeDownloadListeners to chain the fallback download.
    /// </summary>
    private bool downloadingCurrent;

    public StringsStoreSqlite(SettingsStore settingsStore) : base()
    {
        this.currentLanguage = string.Empty;
        this.settingsStore = settingsStore;
    }

    public override string retrieve(string id)
    {
        return this.retrieve(id, this.connection);
    }

    /// <summary>
    /// Missing rows fall through to connectionFallback once; the conn != connectionFallback test
    /// stops a second hop. Any exception, including a null connection before initialise, is logged
    /// and the id is returned unchanged.
    /// </summary>
    private string retrieve(string id, SqliteDatabase conn)
    {
        try
        {
            string query = "SELECT value FROM strings WHERE id='" + escapeSql(id) + "'";
            DataTable dataTable = conn.ExecuteQuery(query);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                if (this.connectionFallback != null && conn != this.connectionFallback)
                {
                    return this.retrieve(id, this.connectionFallback);
                }
                return id;
            }
            object obj = dataTable.Rows[0][dataTable.Columns[0]];
            if (!(obj is string))
            {
                obj = (string)RuntimeServices.Coerce(obj, typeof(string));
            }
            return (string)obj;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            GAManager.logError(ex.ToString());
        }
        Debug.LogWarning("Error ocurred when getting the translation for key: " + id);
        return id;
    }

    public virtual void downloadLanguageIfDue()
    {
        this.downloadingCurrent = true;
        this.downloadLanguageIfDue(this.currentLanguage);
    }

    /// <summary>
    /// The new timestamp is stored before the download starts, so a failed or unchanged download is
    /// not retried until the period passes again. The previous download time is passed to
    /// Downloader as the last-modified time. The file is fetched to a temporary path,
    /// language-temp.strings.db.
    /// </summary>
    public virtual void downloadLanguageIfDue(string language)
    {
        uint lastDownload = (uint)this.settingsStore.retrieve("languageDownloaded" + language);
        uint now = timestamp.now();
        if (now > (long)lastDownload + StringsStoreSqlite.languageDbUpdatePeriod)
        {
            Debug.Log("Will check for new language file. Language: " + language);
            this.settingsStore.store("languageDownloaded" + language, (double)timestamp.forDate(DateTime.UtcNow));
            DateTime lastModified = timestamp.unixTimeStampToDateTime(lastDownload);
            this.downloader = new Downloader();
            this.downloader.complete.@add(new CompilerGenerated.BytesCallable(this.finishDownload));
            this.downloader.notChanged.@add(new CompilerGenerated.VoidCallable(this.downloadNotChanged));
            this.downloader.failed.@add(new CompilerGenerated.VoidCallable(this.downloadFailed));
            this.downloader.download(AppConfig.staticConfigsDomain() + "languages/" + language + ".db", STCommon.connectionString + language + "-temp." + "strings.db", lastModified, true);
        }
    }

    /// <summary>
    /// Detaches all three callbacks and drops the downloader. If the current language was just
    /// handled and differs from the fallback, the flag is cleared and the fallback check starts.
    /// Clearing the flag makes the chain run only once.
    /// </summary>
    private void removeDownloadListeners()
    {
        this.downloader.complete.@remove(new CompilerGenerated.BytesCallable(this.finishDownload));
        this.downloader.notChanged.@remove(new CompilerGenerated.VoidCallable(this.downloadNotChanged));
        this.downloader.failed.@remove(new CompilerGenerated.VoidCallable(this.downloadFailed));
        this.downloader = null;
        if (this.downloadingCurrent && this.currentLanguage != this.getFallbackLanguage())
        {
            this.downloadingCurrent = false;
            this.downloadLanguageIfDue(this.getFallbackLanguage());
        }
    }

    private void finishDownload(byte[] bytes)
    {
        string file = this.downloader.file;
        if (!STUtils.IsDatabaseIntegrityOk(file))
        {
            try
            {
                System.IO.File.Delete(file);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
            }
            this.removeDownloadListeners();
        }
        else
        {
            // This must be read before removeDownloadListeners runs, because that call clears
            // downloadingCurrent.
            string language = (!this.downloadingCurrent) ? this.getFallbackLanguage() : this.currentLanguage;
            string destFileName = STCommon.connectionString + language + ".db";
            try
            {
                // Overwrites the live language file and then removes the temp file. dispose and
                // init follow so that the connections reopen on the new file.
                System.IO.File.Copy(file, destFileName, true);
                System.IO.File.Delete(file);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
                GAManager.logError(ex.ToString());
            }
            this.dispose();
            this.init();
            this.removeDownloadListeners();
        }
    }

    private void downloadNotChanged()
    {
        this.removeDownloadListeners();
    }

    private void downloadFailed()
    {
        this.removeDownloadListeners();
    }

    /// <summary>
    /// When the current language is the fallback, connectionFallback is not opened and stays null,
    /// so lookups return the id directly on a miss.
    /// </summary>
    private void init()
    {
        string dbFile = STCommon.connectionString + this.currentLanguage + ".db";
        this.connection = new SqliteDatabase();
        this.connection.Open(dbFile);
        if (this.currentLanguage != this.getFallbackLanguage())
        {
            dbFile = STCommon.connectionString + this.getFallbackLanguage() + ".db";
            this.connectionFallback = new SqliteDatabase();
            this.connectionFallback.Open(dbFile);
        }
    }

    /// <summary>
    /// Closes any open connections before switching to the language App currently selects.
    /// </summary>
    public virtual void initialise()
    {
        this.dispose();
        this.currentLanguage = this.getLanguage();
        this.init();
    }

    /// <summary>
    /// Deletes each language file and calls DBScript.DBCopy with the same file name. It then resets
    /// both download stamps to a fixed value, so the due check compares against that value rather
    /// than a recent download, and reinitialises.
    /// </summary>
    public virtual void clearLocalFiles()
    {
        Debug.Log("Deleting old database files for languages.");
        this.dispose();
        string fileName = null;
        for (int i = 0; i < AppConfig.availableLanguages.length; i++)
        {
            fileName = AppConfig.availableLanguages[i] + ".db";
            try
            {
                System.IO.File.Delete(STCommon.connectionString + fileName);
            }
            catch (System.Exception)
            {
                Debug.LogError("Exception trying to delete localisation file: " + fileName);
            }
            DBScript.DBCopy(fileName);
        }
        this.settingsStore.store("languageDownloaded" + this.currentLanguage, 1471016162.0);
        this.settingsStore.store("languageDownloaded" + this.getFallbackLanguage(), 1471016162.0);
        this.downloadLanguageIfDue();
        this.initialise();
    }

    /// <summary>
    /// Reopens connections only when App's selected index maps to a different language code.
    /// </summary>
    public virtual void checkLanguage()
    {
        if (this.currentLanguage != this.getLanguage())
            this.initialise();
    }

    private string getLanguage()
    {
        object obj = AppConfig.availableLanguages[App.Instance().appLanguageIndex];
        if (!(obj is string))
        {
            obj = (string)RuntimeServices.Coerce(obj, typeof(string));
        }
        return (string)obj;
    }

    private string getFallbackLanguage()
    {
        object obj = AppConfig.availableLanguages[0];
        if (!(obj is string))
        {
            obj = (string)RuntimeServices.Coerce(obj, typeof(string));
        }
        return (string)obj;
    }

    public virtual string getDeviceLanguage()
    {
        return this.currentLanguage;
    }

    /// <summary>
    /// Each connection is set to null after closing, so a repeated call does nothing further.
    /// </summary>
    public virtual void dispose()
    {
        if (this.connection != null)
        {
            this.connection.Close();
            this.connection = null;
        }
        if (this.connectionFallback != null)
        {
            this.connectionFallback.Close();
            this.connectionFallback = null;
        }
    }

    protected static string escapeSql(object value)
    {
        return (value == null) ? string.Empty : value.ToString().Replace("'", "''");
    }
}
