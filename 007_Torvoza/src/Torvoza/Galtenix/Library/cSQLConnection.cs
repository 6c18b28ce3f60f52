namespace Torvoza.Galtenix.Library
{
    using global::System;
    using global::Npgsql;

    /// <summary>
    /// The application's one PostgreSQL connection: opened by ConnectAllParams, shared by every
    /// cSQLSelect (which locks on Connection), with one transaction at a time on it.
    /// </summary>
    public class cSQLConnection : IDisposable
    {
        protected NpgsqlConnection oConnection;
        protected NpgsqlTransaction oTransaction;
        protected Exception _Error;

        public cSQLConnection()
        {
        }

        /// <summary>
        /// Opens the connection. cDSN names the application to the server; cServer may carry a
        /// port as "host:port". On failure Error holds the driver's exception and false is returned.
        /// </summary>
        public virtual bool ConnectAllParams(string cDSN, string cUser, string cPassword, string cServer, string cDatabase)
        {
            this.Close();
            NpgsqlConnectionStringBuilder oBuilder = new NpgsqlConnectionStringBuilder();
            string[] aServer = (cServer ?? "").Split(':');
            oBuilder.Host = aServer[0];
            if (aServer.Length > 1)
                oBuilder.Port = int.Parse(aServer[1]);
            oBuilder.Database = cDatabase;
            oBuilder.Username = cUser;
            oBuilder.Password = cPassword;
            oBuilder.ApplicationName = cDSN;
            try
            {
                oConnection = new NpgsqlConnection(oBuilder.ConnectionString);
                oConnection.Open();
                _Error = null;
                return true;
            }
            catch (Exception oException) when (oException is NpgsqlException || oException is System.Net.Sockets.SocketException || oException is ArgumentException)
            {
                _Error = oException;
                oConnection = null;
                return false;
            }
        }

        public virtual NpgsqlConnection Connection => oConnection;

        public virtual bool Connected => oConnection != null && oConnection.State == System.Data.ConnectionState.Open;

        public virtual Exception Error => _Error;

        public virtual void BeginTransaction()
        {
            oTransaction = oConnection.BeginTransaction();
        }

        public virtual void Commit()
        {
            oTransaction?.Commit();
            oTransaction = null;
        }

        public virtual void Rollback()
        {
            oTransaction?.Rollback();
            oTransaction = null;
        }

        public virtual void Close()
        {
            oTransaction = null;
            oConnection?.Close();
            oConnection = null;
        }

        public virtual void Dispose()
        {
            this.Close();
        }
    }
}
