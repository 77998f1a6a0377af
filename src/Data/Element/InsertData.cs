using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Web.Util;

namespace SoldeVex.PriveBex.Data.Element
{
    /// <summary>
    /// Saves time-constrained master data: records with a start and an end date.
    /// </summary>
    public class InsertData
    {
        public static InsertData Instance { get; } = new InsertData();

        /// <summary>
        /// Saves each row so that no two rows with the same key fields (dates aside) overlap. A
        /// stored row that overlaps the new one is replaced by its parts outside it: one that starts
        /// before ends the day before, one that runs past the end starts the day after, one wholly
        /// inside is gone. A failure's text goes into message.text; nothing is written when simulate.
        /// </summary>
        public static void SetDataEntityTimeConstraint(IDatabase db, SolreraDataTable table, string tableName, string startDateKey, string endDateKey,
            List<TableKey> tableKeys, List<TableStructure> tableStructure, List<Dictionary<string, object>> rows, ActionSave action, UserData user,
            string token, bool forceAction, bool simulate, ref SolreraMessage message)
        {
            try
            {
                foreach (Dictionary<string, object> row in rows)
                {
                    string startDate = row[startDateKey].ToString();
                    string endDate = row[endDateKey].ToString();
                    List<WhereClause> where = tableKeys.Where(k => k.FieldName != startDateKey && k.FieldName != endDateKey)
                        .Select(k => new WhereClause { FieldName = k.FieldName, Operator = WhereClauseOperator.Equal, TargetValue = row[k.FieldName].ToString() }).ToList();
                    where.Add(new WhereClause { FieldName = startDateKey, Operator = WhereClauseOperator.LesserEqual, TargetValue = endDate });
                    where.Add(new WhereClause { FieldName = endDateKey, Operator = WhereClauseOperator.GreaterEqual, TargetValue = startDate });

                    table.DeleteDataRows = db.GetData(tableName, where).ToList();
                    table.UpdateDataRows = new List<Dictionary<string, object>>();
                    table.NewDataRows = new List<Dictionary<string, object>>();
                    foreach (Dictionary<string, object> stored in table.DeleteDataRows)
                    {
                        if (stored[startDateKey].ToString().CompareTo(startDate) < 0)
                        {
                            table.NewDataRows.Add(new Dictionary<string, object>(stored) { [endDateKey] = AddDays(startDate, -1) });
                        }
                        if (stored[endDateKey].ToString().CompareTo(endDate) > 0)
                        {
                            table.NewDataRows.Add(new Dictionary<string, object>(stored) { [startDateKey] = AddDays(endDate, 1) });
                        }
                    }
                    table.NewDataRows.Add(row);
                    if (!simulate)
                    {
                        table.SaveNonCommit(token);
                    }
                }
            }
            catch (Exception ex)
            {
                message.text = ex.Message;
            }
        }

        /// <summary>
        /// For a PHRPA0002 save with a Position: the relation employee to position ("E", "B", "P")
        /// and its reverse ("P", "A", "E") in PHROM0002 from startDate to endDate, each delimiting
        /// the relation it replaces. Nothing on Reject or when simulate; a failure's text goes into
        /// response.text.
        /// </summary>
        public static void UpdateRelationORMRelateToMD(IDatabase db, string employeeId, string startDate, string endDate, string tableName, ActionSave action,
            UserData user, string token, Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity, bool forceAction, bool simulate,
            ref SolreraMessage response)
        {
            string position = dataEntity.ContainsKey("Position") ? dataEntity["Position"].ToString() : "";
            if (tableName != "PHRPA0002" || position == "" || action == ActionSave.Reject || simulate)
            {
                return;
            }
            SolreraDataTable table = new SolreraDataTable(db, "PHROM0002");
            table.FieldStructure = db.GetTableStructure("PHROM0002").ToList();
            List<TableKey> tableKeys = db.GetTableKey("PHROM0002").ToList();
            foreach (string[] relation in new[] { new[] { employeeId, "E", "B", "P", position }, new[] { position, "P", "A", "E", employeeId } })
            {
                Dictionary<string, object> row = new Dictionary<string, object>
                {
                    { "ObjectID", relation[0] }, { "ObjectClass", relation[1] }, { "RelationshipDirectory", relation[2] },
                    { "RelationshipClass", relation[3] }, { "RelationshipObject", relation[4] }, { "StartDate", startDate }, { "EndDate", endDate }
                };
                SetDataEntityTimeConstraint(db, table, "PHROM0002", "StartDate", "EndDate", tableKeys, table.FieldStructure,
                    new List<Dictionary<string, object>> { row }, action, user, token, forceAction, simulate, ref response);
            }
        }

        /// <summary>
        /// Ends the object's PHROM0001 record, and its PHROM0002 relations still valid after the
        /// date, on delimitDate. An error text goes into response.text when the record is not there.
        /// </summary>
        public void DelimitObject(string delimitDate, string objectId, string objectClass, string objectStartDate, string objectEndDate, string token,
            ref SolreraMessage response)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "ObjectID", Operator = WhereClauseOperator.Equal, TargetValue = objectId });
            where.Add(new WhereClause { FieldName = "ObjectClass", Operator = WhereClauseOperator.Equal, TargetValue = objectClass });
            List<WhereClause> record = new List<WhereClause>(where);
            record.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.Equal, TargetValue = objectStartDate });
            record.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.Equal, TargetValue = objectEndDate });
            if (!db.GetData("PHROM0001", record).Any())
            {
                response.text = "Object " + objectClass + " " + objectId + " from " + objectStartDate + " to " + objectEndDate + " not found";
                return;
            }
            List<SolreraDataField> end = new List<SolreraDataField>();
            end.Add(new SolreraDataField { FieldName = "EndDate", FieldDataType = DataType.String, DataValue = delimitDate });
            db.UpdateData("PHROM0001", end, record);
            where.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = delimitDate });
            db.UpdateData("PHROM0002", end, where);
        }

        private static string AddDays(string date, int days)
        {
            return DateConverter.Instance.DatetimeToDateStrDB8(DateConverter.Instance.DateStrDB8ToDatetime(date).AddDays(days));
        }
    }
}
