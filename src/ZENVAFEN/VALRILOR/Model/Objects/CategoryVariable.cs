/*
 * Loads the variables listed under one category, each with its sort order there. It joins the
 * category's variable links to the variables and their data tables, then reads each row through
 * Query.Select.
 */
using System.Collections.ObjectModel;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// A variable as it is listed under a category.
    /// </summary>
    public class CategoryVariable
    {
        private const string SQL_SELECT_BY_CATEGORY_ID = "SELECT [CategoryVariable].[SortOrder], " + Variable.SQL_COLUMNS + " FROM ([CategoryVariable] INNER JOIN [Variable] ON [CategoryVariable].[VariableID] = [Variable].[ID]) " + Variable.SQL_JOIN_VARIABLE_TABLE + " WHERE [CategoryVariable].[CategoryID] = ?";

        public int VariableID { get; private set; }
        public int SortOrder { get; private set; }
        public Variable Variable { get; private set; }

        public static Collection<CategoryVariable> GetByCategoryID(int categoryID, IDatabase database)
        {
            return Query.Select(database, record =>
            {
                // Column 0 holds the link's sort order, so Variable.Read starts at column 1 to
                // match Variable.SQL_COLUMNS. VariableID is then copied from the variable read
                // rather than from a column of its own.
                Variable variable = Variable.Read(record, 1);
                return new CategoryVariable { VariableID = variable.ID, SortOrder = record.GetInt32(0), Variable = variable };
            }, SQL_SELECT_BY_CATEGORY_ID, categoryID);
        }
    }
}
