using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Common;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Element
{
    /// <summary>
    /// The rows to insert, update and delete in one table. Rows are found by all their key fields
    /// and only the fields of FieldStructure are written.
    /// </summary>
    public class SolreraDataTable
    {
        private readonly IDatabase db;
        private readonly string tableName;

        public SolreraDataTable(IDatabase db, string tableName)
        {
            this.db = db;
            this.tableName = tableName;
        }

        public List<TableStructure> FieldStructure { get; set; } = new List<TableStructure>();
        public List<Dictionary<string, object>> NewDataRows { get; set; } = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> UpdateDataRows { get; set; } = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> DeleteDataRows { get; set; } = new List<Dictionary<string, object>>();

        /// <summary>
        /// Deletes, updates and inserts the rows, in that order. The token names the host's unit of
        /// work; MariaDB commits each statement as it runs, so no commit is left for the host.
        /// </summary>
        public void SaveNonCommit(string token = null)
        {
            string totalRecord;
            foreach (Dictionary<string, object> row in DeleteDataRows)
            {
                List<DbParameter> parameters = new List<DbParameter>();
                string sql = "DELETE FROM " + MariaDbDatabase.Quote(tableName) + MariaDbDatabase.Where(KeyClauses(row), parameters);
                db.GetDataDictionaryByQuery(new SqlQuery(sql, parameters.ToArray()), out totalRecord);
            }
            foreach (Dictionary<string, object> row in UpdateDataRows)
            {
                List<SolreraDataField> fields = FieldStructure.Where(f => !f.IsKey && row.ContainsKey(f.FieldName))
                    .Select(f => new SolreraDataField { FieldName = f.FieldName, FieldDataType = DataType.String, DataValue = row[f.FieldName] + "" }).ToList();
                db.UpdateData(tableName, fields, KeyClauses(row));
            }
            foreach (Dictionary<string, object> row in NewDataRows)
            {
                List<string> fields = FieldStructure.Where(f => row.ContainsKey(f.FieldName)).Select(f => f.FieldName).ToList();
                DbParameter[] parameters = fields.Select((f, i) => new DbParameter("@v" + i, row[f] + "")).ToArray();
                string sql = "INSERT INTO " + MariaDbDatabase.Quote(tableName) + " (" + string.Join(", ", fields.Select(MariaDbDatabase.Quote)) +
                    ") VALUES (" + string.Join(", ", parameters.Select(p => p.Name)) + ")";
                db.GetDataDictionaryByQuery(new SqlQuery(sql, parameters), out totalRecord);
            }
        }

        private List<WhereClause> KeyClauses(Dictionary<string, object> row)
        {
            return FieldStructure.Where(f => f.IsKey).Select(f => new WhereClause { FieldName = f.FieldName, Operator = WhereClauseOperator.Equal, TargetValue = row[f.FieldName] + "" }).ToList();
        }
    }
}
