using System;
using System.Data;

namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// A connection to a database; disposing it closes the connection.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        /// <summary>
        /// Runs the command text with the parameters bound in order to its positional ? marks.
        /// </summary>
        IDataReader ExecuteReader(string commandText, params object[] parameters);
    }
}
