namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// A field and the value to write into it.
    /// </summary>
    public class SolreraDataField
    {
        public string FieldName { get; set; }
        public DataType FieldDataType { get; set; }
        public string DataValue { get; set; }
    }
}
