/*
 * Loads locations with their location type: by a set of IDs, by a set of type IDs, by parent, or
 * by enumerated kind. Every lookup appends its condition to one SELECT that joins each location to
 * its type. Read turns each row into a Location. Equality and hashing use the ID alone, so
 * locations from separate queries match in sets and dictionaries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// A state, county, territory, territory city or region. Equal by ID.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// The text ends with WHERE, so every lookup must append a condition. The LocationType
        /// columns begin at column 5, where Read hands off to LocationType.Read.
        /// </summary>
        private const string SQL_SELECT = "SELECT [Location].[ID], [Location].[ParentLocationID], [Location].[Name], [Location].[FIPS], [Location].[SortOrder], " + LocationType.SQL_COLUMNS + " FROM [Location] INNER JOIN [LocationType] ON [Location].[LocationTypeID] = [LocationType].[ID] WHERE ";

        public int ID { get; private set; }
        public int? ParentLocationID { get; private set; }
        public string Name { get; private set; }
        public string FIPS { get; private set; }
        public int SortOrder { get; private set; }
        public LocationType LocationType { get; private set; }

        public EnumeratedLocationType EnumeratedLocationType
        {
            get { return LocationType.EnumeratedLocationType; }
        }

        /// <summary>
        /// An empty set returns an empty collection without a query. Three IDs, for example, become
        /// IN (?, ?, ?), with the IDs bound in set order.
        /// </summary>
        public static Collection<Location> GetByIDSet(HashSet<int> ids, IDatabase database)
        {
            return Query.SelectByIDSet(database, Read, SQL_SELECT + "[Location].[ID] IN ({0})", ids);
        }

        public static Collection<Location> GetByLocationTypeIDSet(HashSet<int> locationTypeIDs, IDatabase database)
        {
            return Query.SelectByIDSet(database, Read, SQL_SELECT + "[Location].[LocationTypeID] IN ({0})", locationTypeIDs);
        }

        public static Collection<Location> GetByParentLocationID(int parentLocationID, IDatabase database)
        {
            return Query.Select(database, Read, SQL_SELECT + "[Location].[ParentLocationID] = ?", parentLocationID);
        }

        public static Collection<Location> GetByEnumeratedLocationType(EnumeratedLocationType enumeratedLocationType, IDatabase database)
        {
            // The enum is cast to int so that the bound value matches the stored number; County,
            // for example, binds 2.
            return Query.Select(database, Read, SQL_SELECT + "[LocationType].[EnumeratedLocationType] = ?", (int)enumeratedLocationType);
        }

        public override bool Equals(object obj)
        {
            Location location = obj as Location;
            return location != null && location.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        /// <summary>
        /// ParentLocationID and FIPS may be NULL and then become null; the other columns are read
        /// without a null check.
        /// </summary>
        private static Location Read(IDataRecord record)
        {
            return new Location
            {
                ID = record.GetInt32(0),
                ParentLocationID = record.IsDBNull(1) ? (int?)null : record.GetInt32(1),
                Name = record.GetString(2),
                FIPS = record.IsDBNull(3) ? null : record.GetString(3),
                SortOrder = record.GetInt32(4),
                LocationType = LocationType.Read(record, 5),
            };
        }
    }
}
