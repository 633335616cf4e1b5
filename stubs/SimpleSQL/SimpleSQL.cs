// Stand-in for the SimpleSQL plug-in: SimpleSQLManager hands on to the NuGet package
// sqlite-net-pcl. The working database is persistentDataPath with "files" replaced by "DB", plus
// databaseFile's name and ".bytes", copied from the TextAsset when missing.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute { }

    public class SimpleSQLManager : MonoBehaviour
    {
        public TextAsset databaseFile;
        SQLite.SQLiteConnection connection;

        public string DatabasePath
        {
            get { return Application.persistentDataPath.Replace("files", "DB") + "/" + databaseFile.name + ".bytes"; }
        }

        void Awake() { Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath)); }

        SQLite.SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
                    if (!File.Exists(DatabasePath)) File.WriteAllBytes(DatabasePath, databaseFile.bytes);
                    connection = new SQLite.SQLiteConnection(DatabasePath);
                }
                return connection;
            }
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return Connection.Query<T>(query, args);
        }

        public int Execute(string query, params object[] args)
        {
            return Connection.Execute(query, args);
        }

        void OnDestroy()
        {
            if (connection != null) connection.Close();
            connection = null;
        }
    }
}
