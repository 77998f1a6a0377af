namespace SoldeVex.PriveBex.Common
{
    /// <summary>
    /// A named value bound into SQL, such as @EmployeeID.
    /// </summary>
    public class DbParameter
    {
        public DbParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
