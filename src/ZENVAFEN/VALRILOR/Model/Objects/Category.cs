using System.Collections.ObjectModel;
using System.Data;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// A category of the variable tree; a root category has no parent.
    /// </summary>
    public class Category
    {
        private const string SQL_SELECT = "SELECT [ID], [SortOrder], [Name] FROM [Category] WHERE [ParentCategoryID] ";

        public int ID { get; private set; }
        public int SortOrder { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Gets the children of the category; null gives the root categories.
        /// </summary>
        public static Collection<Category> GetByParentCategoryID(int? parentCategoryID, IDatabase database)
        {
            return parentCategoryID == null
                ? Query.Select(database, Read, SQL_SELECT + "IS NULL")
                : Query.Select(database, Read, SQL_SELECT + "= ?", parentCategoryID.Value);
        }

        private static Category Read(IDataRecord record)
        {
            return new Category { ID = record.GetInt32(0), SortOrder = record.GetInt32(1), Name = record.GetString(2) };
        }
    }
}
