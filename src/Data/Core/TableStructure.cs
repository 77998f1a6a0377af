namespace SoldeVex.PriveBex.Data.Core
{
    /// <summary>
    /// A column of a table, and whether it belongs to the primary key.
    /// </summary>
    public class TableStructure
    {
        public string FieldName { get; set; }
        public bool IsKey { get; set; }
    }
}
