namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Kind of connection to the EDM model database. The value is stored as an int in the project
    /// registry ("IfcLastConnectionType"), where 0 (None) means no connection.
    /// </summary>
    public enum EDMConnectionType
    {
        None = 0,
        /// <summary>Local model database on this machine.</summary>
        Local = 1,
        /// <summary>EDM model server over TCP.</summary>
        ModelServer = 2,
        /// <summary>Model store of the Galtenix database's EDM server over TCP.</summary>
        ModelStore = 3,
        /// <summary>Connection opened directly from an IFC configuration.</summary>
        DirectConfig = 4,
        /// <summary>Viewer model kept in a local SQLite file.</summary>
        SQLite = 5,
        /// <summary>Octaga viewer server.</summary>
        OctagaServer = 6,

        // Older names the code still uses for the same kinds.
        NONE = None,
        noConnection = None,
        LocalDatabase = Local
    }
}
