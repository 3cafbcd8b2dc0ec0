/*
 * Reads translations from the stringsNew table and records each requested id as accessed, along
 * with the current scene name. Ids with no row are inserted on first request. An empty value or a
 * missing row returns the id itself. A SqliteException falls back to the base lookup in the
 * strings table.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using Mono.Data.SqliteClient;
using System;
using System.Data;
using UnityEngine;

[Serializable]
public class StringsStoreSqliteProcessed : StringsStoreSqlite
{
    public StringsStoreSqliteProcessed(SettingsStore settingsStore) : base(settingsStore)
    {
    }

    public override string retrieve(string id)
    {
        try
        {
            string query = "SELECT value FROM stringsNew WHERE id='" + escapeSql(id) + "'";
            DataTable dataTable = this.connection.ExecuteQuery(query);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                // The inserted row already has accessed set to 1 and a context, and markTrue then
                // rewrites the same two columns.
                this.insert(id);
                this.markTrue(id);
                return id;
            }
            this.markTrue(id);
            object obj = dataTable.Rows[0][dataTable.Columns[0]];
            if (!(obj is string))
            {
                obj = (string)RuntimeServices.Coerce(obj, typeof(string));
            }
            if (!string.IsNullOrEmpty((string)obj))
            {
                return (string)obj;
            }
            return id;
        }
        catch (SqliteException ex)
        {
            Debug.LogError(ex);
        }
        return base.retrieve(id);
    }

    private void insert(string id)
    {
        string text = "INSERT INTO stringsNew( id, accessed, context ) VALUES( '" + escapeSql(id) + "', 1, '" + Application.loadedLevelName + "' )";
        this.connection.ExecuteQuery(text);
    }

    /// <summary>
    /// Updates the accessed flag and the context with Application.loadedLevelName on every
    /// successful lookup.
    /// </summary>
    private void markTrue(object id)
    {
        string text = "UPDATE stringsNew SET accessed = 1, context = '" + Application.loadedLevelName + "' WHERE id = '" + escapeSql(id) + "';";
        this.connection.ExecuteQuery(text);
    }
}
