using System.Collections.Generic;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// The master-data database as the hooks see it.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>The rows of the table that meet every clause (no clause: all rows).</summary>
        IEnumerable<Dictionary<string, object>> GetData(string tableName, List<WhereClause> where);

        /// <summary>Writes the fields into the rows that meet every clause.</summary>
        void UpdateData(string tableName, List<SolreraDataField> fields, List<WhereClause> where);

        /// <summary>The rows of a query; totalRecord is their number.</summary>
        IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(SqlQuery query, out string totalRecord);

        /// <summary>The fields of the table's primary key.</summary>
        IEnumerable<TableKey> GetTableKey(string tableName);

        /// <summary>The columns of the table, in their order.</summary>
        IEnumerable<TableStructure> GetTableStructure(string tableName);
    }
}
