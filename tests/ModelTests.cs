/*
 * Checks the model classes' lookups against the sample database: categories, the variables of a
 * category, variables, locations and location types. Each test opens its own connection through
 * the shared fixture and disposes it. Results are ordered before they are compared, so no test
 * depends on the order the database returns. The last test checks that objects from separate loads
 * are equal by ID, which the report relies on when it joins and groups them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.Model.Objects;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class ModelTests : IClassFixture<SampleDatabase>
    {
        private readonly SampleDatabase _sampleDatabase;

        public ModelTests(SampleDatabase sampleDatabase)
        {
            _sampleDatabase = sampleDatabase;
        }

        [Fact]
        public void CategoriesAreFoundByParent()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                // A null parent ID finds the top-level categories, 1, 2 and 3.
                Assert.Equal(new[] { 1, 2, 3 }, Category.GetByParentCategoryID(null, database).Select(category => category.ID).OrderBy(id => id));
                Category[] children = Category.GetByParentCategoryID(3, database).OrderBy(category => category.SortOrder).ToArray();
                // Ordered by SortOrder, category 3's children are Poverty and then Income.
                Assert.Equal(new[] { "Poverty", "Income" }, children.Select(category => category.Name));
            }
        }

        [Fact]
        public void ACategorysVariablesComeWithTheirVariableAndTable()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                // The SortOrder of category 5's entries puts variable 1004 before 1005.
                CategoryVariable[] categoryVariables = CategoryVariable.GetByCategoryID(5, database).OrderBy(categoryVariable => categoryVariable.SortOrder).ToArray();
                Assert.Equal(new[] { 1004, 1005 }, categoryVariables.Select(categoryVariable => categoryVariable.VariableID));
                Variable variable = categoryVariables[0].Variable;
                Assert.Equal(1004, variable.ID);
                // The column name holds a comma, so a variable's column name may contain one.
                Assert.Equal("Income, Median Household", variable.ColumnName);
                Assert.Equal(20, variable.HelpID);
                Assert.Equal("Income", variable.VariableTable.Name);
            }
        }

        [Fact]
        public void VariablesAreFoundByIDAndByIDSet()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                Variable fips = Variable.GetByID(1001, database);
                Assert.Equal("FIPS", fips.ColumnName);
                // A variable without a help topic has a null HelpID.
                Assert.Null(fips.HelpID);
                Assert.Equal("Population", fips.VariableTable.Name);
                // The IDs are passed out of order (1005, 1002), and the result is sorted before
                // the comparison.
                Assert.Equal(new[] { 1002, 1005 }, Variable.GetByIDSet(new HashSet<int> { 1005, 1002 }, database).Select(variable => variable.ID).OrderBy(id => id));
            }
            // An empty set asks nothing of the database.
            Assert.Empty(Variable.GetByIDSet(new HashSet<int>(), null));
            // Locations follow the same empty-set rule as variables.
            Assert.Empty(Location.GetByIDSet(new HashSet<int>(), null));
        }

        [Fact]
        public void LocationsAreFoundByTypeParentAndIDSets()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                Assert.Equal(new[] { "Alabama", "Alaska" }, Location.GetByEnumeratedLocationType(EnumeratedLocationType.State, database).Select(location => location.Name).OrderBy(name => name));
                Location[] cities = Location.GetByParentLocationID(6, database).OrderBy(location => location.SortOrder).ToArray();
                // Ordered by SortOrder, the children of location 6 are 72127 and then 72113, which
                // is not the numeric order of their FIPS codes.
                Assert.Equal(new[] { "72127", "72113" }, cities.Select(location => location.FIPS));
                Assert.All(cities, city => Assert.Equal(EnumeratedLocationType.TerritoryCity, city.EnumeratedLocationType));
                Assert.All(cities, city => Assert.Equal(6, city.ParentLocationID));

                Location region = Location.GetByIDSet(new HashSet<int> { 9 }, database).Single();
                Assert.Null(region.ParentLocationID);
                // Location 9 has no parent, yet its type is a bottom level.
                Assert.True(region.LocationType.IsBottomLevel);
                // Location type 2, County, covers locations 2, 3 and 5.
                Assert.Equal(new[] { 2, 3, 5 }, Location.GetByLocationTypeIDSet(new HashSet<int> { 2 }, database).Select(location => location.ID).OrderBy(id => id));
            }
        }

        [Fact]
        public void LocationTypesAreFound()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                LocationType[] locationTypes = LocationType.Get(database).OrderBy(locationType => locationType.SortOrder).ToArray();
                // Ordered by SortOrder, the five types alternate between levels with children and
                // bottom levels; the last one, Region, is a bottom level.
                Assert.Equal(new[] { false, true, false, true, true }, locationTypes.Select(locationType => locationType.IsBottomLevel));
                Assert.Equal(EnumeratedLocationType.Region, locationTypes[4].EnumeratedLocationType);
                Assert.Equal("County", LocationType.GetByIDSet(new HashSet<int> { 2 }, database).Single().Name);
            }
        }

        [Fact]
        public void LocationsAndVariableTablesFromDifferentLoadsAreEqualByID()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                // As DataReportWindowViewModel.Load joins locations picked directly and by type.
                IEnumerable<Location> locations = Location.GetByIDSet(new HashSet<int> { 1, 2 }, database).Union(Location.GetByLocationTypeIDSet(new HashSet<int> { 2 }, database));
                // Locations 1 and 2 are picked directly and 2, 3 and 5 by type. Union keeps
                // location 2 only once, giving 1, 2, 3 and 5, which works only because the two
                // loads' Location objects compare equal by ID.
                Assert.Equal(new[] { 1, 2, 3, 5 }, locations.Select(location => location.ID).OrderBy(id => id));

                // As Load groups the chosen variables by table.
                IEnumerable<Variable> variables = new[] { Variable.GetByID(1001, database), Variable.GetByID(1004, database), Variable.GetByID(1002, database) };
                // GroupBy keeps the order of first appearance. 1001 and 1002 share the Population
                // table although each was loaded separately, so that group counts 2 and Income
                // counts 1.
                Assert.Equal(new[] { 2, 1 }, variables.GroupBy(variable => variable.VariableTable).Select(group => group.Count()));
            }
        }
    }
}
