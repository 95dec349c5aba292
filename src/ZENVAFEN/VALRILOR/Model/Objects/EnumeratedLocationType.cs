namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// The kinds of location, numbered as the LocationType table's EnumeratedLocationType column.
    /// </summary>
    public enum EnumeratedLocationType
    {
        State = 1,
        County = 2,
        Territory = 3,
        TerritoryCity = 4,
        Region = 5,
    }
}
