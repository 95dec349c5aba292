// Stand-in for the Access database engine: a connection to the SQLite file named by the
// connection string's Data Source, through Mono's SQLite provider.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Stubs.AccessEngine
{
    public class AccessEngineConnection : DbConnection
    {
        /// <summary>
        /// Access lists the database's objects by name in its system table MSysObjects.
        /// </summary>
        private const string CREATE_MSYSOBJECTS = "CREATE TEMP VIEW [MSysObjects] AS SELECT [name] AS [Name] FROM main.sqlite_master";

        private readonly SqliteConnection _connection = new SqliteConnection();

        public override string ConnectionString
        {
            get { return _connection.ConnectionString; }
            set { _connection.ConnectionString = value; }
        }

        /// <summary>
        /// These throw here; an OLE DB connection returns the database and data source named by its
        /// connection string.
        /// </summary>
        public override string Database { get { throw new NotSupportedException(); } }
        public override string DataSource { get { throw new NotSupportedException(); } }
        public override string ServerVersion { get { throw new NotSupportedException(); } }

        public override ConnectionState State
        {
            get { return _connection.State; }
        }

        public override void Open()
        {
            _connection.Open();
            using (SqliteCommand command = new SqliteCommand(CREATE_MSYSOBJECTS, _connection))
            {
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            _connection.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Transactions throw here, where an OLE DB connection to Access can begin one.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new AccessEngineCommand(_connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
