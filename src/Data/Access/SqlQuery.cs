using SoldeVex.PriveBex.Common;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// SQL with the parameters that its values are bound through. A plain string is a query
    /// without parameters.
    /// </summary>
    public class SqlQuery
    {
        public SqlQuery(string sql, params DbParameter[] parameters)
        {
            Sql = sql;
            Parameters = parameters;
        }

        public string Sql { get; }
        public DbParameter[] Parameters { get; }

        public static implicit operator SqlQuery(string sql) => new SqlQuery(sql);
    }
}
