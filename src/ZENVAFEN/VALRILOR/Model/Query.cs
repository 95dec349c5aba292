using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model
{
    /// <summary>
    /// Runs the model objects' queries.
    /// </summary>
    internal static class Query
    {
        /// <summary>
        /// Runs the command text with its parameters and makes an object of each row.
        /// </summary>
        internal static Collection<T> Select<T>(IDatabase database, Func<IDataRecord, T> read, string commandText, params object[] parameters)
        {
            Collection<T> items = new Collection<T>();
            using (IDataReader dataReader = database.ExecuteReader(commandText, parameters))
            {
                while (dataReader.Read())
                {
                    items.Add(read(dataReader));
                }
            }
            return items;
        }

        /// <summary>
        /// Runs the command text with {0} replaced by one ? for each id of the set; an empty set
        /// gives an empty collection without a query.
        /// </summary>
        internal static Collection<T> SelectByIDSet<T>(IDatabase database, Func<IDataRecord, T> read, string commandTextFormat, HashSet<int> ids)
        {
            if (ids.Count == 0)
            {
                return new Collection<T>();
            }
            return Select(database, read, string.Format(commandTextFormat, string.Join(", ", ids.Select(id => "?"))), ids.Cast<object>().ToArray());
        }
    }
}
