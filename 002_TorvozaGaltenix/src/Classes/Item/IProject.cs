namespace Torvoza.Galtenix.Classes.Item
{
    using Npgsql;

    /// <summary>
    /// Interface for the main Galtenix object
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Connection access
        /// </summary>
        NpgsqlConnection RawConnection { get; }

        /// <summary>
        /// Returns the database name in the form: "ou-name.name"
        /// </summary>
        string Number { get; }

        /// <summary>
        /// Returns the full registry key
        /// </summary>
        string FullProjectRegistryKey { get; }

        /// <summary>
        /// Gets the name of the database where this project is stored
        /// </summary>
        string DatabaseName { get; }

        /// <summary>
        /// Gets the name of the database server where this project is stored
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// The user currently accessing the data in the <see cref="Project" />
        /// </summary>
        IUser CurrentUser { get; }

        /// <summary>
        /// Returns the value of one of the project preferences
        /// </summary>
        /// <param name="key">The name of the preference.</param>
        /// <returns>The value of the preference</returns>
        string GetPreferenceValue(string key);

        /// <summary>
        /// Returns the value of one of the project preferences read from the Registry, not the database.
        /// </summary>
        /// <param name="key">The name of the preference.</param>
        /// <returns>The value of the preference</returns>
        string ReadRegistryProjectPreference(string key);

        /// <summary>
        /// Writes a project preference to the Registry, not the database.
        /// </summary>
        /// <param name="key">The name of the preference.</param>
        /// <param name="value">The value to be written.</param>
        void WriteRegistryProjectPreference(string key, string value);
    }
}
