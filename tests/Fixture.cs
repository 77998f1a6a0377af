using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Common;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Example;
using Xunit;

// The tests share one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldeVex.PriveBex.Tests
{
    /// <summary>
    /// Rows the tests write and read back, and hook calls made as the host makes them.
    /// </summary>
    public static class Fixture
    {
        public static readonly IDatabase Db = DatabaseFactory.Create();

        /// <summary>Writes a row given as Field=Value pairs, replacing the row with its key.</summary>
        public static void Put(string table, string fields)
        {
            string[][] pairs = fields.Split(' ').Select(f => f.Split('=', 2)).ToArray();
            DbParameter[] values = pairs.Select((f, i) => new DbParameter("@v" + i, f[1])).ToArray();
            Db.GetDataDictionaryByQuery(new SqlQuery("REPLACE INTO " + table + " (" + string.Join(", ", pairs.Select(f => f[0])) + ") VALUES (" +
                string.Join(", ", values.Select(v => v.Name)) + ")", values), out string totalRecord);
        }

        /// <summary>Deletes the rows of the tables whose field holds the value.</summary>
        public static void Clear(string field, string value, params string[] tables)
        {
            foreach (string table in tables)
            {
                Db.GetDataDictionaryByQuery(new SqlQuery("DELETE FROM " + table + " WHERE " + field + " = @v", new DbParameter("@v", value)), out string totalRecord);
            }
        }

        /// <summary>The fields of the rows where field holds value, one string a row, in order.</summary>
        public static List<string> Values(string table, string field, string value, string fields)
        {
            List<WhereClause> where = new List<WhereClause> { new WhereClause { FieldName = field, Operator = WhereClauseOperator.Equal, TargetValue = value } };
            return Db.GetData(table, where).Select(r => string.Join(" ", fields.Split(' ').Select(f => r[f]))).OrderBy(r => r).ToList();
        }

        public static Dictionary<string, object> Call(string line)
        {
            return Host.Call(Db, line, "test");
        }

        /// <summary>The refusal a hook gives, id and text, or null when it lets the save through.</summary>
        public static string Refusal(string line)
        {
            Dictionary<string, object> parameters = Call(line);
            SolreraMessage response = parameters.ContainsKey("response") ? (SolreraMessage)parameters["response"] : null;
            return response == null || response.type != MessageType.E ? null : (response.id + " " + response.text.Trim()).Trim();
        }

        /// <summary>Today moved by years and days, as yyyyMMdd.</summary>
        public static string Date(int years, int days = 0)
        {
            return DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today.AddYears(years).AddDays(days));
        }
    }
}
