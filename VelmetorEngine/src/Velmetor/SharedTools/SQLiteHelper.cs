using Mono.Data.Sqlite;
using Velmetor.Engine.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Velmetor.SharedTools
{
    /// <summary>
    /// Runs scripts and queries on one SQLite file in the application's base folder, created when
    /// missing and encrypted when a password is given. At most poolSize commands run at once.
    /// </summary>
    internal class SQLiteHelper
    {
        private readonly string connectionString;
        private readonly SemaphoreSlim pool;

        public SQLiteHelper(string fileName, string password, int poolSize)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // The file is created only when missing, so an existing database is opened as it is.
            if (!File.Exists(path))
                SqliteConnection.CreateFile(path);

            // A null or empty password adds no password part, so the file is not encrypted.
            connectionString = string.Format(ConstantResources.SQLiteConnectionStringDataSourcePart, path)
                               + ConstantResources.SQLiteConnectionStringFailIfMissingPart
                               + (string.IsNullOrEmpty(password) ? string.Empty : string.Format(ConstantResources.SQLiteConnectionStringPasswortPart, password))
                               + ConstantResources.SQLiteConnectionStringPoolingPart;
            // poolSize is the semaphore's starting count. A value of 0 blocks every command
            // forever, and a negative one throws here.
            pool = new SemaphoreSlim(poolSize);
        }

        public void MakeSureThatTableExists(string tableName, string creationScript)
        {
            long count = Run(ConstantResources.SQLiteQueryGetTableWithName, new List<DBParameter> { new DBParameter(ConstantResources.SQLiteParameterTabelName, tableName) },
                command => Convert.ToInt64(command.ExecuteScalar()));
            // A count of 0 means the table is absent. The creation script then runs with no
            // parameters.
            if (count == 0)
                ExecuteScript(creationScript, new List<DBParameter>());
        }

        public void ExecuteScript(string script, DBParameter parameter)
        {
            ExecuteScript(script, new List<DBParameter> { parameter });
        }

        public void ExecuteScript(string script, List<DBParameter> parameters)
        {
            Run(script, parameters, command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// The first row, or null when there is none; a query without a limit gets "limit 1".
        /// </summary>
        public DBItem ExecuteQueryFirstOrDefault(string query, DBParameter parameter)
        {
            // Nothing is appended when the query already contains the limit text in any case. For
            // example, "select ... LIMIT 1" is left as it is.
            if (query.IndexOf(ConstantResources.SQLiteQueryPartLimt1.TrimEnd(';'), StringComparison.OrdinalIgnoreCase) < 0)
                query += " " + ConstantResources.SQLiteQueryPartLimt1;

            return Run(query, new List<DBParameter> { parameter }, command =>
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    var item = new DBItem();
                    for (int i = 0; i < reader.FieldCount; i++)
                        item.Values[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    return item;
                }
            });
        }

        private T Run<T>(string sql, List<DBParameter> parameters, Func<SqliteCommand, T> execute)
        {
            // The slot is taken before the connection opens and released in finally even when the
            // command throws, so failures never shrink the pool.
            pool.Wait();
            try
            {
                // Each call opens and disposes its own connection, so no connection is shared
                // between threads.
                using (var connection = new SqliteConnection(connectionString))
                using (SqliteCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = sql;
                    foreach (DBParameter parameter in parameters)
                        command.Parameters.Add(new SqliteParameter(parameter.Name, parameter.Value ?? DBNull.Value));
                    return execute(command);
                }
            }
            finally
            {
                pool.Release();
            }
        }

        public class DBParameter
        {
            public readonly string Name;
            public readonly object Value;

            public DBParameter(string name, object value)
            {
                Name = name;
                Value = value;
            }
        }

        /// <summary>
        /// One row; columns are found by name in any case, and NULL reads as null.
        /// </summary>
        public class DBItem
        {
            internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public object this[string column]
            {
                get { return Values.TryGetValue(column, out object value) ? value : null; }
            }

            public int GetInt32(string column)
            {
                // A missing or NULL column reads as 0, since Convert.ToInt32(null) returns 0.
                return Convert.ToInt32(this[column]);
            }

            public string GetString(string column)
            {
                return Convert.ToString(this[column]);
            }

            /// <summary>
            /// SQLite keeps a bool as 1 or 0, in a text column as "1" or "0"; other text must be
            /// True or False.
            /// </summary>
            public bool GetBool(string column)
            {
                object value = this[column];
                if (value is string text)
                    return text == "1" || (text != "0" && bool.Parse(text));
                return Convert.ToBoolean(value);
            }
        }
    }
}
