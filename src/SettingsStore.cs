/*
 * Keeps numeric and text settings in a local SQLite file with two tables, and mirrors both tables
 * in one in-memory Hashtable. initialise must run first: init opens the database, updateDefaults
 * loads the cache and inserts any missing defaults, and initializeAppLanguage then reads that
 * cache. Reads never touch the database and are served from the cache. Single writes update the
 * cache and then issue a REPLACE for that id. storeStrings batches text updates into one UPDATE
 * statement.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Mono.Data.SqliteClient;
using System.Data;

[Serializable]
public class SettingsStore
{
    /// <summary>
    /// One table for both kinds of setting: doubles or numerics from settings and strings from
    /// textSettings. It is created only in primeCache, so any read or write before initialise
    /// throws a NullReferenceException.
    /// </summary>
    private Hashtable cache;

    /// <summary>
    /// id is the primary key, which lets REPLACE INTO in store overwrite an existing row rather
    /// than add a second one for the same id.
    /// </summary>
    [NonSerialized]
    public static string createScript = "CREATE TABLE IF NOT EXISTS settings ( " + "id TEXT PRIMARY KEY, " + "value NUMERIC )";

    /// <summary>
    /// Same layout as the numeric table, but with a TEXT value; storeString and storeStrings write
    /// here.
    /// </summary>
    [NonSerialized]
    public static string createTextScript = "CREATE TABLE IF NOT EXISTS textSettings ( " + "id TEXT PRIMARY KEY, " + "value TEXT )";

    /// <summary>
    /// Left null if init catches a SqliteException while opening.
    /// </summary>
    public SqliteDatabase connection;

    /// <summary>
    /// The order is required: updateDefaults queries the connection that init opens, and
    /// initializeAppLanguage reads cache entries that updateDefaults fills.
    /// </summary>
    public virtual void initialise()
    {
        this.init();
        this.updateDefaults();
        this.initializeAppLanguage();
    }

    /// <summary>
    /// Rebuilds the cache from scratch, loading numeric rows first and then text rows. If an id
    /// appears in both tables, the text value wins because it is written second. On a
    /// SqliteException the error is logged and the cache keeps only the rows loaded before the
    /// failure.
    /// </summary>
    public virtual void primeCache()
    {
        this.cache = new Hash();
        try
        {
            DataTable dataTable = this.connection.ExecuteQuery("SELECT id, value FROM settings");
            // Guards against a null Rows collection by treating it as zero rows.
            int rowCount = (dataTable.Rows != null) ? dataTable.Rows.Count : 0;
            int i = 0;
            while (i < rowCount)
            {
                this.cache[dataTable.Rows[i]["id"]] = dataTable.Rows[i]["value"];
                i++;
            }
            dataTable = this.connection.ExecuteQuery("SELECT id, value FROM textSettings");
            rowCount = ((dataTable.Rows != null) ? dataTable.Rows.Count : 0);
            i = 0;
            while (i < rowCount)
            {
                this.cache[dataTable.Rows[i]["id"]] = dataTable.Rows[i]["value"];
                i++;
            }
        }
        catch (SqliteException ex)
        {
            Debug.LogError("primeCache: " + ex);
        }
    }

    public virtual bool Contains(string id)
    {
        return this.cache.Contains(id);
    }

    /// <summary>
    /// A missing id yields 0, so a stored 0 and an unset id look the same here; use Contains to
    /// tell them apart.
    /// </summary>
    public virtual double retrieve(string id)
    {
        return RuntimeServices.UnboxDouble((!this.Contains(id)) ? (object)0 : this.cache[id]);
    }

    /// <summary>
    /// The write is skipped when the cached value already equals the new one. A missing id reads as
    /// null from the Hashtable, so it never compares equal and its first store always reaches the
    /// database. The cache is updated before the query, so a failed query is only logged.
    /// </summary>
    public virtual void store(string id, double value)
    {
        if (!RuntimeServices.EqualityOperator(this.cache[id], value))
        {
            this.cache[id] = value;
            try
            {
                // Invariant culture keeps the decimal point as '.', so 0.5 is written as 0.5 and
                // not as 0,5, which would split the VALUES list.
                this.connection.ExecuteQuery("REPLACE INTO settings (id, value) VALUES ('" + escapeSql(id) + "'," + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
            }
            catch (SqliteException ex)
            {
                Debug.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Reads the cache only. Values that are not strings, such as numeric settings, are converted
    /// through RuntimeServices.Coerce.
    /// </summary>
    public virtual string retrieveString(string id)
    {
        object obj = this.cache[id];
        if (!(obj is string))
        {
            obj = RuntimeServices.Coerce(obj, typeof(string));
        }
        return (string)obj;
    }

    /// <summary>
    /// Restores per-avatar progress, timestamps, counters and menu positions. Three menu positions
    /// are taken from Defaults.settings and the rest are fixed values. Because store skips
    /// unchanged values, only keys whose cached value differs cause a database write.
    /// </summary>
    public virtual void flushAvatarSettings()
    {
        Debug.Log("flushAvatarSettings");
        this.store("trainingProgress1Shown", 0);
        this.store("trainingProgress2Shown", 0);
        this.store("trainingProgress3Shown", 0);
        this.store("dailyEventsFetchTimeStamp", 0);
        this.store("nextDailyStartTime", 0);
        this.store("liveEventsFetchTimeStamp", 0);
        this.store("liveEventResultsFetchTimeStamp", 0);
        this.store("tourEventsFetchTimeStamp", 0);
        this.store("trophiesFetchTimeStamp", 0);
        this.store("mainMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["mainMenuPosition"]));
        this.store("PracticeMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["PracticeMenuPosition"]));
        this.store("clubMenuPosition", RuntimeServices.UnboxDouble(Defaults.settings["clubMenuPosition"]));
        this.store("liveMenuPosiiton", 0);
        this.store("tourRanksFetchTimeStamp", 0);
        this.store("tourPointsUpdated", 0);
        this.store("tourTrophiesCount", 0);
        this.store("livetrophiesCount", 0);
        this.store("pastEventsScenePageNumber", 0);
        this.store("liveMatchesWonCount", 0);
        this.store("matchesPlayed", 0);
        this.store("friendsListDownloaded", 0);
        this.store("matchLoseCount", 0);
        this.store("clubMenuVisitCount", 0);
        this.store("seasonNumber", 0);
        this.store("propackPromotion", 0);
        this.store("elitePackPromotion", 0);
        this.store("dominatorPackPromotion", 0);
        this.store("beacherPackPromotion", 0);
        this.store("challengePlayedCount", 0);
        this.store("tournamentPlayedCount", 0);
        this.store("exhibitionMatchCount", 0);
        this.store("dailyChallengeMatchCount", 0);
        this.store("showPromotionAd", 0);
        this.store("matchLoseCount", 0);
        this.store("matchWinCount", 0);
        this.store("shoesMenuPosition", 3);
        this.store("racquetMenuPosition", 7);
        this.store("tokensAndWildCardCompensated", 0);
        this.store("tokensAndWildCardCompensationRequested", 0);
        this.store("showAttributeEnhancingTrainingLevel", 0);
        this.store("unlockInitial7TrainingLevel", 1);
        this.store("shouldCheckRankChangeMessage", 0);
        this.store("shouldShowSeasonCompleteMessage", 0);
        this.store("shouldShowDailyChallengeMessage", 1);
        this.store("lostMatchesCounterForShoesUpsellMessage", 7);
        this.store("lostMatchesCounterForRacquetUpsellMessage", 5);
        this.store("wonMatchesCounterForLoginMessage", 5);
        this.store("toursPlayedCountForPushNotifications", 0);
        this.store("isRewardVideoShown", 0);
        this.storeString("opponentsUsedIn5RoundedTours", string.Empty);
    }

    /// <summary>
    /// Performs the avatar reset first, then clears account and version strings and sets the flags
    /// listed below.
    /// </summary>
    public virtual void flushUserSettings()
    {
        this.flushAvatarSettings();
        this.storeString("gpgLoginId", string.Empty);
        this.storeString("gcLoginId", string.Empty);
        this.storeString("exhibitionEvent", string.Empty);
        this.storeString("userBuildVersion", string.Empty);
        this.storeString("installedVersion", string.Empty);
        this.store("nameUpdationCompleted", 0);
        this.store("customizationCompleted", 1);
        this.store("resetInProgress", 0);
        this.store("userBuildVersionSyncRequired", 0);
    }

    /// <summary>
    /// Unlike flushUserSettings, this does not clear the avatar settings. It sets resetInProgress
    /// and shouldShowResetGameMessage to 1 and zeroes the listed flags.
    /// </summary>
    public virtual void resetUserSettings()
    {
        this.store("nameUpdationCompleted", 0);
        this.store("customizationCompleted", 0);
        this.store("unlockInitial7TrainingLevel", 1);
        this.store("dailyEventsFetchTimeStamp", 0);
        this.store("nextDailyStartTime", 0);
        this.store("resetInProgress", 1);
        this.store("shouldShowResetGameMessage", 1);
        this.store("toursDownloadDisabled", 0);
        this.store("womenToursDownloaded", 0);
        this.store("menToursDownloaded", 0);
    }

    /// <summary>
    /// Follows the same skip-if-equal rule as store. The id and value are quoted after escaping. A
    /// null value is cached as null but written as an empty string, because escapeSql maps null to
    /// empty.
    /// </summary>
    public virtual void storeString(string id, string value)
    {
        if (!RuntimeServices.EqualityOperator(this.cache[id], value))
        {
            this.cache[id] = value;
            try
            {
                this.connection.ExecuteQuery(string.Concat(new string[]
                {
                    "REPLACE INTO textSettings (id, value) VALUES ('",
                    escapeSql(id),
                    "', '",
                    escapeSql(value),
                    "')"
                }));
            }
            catch (SqliteException ex)
            {
                Debug.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Builds a single CASE update; for example, ids a and b with values 1 and 2 give CASE id WHEN
    /// 'a' THEN '1' WHEN 'b' THEN '2' END WHERE id in ('a','b'). UPDATE changes only rows that
    /// already exist. The cache is set for every id before the query runs. value must hold at least
    /// as many entries as ids.
    /// </summary>
    public virtual void storeStrings(string[] ids, string[] value)
    {
        try
        {
            System.Text.StringBuilder cases = new System.Text.StringBuilder();
            System.Text.StringBuilder idList = new System.Text.StringBuilder();
            for (int i = 0; i < ids.Length; i++)
            {
                cases.Append(" WHEN ").Append("'" + escapeSql(ids[i]) + "'").Append(" THEN ").Append("'" + escapeSql(value[i]) + "' ");
                idList.Append("'").Append(escapeSql(ids[i])).Append("'");
                // A comma is added after every id except the last, so the IN list has no trailing
                // separator.
                if (i < ids.Length - 1)
                {
                    idList.Append(",");
                }
                if (!RuntimeServices.EqualityOperator(this.cache[ids[i]], value[i]))
                {
                    this.cache[ids[i]] = value[i];
                }
            }
            this.connection.ExecuteQuery("UPDATE textSettings set value = CASE id " + cases.ToString() + " END WHERE id in (" + idList.ToString() + ")");
        }
        catch (SqliteException ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Inserts each default whose id is not yet in the cache, so values already on disk are never
    /// overwritten, and adds each insert to the cache too. It primes the cache itself, so callers
    /// need not call primeCache first.
    /// </summary>
    private void updateDefaults()
    {
        try
        {
            this.primeCache();
            foreach (object key in Defaults.settings.Keys)
            {
                object obj = key;
                if (!(obj is string))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(string));
                }
                string id = (string)obj;
                if (!this.cache.Contains(id))
                {
                    // Numeric defaults are inlined unquoted, using their own ToString.
                    this.connection.ExecuteQuery(string.Concat(new string[]
                    {
                        "INSERT INTO settings (id, value) VALUES ('",
                        escapeSql(id),
                        "',",
                        Defaults.settings[id].ToString(),
                        ")"
                    }));
                    this.cache[id] = Defaults.settings[id];
                }
            }
            foreach (object key in Defaults.textSettings.Keys)
            {
                if (!this.cache.Contains(key))
                {
                    this.connection.ExecuteQuery(string.Concat(new string[]
                    {
                        "INSERT INTO textSettings (id, value) VALUES ('",
                        escapeSql(key),
                        "','",
                        escapeSql(Defaults.textSettings[key]),
                        "')"
                    }));
                    this.cache[key] = Defaults.textSettings[key];
                }
            }
            // Runs after defaults are merged, so deviceId comes from the stored row or, failing
            // that, from the text defaults.
            this.checkDeviceId();
        }
        catch (SqliteException ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Copies the cached deviceId into AppConfig.deviceId, converting it to a string if needed.
    /// </summary>
    private void checkDeviceId()
    {
        object obj = this.cache["deviceId"];
        if (!(obj is string))
        {
            obj = RuntimeServices.Coerce(obj, typeof(string));
        }
        AppConfig.deviceId = (string)obj;
    }

    /// <summary>
    /// A fresh file gets both tables through a short-lived connection that is then closed. The
    /// long-lived connection is opened afterwards on the same path.
    /// </summary>
    private void init()
    {
        try
        {
            string dbFile = STCommon.connectionString + "settings.db";
            // Tables are created only when the file is absent; an existing file is opened as is.
            if (!System.IO.File.Exists(dbFile))
            {
                SqliteDatabase sqliteDatabase = new SqliteDatabase();
                sqliteDatabase.Open(dbFile);
                sqliteDatabase.ExecuteQuery(SettingsStore.createScript);
                sqliteDatabase.ExecuteQuery(SettingsStore.createTextScript);
                sqliteDatabase.Close();
            }
            this.connection = new SqliteDatabase();
            this.connection.Open(dbFile);
        }
        catch (SqliteException ex)
        {
            this.connection = null;
            Debug.LogError("dbexception: " + ex);
        }
    }

    /// <summary>
    /// Chooses the app language index and passes it to App.updateAppLanguage. Only
    /// appLanguageDefaultSet is stored here, not the chosen index.
    /// </summary>
    private void initializeAppLanguage()
    {
        int languageIndex = (int)this.retrieve("appLanguageIndex");
        // System-language detection runs when no index is stored, when the stored index is
        // negative, or when appLanguageDefaultSet is not yet 1. After it sets the flag, later
        // launches keep the stored index.
        if (!this.Contains("appLanguageIndex") || languageIndex < 0 || this.retrieve("appLanguageDefaultSet") != 1.0)
        {
            this.store("appLanguageDefaultSet", 1);
            string languageCodeFor = GarteNo.Localisation.LocalisationHelper.GetLanguageCodeFor(Application.systemLanguage);
            bool supported = false;
            // Takes the first position in availableLanguages whose code equals the system language
            // code; if none matches, index 0 is used.
            for (int i = 0; i < AppConfig.availableLanguages.length; i++)
            {
                object obj = AppConfig.availableLanguages[i];
                if (!(obj is string))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(string));
                }
                string language = (string)obj;
                if (language == languageCodeFor)
                {
                    languageIndex = i;
                    supported = true;
                    break;
                }
            }
            if (supported)
            {
                Debug.Log(string.Format("Language set for system language: {0}", AppConfig.availableLanguages[languageIndex]));
                GAManager.logLocalisation("LanguageSupported", languageCodeFor);
            }
            else
            {
                languageIndex = 0;
                GAManager.logLocalisation("LanguageNotSupported", languageCodeFor);
                Debug.Log(string.Format("Language could not be set for system language: {0}. Forcing default: {1}", languageCodeFor, AppConfig.availableLanguages[languageIndex]));
            }
        }
        else
        {
            // Clamps a stored index that is past the end; for example, a stored 5 with four
            // languages becomes 0.
            languageIndex = ((languageIndex >= AppConfig.availableLanguages.length) ? 0 : languageIndex);
        }
        App.Instance().updateAppLanguage((App.SupportedLanguage)languageIndex);
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside its SQL string literal; for example, O'Neil
    /// becomes O''Neil. null becomes an empty string.
    /// </summary>
    private static string escapeSql(object value)
    {
        return (value == null) ? string.Empty : value.ToString().Replace("'", "''");
    }
}
