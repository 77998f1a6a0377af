/*
 * Builds SELECT and UPDATE statements and schema queries as SQL text with quoted names and
 * numbered parameters, and runs every one through GetDataDictionaryByQuery into DbAccess. Where
 * and Quote are internal so SolreraDataTable can build its DELETE and INSERT statements the same
 * way. Key fields come from information_schema through GetTableStructure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Common;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// IDatabase on MariaDB. Table and field names are quoted, values are bound as parameters.
    /// </summary>
    public class MariaDbDatabase : IDatabase
    {
        private readonly DbAccess dbAccess;

        public MariaDbDatabase(DbAccess dbAccess)
        {
            this.dbAccess = dbAccess;
        }

        public IEnumerable<Dictionary<string, object>> GetData(string tableName, List<WhereClause> where)
        {
            List<DbParameter> parameters = new List<DbParameter>();
            // Where fills parameters as it writes the clauses; for example, two clauses bind @w0
            // and @w1.
            string sql = "SELECT * FROM " + Quote(tableName) + Where(where, parameters);
            return GetDataDictionaryByQuery(new SqlQuery(sql, parameters.ToArray()), out string totalRecord);
        }

        public void UpdateData(string tableName, List<SolreraDataField> fields, List<WhereClause> where)
        {
            List<DbParameter> parameters = fields.Select((f, i) => new DbParameter("@f" + i, f.DataValue)).ToList();
            // The fields are bound first as @f0, @f1…, and Where then numbers its clauses from
            // parameters.Count, so after two fields the first clause becomes @w2 and no names
            // clash.
            string sql = "UPDATE " + Quote(tableName) + " SET " + string.Join(", ", fields.Select((f, i) => Quote(f.FieldName) + " = @f" + i)) + Where(where, parameters);
            // The row list an UPDATE returns is empty, so nothing is read back.
            GetDataDictionaryByQuery(new SqlQuery(sql, parameters.ToArray()), out string totalRecord);
        }

        public IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(SqlQuery query, out string totalRecord)
        {
            return dbAccess.ExecuteToDictionary(query.Parameters, out DbParameter[] output, query.Sql, out totalRecord);
        }

        public IEnumerable<TableKey> GetTableKey(string tableName)
        {
            // Keys are the columns whose COLUMN_KEY is PRI; a table without a primary key, or an
            // unknown table, gives none.
            return GetTableStructure(tableName).Where(x => x.IsKey).Select(x => new TableKey { FieldName = x.FieldName });
        }

        public IEnumerable<TableStructure> GetTableStructure(string tableName)
        {
            // DATABASE() limits the lookup to the schema of the current connection.
            SqlQuery query = new SqlQuery("SELECT COLUMN_NAME, COLUMN_KEY FROM information_schema.COLUMNS " +
                "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table ORDER BY ORDINAL_POSITION", new DbParameter("@table", tableName));
            return GetDataDictionaryByQuery(query, out string totalRecord)
                .Select(x => new TableStructure { FieldName = x["COLUMN_NAME"].ToString(), IsKey = x["COLUMN_KEY"].ToString() == "PRI" });
        }

        internal static string Where(List<WhereClause> where, List<DbParameter> parameters)
        {
            // With no clauses there is no WHERE, so GetData reads every row and UpdateData writes
            // every row.
            if (where.Count == 0)
            {
                return "";
            }
            return " WHERE " + string.Join(" AND ", where.Select(w =>
            {
                string name = "@w" + parameters.Count;
                parameters.Add(new DbParameter(name, w.TargetValue));
                return Quote(w.FieldName) + " " + Operator(w.Operator) + " " + name;
            }));
        }

        /// <summary>
        /// The Op aliases share these values, so they map too; any other value throws.
        /// </summary>
        private static string Operator(WhereClauseOperator op)
        {
            switch (op)
            {
                case WhereClauseOperator.Equal: return "=";
                case WhereClauseOperator.NotEqual: return "<>";
                case WhereClauseOperator.Lesser: return "<";
                case WhereClauseOperator.LesserEqual: return "<=";
                case WhereClauseOperator.GreaterEqual: return ">=";
                default: throw new ArgumentOutOfRangeException(nameof(op));
            }
        }

        internal static string Quote(string name)
        {
            // Inner backticks are doubled so the name stays inside its quotes: a`b becomes `a``b`.
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}
