/*
 * Holds a database connection with its server and database names and caches the name/value rows of
 * the preferences table in a dictionary. GetPreferenceValue loads the cache lazily on first use.
 * SetPreferenceValue reloads it, picks UPDATE or INSERT by whether the key is present, and updates
 * the cache only when the statement reports an affected row.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Collections.Generic;
    using Torvoza.Galtenix.Library;
    using Npgsql;

    public class CsAppData
    {
        private readonly string databaseName;
        private readonly string serverName;

        /// <summary>
        /// Null until the first read; each call to ReadPrefsFromDb replaces it with a new
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> properties;

        public CsAppData(cSQLConnection connection, string serverName, string databaseName)
        {
            this.Connection = connection;
            this.serverName = serverName;
            this.databaseName = databaseName;
        }

        public cSQLConnection Connection { get; private set; }

        public string DatabaseName
        {
            get
            {
                return this.databaseName;
            }
        }

        public string ServerName
        {
            get
            {
                return this.serverName;
            }
        }

        /// <summary>
        /// A missing key returns null. After the first load the cache is not refreshed here, so
        /// rows changed elsewhere are seen only after SetPreferenceValue reloads.
        /// </summary>
        public string GetPreferenceValue(string key)
        {
            if (this.properties == null)
            {
                this.ReadPrefsFromDb();
            }

            if (this.properties.ContainsKey(key))
            {
                return this.properties[key];
            }

            return null;
        }

        public void SetPreferenceValue(string key, string value)
        {
            // Reloading first makes the UPDATE-or-INSERT choice reflect the table's current rows.
            this.ReadPrefsFromDb();

            NpgsqlCommand cmd;
            if (this.properties.ContainsKey(key))
            {
                cmd = new NpgsqlCommand("UPDATE preferences SET value=:value WHERE name=:name", this.Connection.Connection);
            }
            else
            {
                cmd = new NpgsqlCommand("INSERT INTO preferences (value, name) VALUES (:value, :name)", this.Connection.Connection);
            }

            // Named parameters carry the key and value, so neither is placed into the SQL text.
            cmd.Parameters.AddWithValue(":name", key);
            cmd.Parameters.AddWithValue(":value", value);

            if (cmd.ExecuteNonQuery() > 0)
            {
                if (this.properties.ContainsKey(key))
                {
                    this.properties[key] = value;
                }
                else
                {
                    this.properties.Add(key, value);
                }
            }
        }

        private void ReadPrefsFromDb()
        {
            NpgsqlCommand cmd = new NpgsqlCommand("SELECT * FROM preferences", this.Connection.Connection);
            this.properties = new Dictionary<string, string>();

            using (NpgsqlDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // Dictionary.Add throws ArgumentException if two rows share a name.
                    this.properties.Add(DBUtil.ToString(rdr["name"]), DBUtil.ToString(rdr["value"]));
                }
            }
        }
    }
}
