using System;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// cSQLConnection.Close as the uploader calls it, until 002's cSQLConnection has its own Close
    /// (an instance method of that name takes precedence; then this file goes).
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class cSQLConnectionExtensions
    {
        /// <summary>
        /// Closes the database connection; nothing happens when it was never opened.
        /// </summary>
        public static void Close(this cSQLConnection connection)
        {
            if (connection.Connection != null)
            {
                connection.Connection.Close();
            }
        }
    }
}
