namespace ZENVAFEN.VALRILOR.Model.Objects
{
    /// <summary>
    /// The data table that holds a variable's column, keyed by FIPS. Equal by ID.
    /// </summary>
    public class VariableTable
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }

        public override bool Equals(object obj)
        {
            VariableTable variableTable = obj as VariableTable;
            return variableTable != null && variableTable.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
