/*
 * Runs follow-up work after employee records are saved. Each hook takes a shared parameter
 * dictionary by reference, reads its inputs from fixed keys (tableName, emp_id, s_date, e_date,
 * action, simulate, db, keyEntity, dataEntity, User, Token) and reports failures back through
 * parameters["response"]. Saving a PHRPA0002 record can create PHRPA0052 task rows from rules,
 * write PHROM0006 position detail rows, delimit the position object and set SUSER validity ends. A
 * later PHRPA0003 insert uses PHRPA0002 data kept in session state to create more task rows and
 * wage records. Rejecting a PHRPA0032 row deletes its detail rows, and a separate hook marks retro
 * and correction status in PHRPA0015.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.HR.Entities.DataContract;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Web.Util;
using SoldeVex.PriveBex.HR.SysData;
namespace SoldeVex.PriveBex.Implementation.PA.Validation
{
    /// <summary>
    /// Holds the hooks as methods that share no fields, so any state between calls lives in the
    /// parameter dictionary, the database or WebState.SessionVars. The first two methods are static
    /// and the rest are instance methods.
    /// </summary>
    public class PostPAValidation
    {
        /// <summary>
        /// Marks the employee's PHRPA0015 row for payroll correction. When the saved start date
        /// falls in a month that payroll has already reached, it may also move RetroDate back to
        /// that start date. Nothing happens when simulate is true, db is null, empPayrollControl is
        /// empty or mdConf.Payroll is not "1".
        /// </summary>
        public static void UpdateRetroAndCorrectionStatInEmpStat(ref Dictionary<string, object> parameters)
        {
            // A missing key falls back to a default, but a key that is present with a value of the
            // wrong type makes the cast throw.
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string pEmployeeID = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string pStartDate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            pStartDate = string.IsNullOrEmpty(pStartDate) ? "" : pStartDate;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            ActionSave pAction = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();
            UserData userData = parameters.ContainsKey("User") ? (UserData)parameters["User"] : null;
            // This is the same dictionary object the caller passed, so the RetroDate and
            // CorrectStatus values written into it below are visible to the caller as well as to
            // the database.
            Dictionary<string, object> empPayrollControl = parameters.ContainsKey("empPayrollControl") ? (Dictionary<string, object>)parameters["empPayrollControl"] : new Dictionary<string, object>();
            V_PCMMDCONF mdConf = parameters.ContainsKey("mdConf")? (V_PCMMDCONF)parameters["mdConf"] : new V_PCMMDCONF();
            if (!simulate && db != null)
            {
                if (empPayrollControl.Count() > 0)
                {
                    // Payroll must be "1" exactly, compared as a string. A new V_PCMMDCONF is used
                    // when mdConf is absent, and then the result depends on that class's default
                    // Payroll value.
                    if (mdConf.Payroll == "1")
                    {

                        List<SolreraDataField> mdfs = new List<SolreraDataField>();
                        List<WhereClause> whcs = new List<WhereClause>();

                        // Compares the first six characters of the start date with PaymentUpTo as
                        // strings. This needs s_date to have at least six characters, because
                        // Substring throws otherwise, including on the "" default. Example: s_date
                        // "20240315" gives "202403", which is not after PaymentUpTo "202404", so
                        // the retro check runs.
                        if (pStartDate.Substring(0, 6).CompareTo(empPayrollControl["PaymentUpTo"].ToString()) <= 0)
                        {
                            // Keeps the earliest retro date. An empty RetroDate is always
                            // replaced, and an existing one is replaced only when it sorts after
                            // the new start date.
                            if (empPayrollControl["RetroDate"].ToString() == "" || empPayrollControl["RetroDate"].ToString().CompareTo(pStartDate) > 0)
                            {
                                // Updating the in-memory control row first keeps it in step with
                                // the PHRPA0015 update that follows.
                                empPayrollControl["RetroDate"] = pStartDate;
                                mdfs.Clear();
                                mdfs.Add(new SolreraDataField { FieldName = "RetroDate", FieldDataType = DataType.DBString, DataValue = pStartDate });
                                whcs.Clear();
                                whcs.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = pEmployeeID });
                                // Writes only RetroDate, filtered by EmployeeID alone, so every
                                // PHRPA0015 row for that employee is updated.
                                db.UpdateData("PHRPA0015", mdfs, whcs);
                            }
                        }

                        // Runs whenever the payroll guard passes, whether or not the start month
                        // was already paid, so any qualifying save sets CorrectStatus to "1".
                        empPayrollControl["CorrectStatus"] = "1";
                        mdfs.Clear();
                        mdfs.Add(new SolreraDataField { FieldName = "CorrectStatus", FieldDataType = DataType.DBString, DataValue = "1" });
                        whcs.Clear();
                        whcs.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = pEmployeeID });
                        // This is a second, separate UpdateData call, so RetroDate and
                        // CorrectStatus are written by two statements against the same employee
                        // filter.
                        db.UpdateData("PHRPA0015", mdfs, whcs);

                    }
                }

            }
        }

        /// <summary>
        /// Runs after a record is maintained and branches on tableName and action. A PHRPA0002 save
        /// is stored in session, and a PHRPA0002 insert also creates PHRPA0052 task rows. A
        /// PHRPA0003 insert creates task and wage rows from the stored PHRPA0002 data. A PHRPA0032
        /// reject deletes detail rows. Errors from inner steps are collected in one message that is
        /// placed in parameters["response"] only if its type ends up as error.
        /// </summary>
        public static void PostActionAfterMaintainMD(ref Dictionary<string, object> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? parameters["tableName"] as string : "";
            string startDatePropKey = parameters.ContainsKey("startDatePropKey") ? parameters["startDatePropKey"] as string : "";
            string endDatePropKey = parameters.ContainsKey("endDatePropKey") ? parameters["endDatePropKey"] as string : "";
            // Concatenating with "" turns a null emp_id into "" instead of throwing. The s_date
            // and e_date lines call ToString on the value and would throw on a null value.
            string empId = parameters.ContainsKey("emp_id") ? parameters["emp_id"] + "" : "";
            string startDate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string endDate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";

            string Token = parameters.ContainsKey("Token") ? parameters["Token"].ToString() : "";

            empId = string.IsNullOrEmpty(empId) ? "" : empId;
            startDate = string.IsNullOrEmpty(startDate) ? "" : startDate;
            endDate = string.IsNullOrEmpty(endDate) ? "" : endDate;
            IDatabase db = parameters.ContainsKey("db") ? parameters["db"] as IDatabase : null;
            ActionSave action = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? parameters["keyEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? parameters["dataEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            UserData userData = parameters.ContainsKey("User") ? parameters["User"] as UserData : null;
            string message = string.Empty;
            try
            {
                // When simulate is true or db is null, the method does nothing at all, including
                // the session bookkeeping.
                if (!simulate && db != null)
                {
                    // Starts as success and is switched to error by any caught failure below. Each
                    // failure overwrites the text, so only the last error message survives.
                    SolreraMessage pMessage = new SolreraMessage();
                    pMessage.type = MessageType.success;

                    // Saves the key and data of every PHRPA0002 save, whatever the action, so that
                    // a later PHRPA0003 insert in the same session can read them. The PHRPA0003
                    // insert must therefore come after the PHRPA0002 save.
                    if (tableName.CompareTo("PHRPA0002") == 0)
                    {
                        WebState.SessionVars["md0002_key"] = keyEntity;
                        WebState.SessionVars["md0002_data"] = dataEntity;
                    }

                    // dataEntity must contain startDatePropKey, endDatePropKey, MovementType,
                    // MovementReason, EmployeeStatus, EmployeeType, EmployeeSubType and Job. A
                    // missing key throws from the dictionary indexer, and the outer catch rethrows
                    // it.
                    if (tableName.CompareTo("PHRPA0002") == 0 && action == ActionSave.Insert)
                    {
                        string _startDt = dataEntity[startDatePropKey].ToString();
                        string _endDt = dataEntity[endDatePropKey].ToString();
                        // The record start date is the base from which every day offset in the
                        // matching rules is counted.
                        DateTime pDt = DateConverter.Instance.DateStrDB8ToDatetime(_startDt);
                        string mov_type = dataEntity["MovementType"].ToString();
                        string mov_reason = dataEntity["MovementReason"].ToString();
                        string emp_status = dataEntity["EmployeeStatus"].ToString();
                        string emp_type = dataEntity["EmployeeType"].ToString();
                        string emp_subtype = dataEntity["EmployeeSubType"].ToString();
                        string job = dataEntity["Job"].ToString();

                        Dictionary<string, object> keyData = new Dictionary<string, object>();
                        Dictionary<string, object> dataData = new Dictionary<string, object>();

                        // Loads every PHRPAAUTOFREM rule without a filter and does the matching in
                        // memory.
                        var autoFREMs = db.GetData("PHRPAAUTOFREM", new List<WhereClause>());
                        // A rule matches when each field either equals the record's value or is
                        // the wildcard "*". Here all five payroll columns must be "*", so rules
                        // that depend on payroll data match only later, on the PHRPA0003 path.
                        // Example: a rule with MovementType "*" and Job equal to the record's Job
                        // matches any movement type for that job.
                        var odAutoFREMs = from x in autoFREMs.AsParallel()
                                          where (x["MovementType"] + "" == mov_type || x["MovementType"] + "" == "*") &&
                                              (x["MovementReason"] + "" == mov_reason || x["MovementReason"] + "" == "*") &&
                                              (x["EmployeeStatus"] + "" == emp_status || x["EmployeeStatus"] + "" == "*") &&
                                              (x["EmployeeType"] + "" == emp_type || x["EmployeeType"] + "" == "*") &&
                                              (x["EmployeeSubType"] + "" == emp_subtype || x["EmployeeSubType"] + "" == "*") &&
                                              (x["Job"] + "" == job || x["Job"] + "" == "*") &&
                                              (x["PayrollType"] + "" == "*" && x["PayrollArea"] + "" == "*" && x["PayrollClass"] + "" == "*" && x["PayrollGradeMin"] + "" == "*" && x["PayrollGradeMax"] + "" == "*")
                                          select x;

                        simulate = odAutoFREMs.AsParallel().Count() == 0 ? false : true;
                        // Creates one PHRPA0052 row per matching rule. If none match, nothing is
                        // written.
                        foreach (Dictionary<string, object> autoFREM in odAutoFREMs)
                        {
                            {
                                keyData.Clear();
                                dataData.Clear();
                                keyData = new Dictionary<string, object>() { { "EmployeeID", empId } };
                                // StartReminder, EndReminder and DateOfTask are whole-day offsets
                                // added to the record start date. For example, "-7" gives seven
                                // days before it and "0" gives the start date itself. int.Parse
                                // here is outside the inner try, so a non-numeric offset or a null
                                // userData escapes to the outer catch and is rethrown.
                                dataData = new Dictionary<string, object>() {
                                    {"EmployeeID", empId},
                                    {startDatePropKey, SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["StartReminder"].ToString())))},
                                    {endDatePropKey, SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["EndReminder"].ToString())))},
                                    {"DateOfTask", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["DateOfTask"].ToString())))},
                                    {"TaskType", autoFREM["TaskType"].ToString()},
                                    {"TaskStatus", autoFREM["TaskStatus"].ToString()},
                                    {"Notes", autoFREM["Notes"].ToString()},
                                    {"PIC1", autoFREM["PIC1"].ToString()},
                                    {"PIC2", autoFREM["PIC2"].ToString()},
                                    {"PIC3", autoFREM["PIC3"].ToString()},
                                    {"PIC4", autoFREM["PIC4"].ToString()},
                                    {"CreateBy", userData.UserName },
                                    {"CreateDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)},
                                    {"ChangeBy", userData.UserName },
                                    {"ChangeDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)}
                                };
                                List<Dictionary<string, object>> mdTransaction = new List<Dictionary<string, object>>();
                                mdTransaction.Add(dataData);
                                // A failed insert is recorded in pMessage as an error and does not
                                // abort the remaining rules or the hook, which returns it as its response.
                                try
                                {
                                    // Table metadata is loaded again for each rule. The insert
                                    // goes through SetDataEntityTimeConstraint with
                                    // ActionSave.Approve, which also receives the key list and the
                                    // start and end date property names of PHRPA0052.
                                    SolreraDataTable mdAutoFREM = new SolreraDataTable(db, "PHRPA0052");
                                    List<TableKey> tkAutoFREM = db.GetTableKey("PHRPA0052").ToList<TableKey>();
                                    List<TableStructure> tsAutoFREM = mdAutoFREM.FieldStructure = db.GetTableStructure("PHRPA0052").ToList<TableStructure>();
                                    SoldeVex.PriveBex.Data.Element.InsertData.SetDataEntityTimeConstraint(db, mdAutoFREM, "PHRPA0052",
                                        startDatePropKey, endDatePropKey, tkAutoFREM, tsAutoFREM, mdTransaction, ActionSave.Approve, userData,
                                        Token, false, false, ref pMessage);
                                    // A non-blank message from the insert is treated as a failure
                                    // by turning it into an exception, so the catch below marks
                                    // pMessage as an error.
                                    if (!string.IsNullOrWhiteSpace(pMessage.text))
                                    {
                                        throw new Exception(pMessage.text);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    pMessage.type = MessageType.error;
                                    pMessage.text = ex.Message;
                                }
                            }
                        }
                    }

                    // The PHRPA0003 insert supplies the payroll values, while the movement,
                    // status, type and job values come from the PHRPA0002 data saved earlier in
                    // the session. The session entries are removed at the end of this branch even
                    // when no stored key was found.
                    if (tableName.CompareTo("PHRPA0003") == 0 && action == ActionSave.Insert)
                    {
                        // The session values are cast directly. A stored key dictionary that is
                        // null or empty skips all rule processing below.
                        Dictionary<string, object> orgKeyEntity = (Dictionary<string, object>)WebState.SessionVars["md0002_key"];
                        Dictionary<string, object> orgDataEntity = (Dictionary<string, object>)WebState.SessionVars["md0002_data"];
                        if (orgKeyEntity != null && orgKeyEntity.Count() != 0)
                        {
                            string _startDt = orgDataEntity[startDatePropKey].ToString();
                            string _endDt = orgDataEntity[endDatePropKey].ToString();

                            DateTime pDt = SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DateStrDB8ToDatetime(_startDt);
                            string mov_type = orgDataEntity["MovementType"].ToString();
                            string mov_reason = orgDataEntity["MovementReason"].ToString();
                            string emp_status = orgDataEntity["EmployeeStatus"].ToString();
                            string emp_type = orgDataEntity["EmployeeType"].ToString();
                            string emp_subtype = orgDataEntity["EmployeeSubType"].ToString();
                            string job = orgDataEntity["Job"].ToString();
                            // The payroll values are read from the current PHRPA0003 dataEntity.
                            // Its PayrollIndustry value is matched against the rules' PayrollType
                            // column.
                            string pay_type = dataEntity["PayrollIndustry"].ToString();
                            string pay_area = dataEntity["PayrollArea"].ToString();
                            string pay_class = dataEntity["PayrollClass"].ToString();
                            string pay_grade = dataEntity["PayrollGrade"].ToString();

                            Dictionary<string, object> keyData = new Dictionary<string, object>();
                            Dictionary<string, object> dataData = new Dictionary<string, object>();

                            // The outer guard has already required simulate to be false on entry,
                            // so this inner check does not skip anything on this path.
                            if (!simulate)
                            {

                                var autoFREMs = db.GetData("PHRPAAUTOFREM", new List<WhereClause>());
                                // This uses the same wildcard matching as the PHRPA0002 path, plus
                                // the payroll filters. The grade must lie between PayrollGradeMin
                                // and PayrollGradeMax inclusive, compared as strings, so "10"
                                // sorts before "9". Either bound can be "*" to leave that side
                                // open.
                                var podAutoFREMs = from x in autoFREMs.AsParallel()
                                                   where (x["MovementType"] + "" == mov_type || x["MovementType"] + "" == "*") &&
                                                       (x["MovementReason"] + "" == mov_reason || x["MovementReason"] + "" == "*") &&
                                                       (x["EmployeeStatus"] + "" == emp_status || x["EmployeeStatus"] + "" == "*") &&
                                                       (x["EmployeeType"] + "" == emp_type || x["EmployeeType"] + "" == "*") &&
                                                       (x["EmployeeSubType"] + "" == emp_subtype || x["EmployeeSubType"] + "" == "*") &&
                                                       (x["Job"] + "" == job || x["Job"] + "" == "*") &&
                                                       (x["PayrollType"] + "" == pay_type || x["PayrollType"] + "" == "*") &&
                                                       (x["PayrollArea"] + "" == pay_area || x["PayrollArea"] + "" == "*") &&
                                                       (x["PayrollClass"] + "" == pay_class || x["PayrollClass"] + "" == "*") &&
                                                       ((x["PayrollGradeMin"] + "").CompareTo(pay_grade) <= 0 || x["PayrollGradeMin"] + "" == "*") &&
                                                       ((x["PayrollGradeMax"] + "").CompareTo(pay_grade) >= 0 || x["PayrollGradeMax"] + "" == "*")
                                                   select x;

                                // As on the PHRPA0002 path, there is one PHRPA0052 row per rule,
                                // with offsets counted from the PHRPA0002 start date and each
                                // insert failure recorded in pMessage.
                                foreach (Dictionary<string, object> autoFREM in podAutoFREMs)
                                {
                                    {
                                        keyData.Clear();
                                        dataData.Clear();
                                        keyData = new Dictionary<string, object>() { { "EmployeeID", empId } };
                                        dataData = new Dictionary<string, object>() {
                                            {"EmployeeID", empId},
                                            {startDatePropKey, SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["StartReminder"].ToString())))},
                                            {endDatePropKey, SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["EndReminder"].ToString())))},
                                            {"DateOfTask", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(pDt.AddDays(int.Parse(autoFREM["DateOfTask"].ToString())))},
                                            {"TaskType", autoFREM["TaskType"].ToString()},
                                            {"TaskStatus", autoFREM["TaskStatus"].ToString()},
                                            {"Notes", autoFREM["Notes"].ToString()},
                                            {"PIC1", autoFREM["PIC1"].ToString()},
                                            {"PIC2", autoFREM["PIC2"].ToString()},
                                            {"PIC3", autoFREM["PIC3"].ToString()},
                                            {"PIC4", autoFREM["PIC4"].ToString()},
                                            {"CreateBy", userData.UserName },
                                            {"CreateDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)},
                                            {"ChangeBy", userData.UserName },
                                            {"ChangeDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)}
                                        };
                                        List<Dictionary<string, object>> mdTransaction = new List<Dictionary<string, object>>();
                                        mdTransaction.Add(dataData);
                                        try
                                        {
                                            SolreraDataTable mdAutoFREM = new SolreraDataTable(db, "PHRPA0052");
                                            List<TableKey> tkAutoFREM = db.GetTableKey("PHRPA0052").ToList<TableKey>();
                                            List<TableStructure> tsAutoFREM = mdAutoFREM.FieldStructure = db.GetTableStructure("PHRPA0052").ToList<TableStructure>();
                                            SoldeVex.PriveBex.Data.Element.InsertData.SetDataEntityTimeConstraint(db, mdAutoFREM, "PHRPA0052",
                                                startDatePropKey, endDatePropKey, tkAutoFREM, tsAutoFREM, mdTransaction, ActionSave.Approve, userData,
                                                Token, false, false, ref pMessage);
                                            if (!string.IsNullOrWhiteSpace(pMessage.text))
                                            {
                                                throw new Exception(pMessage.text);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            pMessage.type = MessageType.error;
                                            pMessage.text = ex.Message;
                                        }
                                    }
                                }
                            }

                            // Wage rules are loaded unfiltered and, unlike task rules, are not
                            // matched on Job. Each matching rule names in MDType the table that
                            // its generated row goes into.
                            var autoWages = db.GetData("PHRPAAUTOWAGE", new List<WhereClause>());
                            var podAutoWages = from x in autoWages.AsParallel().ToList()
                                               where (x["MovementType"] + "" == mov_type || x["MovementType"] + "" == "*") &&
                                                    (x["MovementReason"] + "" == mov_reason || x["MovementReason"] + "" == "*") &&
                                                    (x["EmployeeStatus"] + "" == emp_status || x["EmployeeStatus"] + "" == "*") &&
                                                    (x["EmployeeType"] + "" == emp_type || x["EmployeeType"] + "" == "*") &&
                                                    (x["EmployeeSubType"] + "" == emp_subtype || x["EmployeeSubType"] + "" == "*") &&
                                                    (x["PayrollType"] + "" == pay_type || x["PayrollType"] + "" == "*") &&
                                                    (x["PayrollArea"] + "" == pay_area || x["PayrollArea"] + "" == "*") &&
                                                    (x["PayrollClass"] + "" == pay_class || x["PayrollClass"] + "" == "*") &&
                                                    ((x["PayrollGradeMin"] + "").CompareTo(pay_grade) <= 0 || x["PayrollGradeMin"] + "" == "*") &&
                                                    ((x["PayrollGradeMax"] + "").CompareTo(pay_grade) >= 0 || x["PayrollGradeMax"] + "" == "*")
                                               select x;
                            // Each matching wage rule produces one row, dated by default with the
                            // start and end of the PHRPA0002 record.
                            foreach (Dictionary<string, object> autoWage in podAutoWages)
                            {
                                {
                                    keyData.Clear();
                                    dataData.Clear();

                                    string s_date = _startDt;
                                    string e_date = _endDt;
                                    // For PHRPA0005, the end date is cut to the last day of the
                                    // start month instead of the record's end. Replacing the last
                                    // two characters with "01" gives the first of the month.
                                    // Adding one month and subtracting one day then gives, for a
                                    // start on day 15 of a 30-day month, day 30 of that month.
                                    if (autoWage["MDType"].ToString().CompareTo("PHRPA0005") == 0)
                                    {
                                        DateTime sDate = SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DateStrDB8ToDatetime(s_date.Substring(0, 6) + "01");
                                        e_date = SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB8(sDate.AddMonths(1).AddDays(-1));
                                    }

                                    keyData = new Dictionary<string, object>() { { "EmployeeID", empId } };
                                    // The rule's WageTypeGenerated value becomes the new row's
                                    // WageType. Number, Amount, Flag and Currency are copied from
                                    // the rule as strings.
                                    dataData = new Dictionary<string, object>() {
                                        {"EmployeeID", empId},
                                        {startDatePropKey, s_date},
                                        {endDatePropKey, e_date},
                                        {"WageType", autoWage["WageTypeGenerated"].ToString()},
                                        {"Number", autoWage["Number"].ToString()},
                                        {"Amount", autoWage["Amount"].ToString()},
                                        {"Flag",  autoWage["Flag"].ToString()},
                                        {"Currency", autoWage["Currency"].ToString()},
                                        {"CreateBy", userData.UserName },
                                        {"CreateDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)},
                                        {"ChangeBy", userData.UserName },
                                        {"ChangeDate", SoldeVex.PriveBex.Core.Util.DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now)}
                                    };
                                    List<Dictionary<string, object>> mdTransaction = new List<Dictionary<string, object>>();
                                    mdTransaction.Add(dataData);
                                    // The row is written only when IsMDTypeInMDCat confirms that
                                    // MDType belongs to category "PY". A rule whose MDType fails
                                    // this check is skipped without any message.
                                    if (SoldeVex.PriveBex.HR.SysData.SystUtility.IsMDTypeInMDCat(db, autoWage["MDType"].ToString(), "PY"))
                                    {
                                        try
                                        {
                                            // Metadata is loaded for the table named by the rule,
                                            // so different rules can write into different tables
                                            // during one call.
                                            SolreraDataTable mdAutoWage = new SolreraDataTable(db, autoWage["MDType"].ToString());
                                            List<TableKey> tkAutoWage = db.GetTableKey(autoWage["MDType"].ToString()).ToList<TableKey>();
                                            List<TableStructure> tsAutoWage = mdAutoWage.FieldStructure = db.GetTableStructure(autoWage["MDType"].ToString()).ToList<TableStructure>();
                                            SoldeVex.PriveBex.Data.Element.InsertData.SetDataEntityTimeConstraint(db, mdAutoWage, autoWage["MDType"].ToString(),
                                                startDatePropKey, endDatePropKey, tkAutoWage, tsAutoWage, mdTransaction, ActionSave.Approve, userData,
                                                Token, false, false, ref pMessage);
                                            if (!string.IsNullOrWhiteSpace(pMessage.text))
                                            {
                                                throw new Exception(pMessage.text);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            pMessage.type = MessageType.error;
                                            pMessage.text = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                        // This clears the PHRPA0002 data so that a later PHRPA0003 insert cannot
                        // reuse it. The clearing happens only on the PHRPA0003 insert path.
                        WebState.SessionVars.Remove("md0002_key");
                        WebState.SessionVars.Remove("md0002_data");
                    }
                    else
                        if (tableName.CompareTo("PHRPA0032") == 0 && action == ActionSave.Reject)
                        {
                            // keyEntity must contain all five keys. EndDate and StartDate are read
                            // but not used in the delete filters below, which use EmployeeID,
                            // LoanType and Sequence.
                            string employeeid = keyEntity["EmployeeID"].ToString();
                            string startdate = keyEntity["StartDate"].ToString();
                            string enddate = keyEntity["EndDate"].ToString();
                            string loantype = keyEntity["LoanType"].ToString();
                            string sequence = keyEntity["Sequence"].ToString();

                            // Each detail table is deleted in its own try block, so a failure in
                            // one table does not stop deletion in the others; the failure is
                            // recorded in pMessage. SaveNonCommit leaves committing to the caller.
                            try
                            {
                                // Sequence from the PHRPA0032 key is matched against the detail
                                // table's LoanSequence column.
                                List<WhereClause> whcI = new List<WhereClause>();
                                whcI.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = employeeid });
                                whcI.Add(new WhereClause() { FieldName = "LoanType", Operator = WhereClauseOperator.OpEqual, TargetValue = loantype });
                                whcI.Add(new WhereClause() { FieldName = "LoanSequence", Operator = WhereClauseOperator.OpEqual, TargetValue = sequence });
                                var mdLoan = db.GetData("PHRPA0033", whcI);
                                SolreraDataTable mdtableI = new SolreraDataTable(db, "PHRPA0033");
                                List<TableStructure> lsStrI = mdtableI.FieldStructure = db
                                    .GetTableStructure("PHRPA0033").ToList<TableStructure>();
                                // All rows found for the employee, type and sequence are marked
                                // for deletion. An empty result just means there is nothing to
                                // delete.
                                mdtableI.DeleteDataRows = mdLoan.ToList<Dictionary<string, object>>();
                                mdtableI.SaveNonCommit();
                            }
                            catch (Exception ex)
                            {
                                pMessage.type = MessageType.error;
                                pMessage.text = ex.Message;
                            }

                            try
                            {
                                List<WhereClause> whcI = new List<WhereClause>();
                                whcI.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = employeeid });
                                whcI.Add(new WhereClause() { FieldName = "LoanType", Operator = WhereClauseOperator.OpEqual, TargetValue = loantype });
                                whcI.Add(new WhereClause() { FieldName = "LoanSequence", Operator = WhereClauseOperator.OpEqual, TargetValue = sequence });
                                var mdLoan = db.GetData("PHRPA0034", whcI);
                                SolreraDataTable mdtableI = new SolreraDataTable(db, "PHRPA0034");
                                List<TableStructure> lsStrI = mdtableI.FieldStructure = db
                                    .GetTableStructure("PHRPA0034").ToList<TableStructure>();
                                mdtableI.DeleteDataRows = mdLoan.ToList<Dictionary<string, object>>();
                                mdtableI.SaveNonCommit();
                            }
                            catch (Exception ex)
                            {
                                pMessage.type = MessageType.error;
                                pMessage.text = ex.Message;
                            }

                            try
                            {
                                List<WhereClause> whcI = new List<WhereClause>();
                                whcI.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = employeeid });
                                whcI.Add(new WhereClause() { FieldName = "LoanType", Operator = WhereClauseOperator.OpEqual, TargetValue = loantype });
                                whcI.Add(new WhereClause() { FieldName = "LoanSequence", Operator = WhereClauseOperator.OpEqual, TargetValue = sequence });
                                var mdLoan = db.GetData("PHRPA0035", whcI);
                                SolreraDataTable mdtableI = new SolreraDataTable(db, "PHRPA0035");
                                List<TableStructure> lsStrI = mdtableI.FieldStructure = db
                                    .GetTableStructure("PHRPA0035").ToList<TableStructure>();
                                mdtableI.DeleteDataRows = mdLoan.ToList<Dictionary<string, object>>();
                                mdtableI.SaveNonCommit();
                            }
                            catch (Exception ex)
                            {
                                pMessage.type = MessageType.error;
                                pMessage.text = ex.Message;
                            }
                        }
                    // A success message is never returned, so callers should treat a missing
                    // response key as success.
                    if (pMessage.type == MessageType.error)
                    {
                        parameters["response"] = pMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs UpdatePositionDetail first and then InsertData.UpdateRelationORMRelateToMD with the
        /// same parameters. Any message text from the second call is replaced by message 000005 in
        /// the user's language. Nothing runs when db is null.
        /// </summary>
        public void UpdateRelationORMRelateToMD(ref Dictionary<string, object> parameters)
        {
            string tablename = parameters.ContainsKey("tableName") ? parameters["tableName"] as string : "";
            string m_Employee_Id = parameters.ContainsKey("emp_id") ? parameters["emp_id"] + "" : "";
            string startdate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string enddate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";

            string Token = parameters.ContainsKey("Token") ? parameters["Token"].ToString() : "";

            m_Employee_Id = string.IsNullOrEmpty(m_Employee_Id) ? "" : m_Employee_Id;
            startdate = string.IsNullOrEmpty(startdate) ? "" : startdate;
            enddate = string.IsNullOrEmpty(enddate) ? "" : enddate;
            IDatabase db = parameters.ContainsKey("db") ? parameters["db"] as IDatabase : null;
            ActionSave action = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? parameters["keyEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? parameters["dataEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            UserData userData = parameters.ContainsKey("User") ? parameters["User"] as UserData : null;
            string message = string.Empty;
            SolreraMessage response = new SolreraMessage();
            if (db != null)
            {
                // UpdatePositionDetail opens its own connection through DatabaseFactory.Create
                // rather than using db, so its writes are not made through the handle used by the
                // next call.
                UpdatePositionDetail(ref parameters);
                SoldeVex.PriveBex.Data.Element.InsertData.UpdateRelationORMRelateToMD(db, m_Employee_Id, startdate, enddate, tablename, action, userData, Token, keyEntity, dataEntity, forceAction, simulate, ref response);
                // Only whether text exists is checked. The original text is dropped, and message
                // is still empty when it is passed as the parameter.
                if (!string.IsNullOrEmpty(response.text))
                {

                    // userData must not be null here, because LangId is read from it.
                    response = GetMessage.GetMessageWithParam("000005", userData.LangId, message);
                    parameters["response"] = response;
                }
            }
        }
        /// <summary>
        /// When a PHRPA0002 record carries both a terminating movement type and a terminating
        /// employee status, delimits the position object ("P") named in the record at e_date. Both
        /// terminating lists are comma-separated Value1 entries in PCMEPGENPARAM.
        /// </summary>
        public void DelimitRelationORMFromMD(ref Dictionary<string, object> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? parameters["tableName"] as string : "";
            string m_Employee_Id = parameters.ContainsKey("emp_id") ? parameters["emp_id"] + "" : "";
            string startdate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string enddate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";

            string Token = parameters.ContainsKey("Token") ? parameters["Token"].ToString() : "";

            string PositionID = parameters.ContainsKey("Position") ? parameters["Position"].ToString() : "";
            // This reads the same tableName key as above, but it uses ToString, so a null value
            // throws instead of becoming "".
            string MDTypeUsed = parameters.ContainsKey("tableName") ? parameters["tableName"].ToString() : "";

            m_Employee_Id = string.IsNullOrEmpty(m_Employee_Id) ? "" : m_Employee_Id;
            startdate = string.IsNullOrEmpty(startdate) ? "" : startdate;
            enddate = string.IsNullOrEmpty(enddate) ? "" : enddate;
            // Unlike the other hooks, a missing db key falls back to a new connection from
            // DatabaseFactory. A db key that is present but holds a non-IDatabase value becomes
            // null and skips everything.
            IDatabase db = parameters.ContainsKey("db") ? parameters["db"] as IDatabase : DatabaseFactory.Create();
            ActionSave action = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? parameters["keyEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? parameters["dataEntity"] as Dictionary<string, object> : new Dictionary<string, object>();
            UserData userData = parameters.ContainsKey("User") ? parameters["User"] as UserData : null;
            string message = string.Empty;
            SolreraMessage response = new SolreraMessage();
            if (db != null)
            {
                // The table name is compared case-insensitively, so "PHRPA0002" and "phrpa0002"
                // both match.
                if (MDTypeUsed.ToLower() == "phrpa0002")
                {
                    string EmployeeStatus = dataEntity.ContainsKey("EmployeeStatus") ? dataEntity["EmployeeStatus"].ToString() : "";
                    string MovementType = dataEntity.ContainsKey("MovementType") ? dataEntity["MovementType"].ToString() : "";
                    // The Position parameter read earlier is replaced by the record's Position, or
                    // by "" when the record has none.
                    PositionID = dataEntity.ContainsKey("Position") ? dataEntity["Position"].ToString() : "";
                    string EstatTermCode = "";
                    string MovTermCode = "";
                    string[] lsArrTermCode = null;
                    string[] lsArrMovTypeCode = null;
                    List<WhereClause> whcEST = new List<WhereClause>();
                    whcEST.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.OpEqual, TargetValue = "HR_MOV_TYPE_TERMINATE" });
                    var mdParamT = db.GetData("PCMEPGENPARAM", whcEST);
                    if (mdParamT.Count() > 0)
                    {
                        MovTermCode = mdParamT.FirstOrDefault()["Value1"] + "";
                        lsArrMovTypeCode = MovTermCode.Split(',');
                        // After filtering, the array holds only the entries equal to the record's
                        // MovementType. For example, Value1 "A,B" with MovementType "B" leaves one
                        // entry. Entries are not trimmed, so "A, B" would not match "B".
                        lsArrMovTypeCode = lsArrMovTypeCode.Where(a => a == MovementType).ToArray();
                    }
                    whcEST.Clear();
                    whcEST.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.OpEqual, TargetValue = "EMPSTATTERMINATECODE" });
                    var mdParam = db.GetData("PCMEPGENPARAM", whcEST);
                    if (mdParam.Count() > 0)
                    {
                        EstatTermCode = mdParam.FirstOrDefault()["Value1"] + "";
                        lsArrTermCode = EstatTermCode.Split(',');
                        lsArrTermCode = lsArrTermCode.Where(a => a == EmployeeStatus).ToArray();
                    }
                    // Both arrays stay null when their PCMEPGENPARAM row is missing, and Count()
                    // on a null array throws, so both parameter rows must exist.
                    if (lsArrMovTypeCode.Count() > 0 && lsArrTermCode.Count() > 0)
                    {
                        if (PositionID != "")
                        {
                            string ThroughDate = "";
                            whcEST.Clear();
                            // Finds the PHROM0001 row for the position that is valid on the end
                            // date, meaning its StartDate is on or before e_date and its EndDate
                            // is on or after it.
                            whcEST.Add(new WhereClause() { FieldName = "ObjectID", Operator = WhereClauseOperator.OpEqual, TargetValue = PositionID });
                            whcEST.Add(new WhereClause() { FieldName = "StartDate", Operator = WhereClauseOperator.OpLessThanOrEqual, TargetValue = enddate });
                            whcEST.Add(new WhereClause() { FieldName = "EndDate", Operator = WhereClauseOperator.OpGreaterThanOrEqual, TargetValue = enddate });
                            Dictionary<string, object> keyEntityPos = db.GetData("PHROM0001", whcEST).FirstOrDefault();
                            // When no row is found, the null-conditional access passes "" for both
                            // dates. DelimitObject reports problems through response.
                            SoldeVex.PriveBex.Data.Element.InsertData.Instance.DelimitObject(enddate, PositionID, "P", "" + keyEntityPos?["StartDate"], "" + keyEntityPos?["EndDate"], Token, ref response);
                            // As in UpdateRelationORMRelateToMD, any error text is replaced by
                            // message 000005 before it is returned.
                            if (!string.IsNullOrEmpty(response.text))
                            {
                                response = GetMessage.GetMessageWithParam("000005", userData.LangId, message);
                                parameters["response"] = response;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When a PHRPA0002 record with a terminating employee status is saved, sets ValidThrough
        /// on every SUSER account linked to the employee through SUSERGENERALDATA. On reject it
        /// uses e_date, and on any other action it uses s_date.
        /// </summary>
        public void UpdateUserResign(ref Dictionary<string, object> parameters)
        {
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            string pEmployeeId = parameters.ContainsKey("emp_id") ? parameters["emp_id"].ToString() : "";
            string pStartDate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string pEndDate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            string pToken = parameters.ContainsKey("Token") ? parameters["Token"].ToString() : "";
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            ActionSave pAction = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            pEmployeeId = string.IsNullOrEmpty(pEmployeeId) ? "" : pEmployeeId;
            pStartDate = string.IsNullOrEmpty(pStartDate) ? "" : pStartDate;
            pEndDate = string.IsNullOrEmpty(pEndDate) ? "" : pEndDate;
            string message = string.Empty;
            List<WhereClause> whcPS = new List<WhereClause>();
            string[] lsArrTermCode = null;
            string EstatTermCode = "";
            string EmployeeStatus = dataEntity.ContainsKey("EmployeeStatus") ? dataEntity["EmployeeStatus"].ToString() : "";
            whcPS.Clear();
            whcPS.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.OpEqual, TargetValue = "EMPSTATTERMINATECODE" });
            // db is used here before the null check below, and lsArrTermCode stays null when the
            // EMPSTATTERMINATECODE row is missing.
            var mdParam = db.GetData("PCMEPGENPARAM", whcPS);
            if (mdParam.Count() > 0)
            {
                EstatTermCode = mdParam.FirstOrDefault()["Value1"].ToString();
                lsArrTermCode = EstatTermCode.Split(',');
                lsArrTermCode = lsArrTermCode.Where(a => a == EmployeeStatus).ToArray();
            }
            // Apart from the checks on this line, the action does not gate this path; it only
            // chooses which date is written.
            if (db != null && tableName == "PHRPA0002" && !simulate && lsArrTermCode.Count() > 0)
            {
                whcPS.Clear();
                whcPS.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.OpEqual, TargetValue = pEmployeeId });
                // This finds every user linked to the employee, so one employee with several user
                // names updates several SUSER rows.
                var userPerGroup = db.GetData("SUSERGENERALDATA", whcPS);
                if (userPerGroup.Count() > 0)
                {
                    List<Dictionary<string, object>> lsDataUUpdate = new List<Dictionary<string, object>>();
                    SolreraDataTable mdTableU = new SolreraDataTable(db, "SUSER");
                    mdTableU.FieldStructure = db.GetTableStructure("SUSER").ToList<TableStructure>();
                    foreach (var item in userPerGroup)
                    {
                        whcPS.Clear();
                        // Reusing whcPS means the EmployeeID filter is cleared and replaced by a
                        // UserName filter for each lookup.
                        whcPS.Add(new WhereClause() { FieldName = "UserName", Operator = WhereClauseOperator.OpEqual, TargetValue = item["UserName"].ToString() });
                        var userS = db.GetData("SUSER", whcPS);
                        if (userS.Count() > 0)
                        {
                            var dataE = userS.FirstOrDefault();
                            // Example: a reject writes the e_date value as ValidThrough, while
                            // approve and insert write the s_date value.
                            if (pAction == ActionSave.Reject)
                                dataE["ValidThrough"] = pEndDate;
                            else
                                dataE["ValidThrough"] = pStartDate;
                            // Users without a matching SUSER row are skipped, and only the first
                            // SUSER row per user name is updated.
                            lsDataUUpdate.Add(dataE);
                        }
                    }
                    // All collected SUSER rows are saved in one SaveNonCommit call with the token.
                    mdTableU.UpdateDataRows = lsDataUUpdate;
                    mdTableU.SaveNonCommit(pToken);
                }
            }

        }
        /// <summary>
        /// Keeps the PHROM0006 position detail row for the record's Position in step with a
        /// PHRPA0002 save. Depending on the action, it inserts a new row built from dataEntity,
        /// updates the row valid at s_date, and sets or clears VacancyStatus "V". On insert, it
        /// also marks the employee's previous position vacant.
        /// </summary>
        public void UpdatePositionDetail(ref Dictionary<string, object> parameters)
        {
            // This always opens a fresh connection through DatabaseFactory and ignores any db key
            // in parameters.
            IDatabase db = DatabaseFactory.Create();
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            string pEmployeeId = parameters.ContainsKey("emp_id") ? parameters["emp_id"].ToString() : "";
            string pStartDate = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            string pEndDate = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            string pToken = parameters.ContainsKey("Token") ? parameters["Token"].ToString() : "";
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            ActionSave pAction = parameters.ContainsKey("action") ? (ActionSave)parameters["action"] : ActionSave.Approve;
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();
            // Starts empty so that FirstOrDefault below returns null when no Position is given.
            IEnumerable<Dictionary<string, object>> odPOSDet = new List<Dictionary<string, object>>();
            pEmployeeId = string.IsNullOrEmpty(pEmployeeId) ? "" : pEmployeeId;
            pStartDate = string.IsNullOrEmpty(pStartDate) ? "" : pStartDate;
            pEndDate = string.IsNullOrEmpty(pEndDate) ? "" : pEndDate;
            string message = string.Empty;
            List<WhereClause> whcPS = new List<WhereClause>();
            string[] lsArrTermCode = null;
            string EstatTermCode = "";
            string RelLong = "";
            string UpdLong = "0";
            string EmployeeStatus = dataEntity.ContainsKey("EmployeeStatus") ? dataEntity["EmployeeStatus"].ToString() : "";
            // An empty Position skips every write below, because each action branch checks
            // PositionId.
            string PositionId = dataEntity.ContainsKey("Position") ? dataEntity["Position"].ToString() : "";
            whcPS.Clear();
            whcPS.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.OpEqual, TargetValue = "EMPSTATTERMINATECODE" });
            var mdParam = db.GetData("PCMEPGENPARAM", whcPS);
            if (mdParam.Count() > 0)
            {
                EstatTermCode = mdParam.FirstOrDefault()["Value1"].ToString();
                lsArrTermCode = EstatTermCode.Split(',');
                lsArrTermCode = lsArrTermCode.Where(a => a == EmployeeStatus).ToArray();
            }
            if (PositionId != "")
            {
                whcPS.Clear();
                whcPS.Add(new WhereClause() { FieldName = "ObjectID", Operator = WhereClauseOperator.OpEqual, TargetValue = PositionId });
                whcPS.Add(new WhereClause() { FieldName = "StartDate", Operator = WhereClauseOperator.OpLessThanOrEqual, TargetValue = pStartDate });
                whcPS.Add(new WhereClause() { FieldName = "EndDate", Operator = WhereClauseOperator.OpGreaterThanOrEqual, TargetValue = pStartDate });
                // Position detail rows valid on s_date decide whether to insert or update. UpdLong
                // "1" means an existing row is present and will be updated.
                odPOSDet = db.GetData("PHROM0006", whcPS);
                if (odPOSDet.Count() > 0)
                {
                    UpdLong = "1";
                }
            }
            // tableName is upper-cased, so any casing of PHRPA0002 matches. A null tableName
            // throws on ToUpper.
            if (db != null && tableName.ToUpper() == "PHRPA0002" && !simulate)
            {
                List<Dictionary<string, object>> mdTransaction = new List<Dictionary<string, object>>();

                Dictionary<string, object> dataData = new Dictionary<string, object>();
                SolreraDataTable mdPosDetail = new SolreraDataTable(db, "PHROM0006");
                mdPosDetail.FieldStructure = db.GetTableStructure("PHROM0006").ToList<TableStructure>();
                // dataEntity must contain StartDate, EndDate, CostCenter, EmployeeType,
                // EmployeeSubType and Job. A missing key throws before any branch runs.
                dataData = new Dictionary<string, object>() {
                                            {"StartDate", dataEntity["StartDate"].ToString()},
                                            {"EndDate", dataEntity["EndDate"].ToString()},
                                            {"ObjectID", PositionId},
                                            {"ObjectClass","P"},
                                            {"CostCenter", dataEntity["CostCenter"].ToString()},
                                            {"EmployeeType", dataEntity["EmployeeType"].ToString()},
                                            {"VacancyStatus", ""},
                                            {"EmployeeSubType", dataEntity["EmployeeSubType"].ToString()},
                                            {"Job", dataEntity["Job"].ToString()},
                                            {"RecPublish", "0"}
                                    };
                // This is the first existing row, with VacancyStatus cleared in memory. It is
                // written only in the branches that update it.
                var dataEU = odPOSDet.FirstOrDefault();
                if (dataEU != null)
                {
                    dataEU["VacancyStatus"] = "";
                }
                // Approve either inserts the new row, when none exists, or updates the existing
                // row with its cleared vacancy status.
                if (pAction == ActionSave.Approve)
                {
                    if (PositionId != "")
                    {
                        // Only one of NewDataRows and UpdateDataRows is set per save in these
                        // branches.
                        if (UpdLong == "0")
                        {
                            mdTransaction.Add(dataData);
                            mdPosDetail.NewDataRows = mdTransaction;
                            mdPosDetail.SaveNonCommit(pToken);
                        }
                        else
                        {
                            mdTransaction.Add(dataEU);
                            mdPosDetail.UpdateDataRows = mdTransaction;
                            mdPosDetail.SaveNonCommit(pToken);
                        }
                    }
                }
                else if (pAction == ActionSave.Reject)
                {
                    // Reject marks the position vacant on both candidate rows. When an existing
                    // row is present, its RecPublish is copied into the new row.
                    if (PositionId != "")
                    {
                        if (dataEU != null)
                        {
                            dataEU["VacancyStatus"] = "V";
                            dataData["RecPublish"] = dataEU["RecPublish"].ToString();
                        }
                        dataData["VacancyStatus"] = "V";
                        // As with approve, the insert-or-update choice follows UpdLong. Only the
                        // chosen row, with "V" set, is saved.
                        if (UpdLong == "0")
                        {
                            mdTransaction.Add(dataData);
                            mdPosDetail.NewDataRows = mdTransaction;
                            mdPosDetail.SaveNonCommit(pToken);
                        }
                        else
                        {
                            mdTransaction.Add(dataEU);
                            mdPosDetail.UpdateDataRows = mdTransaction;
                            mdPosDetail.SaveNonCommit(pToken);
                        }
                    }
                }
                else if (pAction == ActionSave.Insert)
                {
                    // Looks up the employee's existing relationship to a position (ObjectClass
                    // "E", RelationshipClass "P", RelationshipDirectory "B") valid on s_date, and
                    // keeps the first row's RelationshipObject.
                    if (PositionId != "")
                    {
                        whcPS.Clear();
                        whcPS.Add(new WhereClause() { FieldName = "ObjectID", Operator = WhereClauseOperator.OpEqual, TargetValue = pEmployeeId });
                        whcPS.Add(new WhereClause() { FieldName = "ObjectClass", Operator = WhereClauseOperator.OpEqual, TargetValue = "E" });
                        whcPS.Add(new WhereClause() { FieldName = "RelationshipClass", Operator = WhereClauseOperator.OpEqual, TargetValue = "P" });
                        whcPS.Add(new WhereClause() { FieldName = "RelationshipDirectory", Operator = WhereClauseOperator.OpEqual, TargetValue = "B" });
                        whcPS.Add(new WhereClause() { FieldName = "StartDate", Operator = WhereClauseOperator.OpLessThanOrEqual, TargetValue = pStartDate });
                        whcPS.Add(new WhereClause() { FieldName = "EndDate", Operator = WhereClauseOperator.OpGreaterThanOrEqual, TargetValue = pStartDate });
                        var oldPosRel = db.GetData("PHROM0002", whcPS);
                        if (oldPosRel.Count() > 0)
                        {
                            RelLong = oldPosRel.FirstOrDefault()["RelationshipObject"].ToString();
                        }
                        // The different-position path runs when the employee already holds a
                        // position and it differs from the new one.
                        if (RelLong != "" && PositionId != "" && RelLong != PositionId)
                        {
                            whcPS.Clear();
                            whcPS.Add(new WhereClause() { FieldName = "ObjectID", Operator = WhereClauseOperator.OpEqual, TargetValue = RelLong });
                            whcPS.Add(new WhereClause() { FieldName = "StartDate", Operator = WhereClauseOperator.OpLessThanOrEqual, TargetValue = pStartDate });
                            whcPS.Add(new WhereClause() { FieldName = "EndDate", Operator = WhereClauseOperator.OpGreaterThanOrEqual, TargetValue = pStartDate });
                            // Finds the previous position's detail row valid on s_date.
                            var oldPosition = db.GetData("PHROM0006", whcPS);
                            if (oldPosition.Count() > 0)
                            {
                                var dataOP = oldPosition.FirstOrDefault();
                                dataOP["VacancyStatus"] = "V";
                                List<Dictionary<string, object>> lsDataUP = new List<Dictionary<string, object>>();
                                lsDataUP.Add(dataOP);
                                // This inserts the new row and marks the old position vacant in a
                                // single SaveNonCommit call. The new row is inserted here even
                                // when UpdLong is "1".
                                mdTransaction.Add(dataData);
                                mdPosDetail.NewDataRows = mdTransaction;
                                mdPosDetail.UpdateDataRows = lsDataUP;
                                mdPosDetail.SaveNonCommit(pToken);
                            }
                            else
                            {
                                // When the previous position has no detail row on s_date, only the
                                // new row is inserted.
                                mdTransaction.Add(dataData);
                                mdPosDetail.NewDataRows = mdTransaction;
                                mdPosDetail.SaveNonCommit(pToken);
                            }
                        }
                        else
                        {
                            // Covers both the case with no previous relationship and the case
                            // where it is the same position, using the same insert-or-update rule
                            // as approve.
                            if (UpdLong == "0")
                            {
                                mdTransaction.Add(dataData);
                                mdPosDetail.NewDataRows = mdTransaction;
                                mdPosDetail.SaveNonCommit(pToken);
                            }
                            else
                            {
                                mdTransaction.Add(dataEU);
                                mdPosDetail.UpdateDataRows = mdTransaction;
                                mdPosDetail.SaveNonCommit(pToken);
                            }
                        }
                    }
                }
            }
        }
    }
}
