/*
 * Turns one text line into the parameter dictionary a hook method expects, finds the hook class by
 * name in PrePAValidation's assembly and namespace, invokes it, and returns the same dictionary
 * the hook wrote into. Call parses the line, looks up rows and invokes the hook; Run reads the
 * "response" entry the hook leaves and formats it. The caller's database and token pass straight
 * through to the hook.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.HR.Entities.DataContract;
using SoldeVex.PriveBex.Implementation.PA.Validation;
using SoldeVex.PriveBex.Web.Util;

namespace SoldeVex.PriveBex.Example
{
    /// <summary>
    /// The master-data host's part in calling a hook. A call is one line:
    /// &lt;Class&gt;.&lt;Method&gt; &lt;TableName&gt; &lt;Action&gt; Field=Value …
    /// </summary>
    public static class Host
    {
        /// <summary>Calls the hook with the parameters the host gives it, and gives them back with its response.</summary>
        public static Dictionary<string, object> Call(IDatabase db, string line, string token)
        {
            // Runs of spaces collapse, so no value can contain a space; the words are
            // class.method, table, action, then Field=Value pairs.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] hook = words[0].Split('.');
            string tableName = words[1];
            // The split limit of 2 keeps any later '=' in the value, so "Note=a=b" gives Note →
            // "a=b"; a word with no '=' or a repeated field name throws here.
            Dictionary<string, object> dataEntity = words.Skip(3).Select(w => w.Split('=', 2)).ToDictionary(f => f[0], f => (object)f[1]);
            // Only the table's key fields that appear in the line are kept; key fields not given
            // are left out.
            Dictionary<string, object> keyEntity = db.GetTableKey(tableName).Where(k => dataEntity.ContainsKey(k.FieldName)).ToDictionary(k => k.FieldName, k => dataEntity[k.FieldName]);
            string empId = Field(dataEntity, "EmployeeID");
            Dictionary<string, object> mdConf = Row(db, "PCMMDCONF", "TableName", tableName);
            // Missing fields and rows become empty strings or an empty dictionary rather than
            // null; an action that is not an ActionSave name makes Enum.Parse throw.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "tableName", tableName },
                { "action", Enum.Parse<ActionSave>(words[2]) },
                { "db", db },
                { "User", new UserData { UserName = ConfigurationManager.AppSettings["UserName"], LangId = ConfigurationManager.AppSettings["LangId"] } },
                { "emp_id", empId },
                { "s_date", Field(dataEntity, "StartDate") },
                { "e_date", Field(dataEntity, "EndDate") },
                { "startDatePropKey", "StartDate" },
                { "endDatePropKey", "EndDate" },
                { "keyEntity", keyEntity },
                { "dataEntity", dataEntity },
                { "Token", token },
                { "empPayrollControl", Row(db, "PHRPA0015", "EmployeeID", empId) ?? new Dictionary<string, object>() },
                { "mdConf", new V_PCMMDCONF { Payroll = mdConf == null ? "" : mdConf["Payroll"].ToString() } }
            };
            // A class name not found there gives null, and the next line then throws.
            Type type = typeof(PrePAValidation).Assembly.GetType(typeof(PrePAValidation).Namespace + "." + hook[0]);
            MethodInfo method = type.GetMethod(hook[1]);
            // Instance methods run on a fresh object from the parameterless constructor;
            // exceptions from the hook arrive wrapped, which is why Program reports
            // InnerException.
            method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), new object[] { parameters });
            return parameters;
        }

        /// <summary>The response's id, type and text, or a line saying there was none.</summary>
        public static string Run(IDatabase db, string line, string token)
        {
            Dictionary<string, object> parameters = Call(db, line, token);
            if (!parameters.ContainsKey("response"))
            {
                return "no response";
            }
            SolreraMessage response = (SolreraMessage)parameters["response"];
            return response.id + " " + response.type + " " + response.text;
        }

        private static string Field(Dictionary<string, object> dataEntity, string name)
        {
            return dataEntity.ContainsKey(name) ? dataEntity[name].ToString() : "";
        }

        private static Dictionary<string, object> Row(IDatabase db, string tableName, string field, string value)
        {
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = field, Operator = WhereClauseOperator.Equal, TargetValue = value });
            // Null when no row matches; with several matches, the first the database returns.
            return db.GetData(tableName, where).FirstOrDefault();
        }
    }
}
