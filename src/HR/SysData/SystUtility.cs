using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.HR.SysData
{
    public static class SystUtility
    {
        /// <summary>
        /// Whether the master-data table belongs to the category, such as "TM" or "PY", in PCMEPMDCON.
        /// </summary>
        public static bool IsMDTypeInMDCat(IDatabase db, string mdType, string mdCat)
        {
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "TableName", Operator = WhereClauseOperator.Equal, TargetValue = mdType });
            where.Add(new WhereClause { FieldName = "AppCat", Operator = WhereClauseOperator.Equal, TargetValue = mdCat });
            return db.GetData("PCMEPMDCON", where).Any();
        }
    }
}
