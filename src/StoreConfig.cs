/*
 * Holds the fixed file names of the local data stores; settings.db and strings.db match the names
 * used by the settings and strings stores.
 */
using System;

[Serializable]
public class StoreConfig
{
    /// <summary>
    /// const fields are implicitly static, so they are not part of instance serialization whatever
    /// their attributes.
    /// </summary>
    [NonSerialized]
    public const string creditsDb = "credits.db";
    [NonSerialized]
    public const string playersDb = "players.db";
    [NonSerialized]
    public const string stringsDb = "strings.db";
    [NonSerialized]
    public const string configDb = "config.db";
    [NonSerialized]
    public const string mensToursDb = "mensTour.json";
    [NonSerialized]
    public const string womensToursDb = "womensTour.json";
    [NonSerialized]
    public const string exhibitionMatchesDb = "exhibitionMatches.json";
    [NonSerialized]
    public const string settingsDb = "settings.db";
    [NonSerialized]
    public const string statsDb = "stats.db";
    [NonSerialized]
    public const string progressDb = "progress.db";
    [NonSerialized]
    public const string dailyDb = "daily.db";
    [NonSerialized]
    public const string purchaseDb = "data.db";
    [NonSerialized]
    public const string accountDb = "account.db";
    [NonSerialized]
    public const string rankingDb = "ranking.db";
    [NonSerialized]
    public const string playerEventsDb = "events.db";
    [NonSerialized]
    public const string syncDb = "sync.db";
}
