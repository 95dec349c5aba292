using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// A variable: the column <see cref="ColumnName" /> of the data table <see cref="VariableTable" />.
    /// </summary>
    public class Variable
    {
        /// <summary>
        /// The columns that <see cref="Read" /> reads, from their first one on.
        /// </summary>
        internal const string SQL_COLUMNS = "[Variable].[ID], [Variable].[ColumnName], [Variable].[HelpID], [Variable].[Name], [VariableTable].[ID], [VariableTable].[Name]";
        internal const string SQL_JOIN_VARIABLE_TABLE = "INNER JOIN [VariableTable] ON [Variable].[VariableTableID] = [VariableTable].[ID]";
        private const string SQL_SELECT = "SELECT " + SQL_COLUMNS + " FROM [Variable] " + SQL_JOIN_VARIABLE_TABLE + " WHERE [Variable].[ID] ";

        public int ID { get; private set; }
        public string ColumnName { get; private set; }
        public int? HelpID { get; private set; }
        public VariableTable VariableTable { get; private set; }
        public string Name { get; private set; }

        public static Variable GetByID(int id, IDatabase database)
        {
            return Query.Select(database, record => Read(record, 0), SQL_SELECT + "= ?", id).FirstOrDefault();
        }

        public static Collection<Variable> GetByIDSet(HashSet<int> ids, IDatabase database)
        {
            return Query.SelectByIDSet(database, record => Read(record, 0), SQL_SELECT + "IN ({0})", ids);
        }

        /// <summary>
        /// Gets a new variable with the same values.
        /// </summary>
        public static Variable Copy(Variable variable)
        {
            return new Variable { ID = variable.ID, ColumnName = variable.ColumnName, HelpID = variable.HelpID, VariableTable = variable.VariableTable, Name = variable.Name };
        }

        /// <summary>
        /// Reads the <see cref="SQL_COLUMNS" /> from the column <paramref name="index" /> on.
        /// </summary>
        internal static Variable Read(IDataRecord record, int index)
        {
            return new Variable
            {
                ID = record.GetInt32(index),
                ColumnName = record.GetString(index + 1),
                HelpID = record.IsDBNull(index + 2) ? (int?)null : record.GetInt32(index + 2),
                Name = record.GetString(index + 3),
                VariableTable = new VariableTable { ID = record.GetInt32(index + 4), Name = record.GetString(index + 5) },
            };
        }
    }
}
