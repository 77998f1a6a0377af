namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// The type of a field's value; DBString is another name of String.
    /// </summary>
    public enum DataType
    {
        String,
        DBString = String
    }
}
