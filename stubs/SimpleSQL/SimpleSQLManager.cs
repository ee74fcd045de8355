// Stand-in for SimpleSQL (the SimpleSQLManager component and the table attributes), written from the scripts' calls;
// the work is done by the served package sqlite-net-pcl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleSQL
{
    /// <summary>Marks a row class's key property (the scripts only mark their row classes with it).</summary>
    [AttributeUsage(AttributeTargets.Property)] public class PrimaryKeyAttribute : Attribute { }
    /// <summary>Marks a key that the database numbers on insert.</summary>
    [AttributeUsage(AttributeTargets.Property)] public class AutoIncrementAttribute : Attribute { }

    /// <summary>
    /// A SQLite database file in Application.persistentDataPath named by <see cref="databaseFile"/>. When the file
    /// is new, the statements of <see cref="schemaFile"/> (in the Resources folder, ';'-separated) create its tables.
    /// The connection opens on first use and again after Close.
    /// </summary>
    public class SimpleSQLManager : MonoBehaviour, IDisposable
    {
        /// <summary>File name of the database under Application.persistentDataPath.</summary>
        public string databaseFile = "projects.db";
        /// <summary>File name of the schema under the Resources folder (src/Resources/ in the project).</summary>
        public string schemaFile = "projects_schema.sql";

        SQLite.SQLiteConnection connection;

        string DatabasePath { get { return Path.Combine(Application.persistentDataPath, databaseFile); } }

        SQLite.SQLiteConnection Connection
        {
            get
            {
                if (connection != null) return connection;
                bool isNew = !File.Exists(DatabasePath);
                Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
                connection = new SQLite.SQLiteConnection(DatabasePath);
                string schema = Path.Combine(Resources.Folder, schemaFile);
                if (isNew && File.Exists(schema))
                    foreach (var statement in File.ReadAllText(schema).Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
                        connection.Execute(statement);
                return connection;
            }
        }

        /// <summary>Runs a SELECT with '?' parameters and maps the columns to T's properties by name.</summary>
        public List<T> Query<T>(string sql, params object[] args) where T : new() { return Connection.Query<T>(sql, args); }
        /// <summary>Runs a statement with '?' parameters; gives the number of rows changed.</summary>
        public int Execute(string sql, params object[] args) { return Connection.Execute(sql, args); }
        public void BeginTransaction() { Connection.BeginTransaction(); }
        public void Commit() { Connection.Commit(); }
        public void Close() { if (connection != null) { connection.Close(); connection = null; } }
        public void Dispose() { if (connection != null) { connection.Dispose(); connection = null; } }
        void OnDestroy() { Dispose(); }
    }
}
