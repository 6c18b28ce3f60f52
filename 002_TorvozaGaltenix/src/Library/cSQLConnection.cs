using System;
using Npgsql;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// The program's database connection (PostgreSQL). ConnectAllParams opens it; a failure is kept
    /// in Error.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class cSQLConnection
    {
        public NpgsqlConnection Connection { get; private set; }

        public Exception Error { get; private set; }

        /// <summary>Name and e-mail of the logged-in user, set by the login after it has read the users row.</summary>
        public string UserFullName { get; set; }
        public string UserEmail { get; set; }

        private NpgsqlTransaction transaction;

        public bool Connected
        {
            get { return Connection != null && Connection.State == System.Data.ConnectionState.Open; }
        }

        public void Close()
        {
            if (Connection != null) Connection.Close();
        }

        /// <summary>
        /// Starts a transaction on the connection; the statements that follow run in it until
        /// Commit or Rollback. False (and Error set) when the connection refuses it.
        /// </summary>
        public bool BeginTransaction()
        {
            try
            {
                transaction = Connection.BeginTransaction();
                return true;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException)
            {
                Error = ex;
                return false;
            }
        }

        /// <summary>False (and Error set) when the commit fails; the transaction is over either way.</summary>
        public bool Commit()
        {
            try
            {
                transaction.Commit();
                return true;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException)
            {
                Error = ex;
                return false;
            }
            finally
            {
                transaction = null;
            }
        }

        /// <summary>Undoes the open transaction; without one (already committed) nothing happens.</summary>
        public void Rollback()
        {
            if (transaction == null)
                return;
            transaction.Rollback();
            transaction = null;
        }

        /// <summary>
        /// Opens a connection to the database on the server (host or host:port) as the user.
        /// Returns false and sets Error when it cannot be opened.
        /// </summary>
        public bool ConnectAllParams(string applicationName, string userName, string password, string server, string database)
        {
            var builder = new NpgsqlConnectionStringBuilder
            {
                Username = userName,
                Password = password,
                Database = database,
                ApplicationName = applicationName
            };
            string[] hostPort = server.Split(':');
            builder.Host = hostPort[0];
            if (hostPort.Length > 1)
            {
                builder.Port = int.Parse(hostPort[1]);
            }

            try
            {
                var connection = new NpgsqlConnection(builder.ConnectionString);
                connection.Open();
                Connection = connection;
                Error = null;
                return true;
            }
            catch (Exception ex)
            {
                Error = ex;
                return false;
            }
        }
    }
}
