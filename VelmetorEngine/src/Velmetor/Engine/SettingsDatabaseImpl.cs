using Velmetor.Engine.AgentInterface;
using Velmetor.Engine.Properties;
using Velmetor.SharedTools;
using System;
using System.Collections.Generic;

namespace Velmetor.Engine
{
    /// <summary>
    /// Keeps the modules' custom data in SQLite (custom_data.db in the application's base folder).
    /// </summary>
    public class SettingsDatabaseImpl : MarshalByRefObject, ISettingsDatabase
    {
        private readonly SQLiteHelper database;

        public SettingsDatabaseImpl()
        {
            // No password means the file is not encrypted. A pool size of 1 lets only one command
            // on this file run at a time.
            database = new SQLiteHelper(ConstantResources.CustomDataFileName, null, 1);
            database.MakeSureThatTableExists(ConstantResources.CustomDataTableName, ConstantResources.CustomDataCreateTableScript);
        }

        public void SetCustomData(string key, string value)
        {
            database.ExecuteScript(ConstantResources.CustomDataInsertOrReplaceScript, new List<SQLiteHelper.DBParameter>
            {
                new SQLiteHelper.DBParameter(ConstantResources.CustomDataColumnNameKey, key),
                new SQLiteHelper.DBParameter(ConstantResources.CustomDataColumnNameValue, value)
            });
        }

        /// <summary>
        /// A key that was never set reads as null.
        /// </summary>
        public string GetCustomData(string key)
        {
            // The ?. yields null when no row matches. A row whose value is NULL reads as an empty
            // string instead, because GetString uses Convert.ToString.
            return database.ExecuteQueryFirstOrDefault(ConstantResources.CustomDataGetValueScript,
                new SQLiteHelper.DBParameter(ConstantResources.CustomDataColumnNameKey, key))?.GetString(ConstantResources.CustomDataColumnNameValue);
        }

        /// <summary>
        /// This is the same infinite lease as in SettingsClassImpl, so the remote proxy never
        /// expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
