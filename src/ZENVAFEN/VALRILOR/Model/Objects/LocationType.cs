using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// A type of location; locations of a bottom-level type have no children.
    /// </summary>
    public class LocationType
    {
        /// <summary>
        /// The columns that <see cref="Read" /> reads, from their first one on.
        /// </summary>
        internal const string SQL_COLUMNS = "[LocationType].[ID], [LocationType].[SortOrder], [LocationType].[IsBottomLevel], [LocationType].[EnumeratedLocationType], [LocationType].[Name]";
        private const string SQL_SELECT = "SELECT " + SQL_COLUMNS + " FROM [LocationType]";

        public int ID { get; private set; }
        public int SortOrder { get; private set; }
        public bool IsBottomLevel { get; private set; }
        public EnumeratedLocationType EnumeratedLocationType { get; private set; }
        public string Name { get; private set; }

        public static Collection<LocationType> Get(IDatabase database)
        {
            return Query.Select(database, record => Read(record, 0), SQL_SELECT);
        }

        public static Collection<LocationType> GetByIDSet(HashSet<int> ids, IDatabase database)
        {
            return Query.SelectByIDSet(database, record => Read(record, 0), SQL_SELECT + " WHERE [LocationType].[ID] IN ({0})", ids);
        }

        /// <summary>
        /// Reads the <see cref="SQL_COLUMNS" /> from the column <paramref name="index" /> on.
        /// </summary>
        internal static LocationType Read(IDataRecord record, int index)
        {
            return new LocationType
            {
                ID = record.GetInt32(index),
                SortOrder = record.GetInt32(index + 1),
                IsBottomLevel = record.GetBoolean(index + 2),
                EnumeratedLocationType = (EnumeratedLocationType)record.GetInt32(index + 3),
                Name = record.GetString(index + 4),
            };
        }
    }
}
