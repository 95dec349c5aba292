using System.Configuration;
using System.Data;
using System.Data.Common;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Opens the program's database file through ADO.NET. The provider and the connection string
    /// come from the <see cref="CONNECTION_STRING_NAME" /> entry of the configuration's
    /// connectionStrings: its providerName is the provider's invariant name, and its connection
    /// string a format with {0} for the data source.
    /// </summary>
    public class OleDbDatabase : IDatabase
    {
        /// <summary>
        /// Represents the name of the connectionStrings entry that this class reads
        /// </summary>
        public const string CONNECTION_STRING_NAME = "VALRILOR";

        private readonly DbConnection _connection;

        /// <summary>
        /// Opens the database file <paramref name="dataSource" />.
        /// </summary>
        public OleDbDatabase(string dataSource)
        {
            ConnectionStringSettings connectionStringSettings = ConfigurationManager.ConnectionStrings[CONNECTION_STRING_NAME];
            _connection = DbProviderFactories.GetFactory(connectionStringSettings.ProviderName).CreateConnection();
            _connection.ConnectionString = string.Format(connectionStringSettings.ConnectionString, dataSource);
            _connection.Open();
        }

        /// <summary>
        /// Runs the command text with the parameters bound in order to its positional ? marks, and
        /// returns the open reader; the caller disposes it.
        /// </summary>
        public IDataReader ExecuteReader(string commandText, params object[] parameters)
        {
            DbCommand command = _connection.CreateCommand();
            command.CommandText = commandText;
            foreach (object parameter in parameters)
            {
                DbParameter dbParameter = command.CreateParameter();
                dbParameter.Value = parameter;
                command.Parameters.Add(dbParameter);
            }
            return command.ExecuteReader();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
