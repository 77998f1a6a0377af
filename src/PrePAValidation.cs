/*
 * Runs save-time checks for personnel, recruitment, payroll and time-management records. Each
 * dictionary-based entry point takes one shared parameter dictionary by reference and unpacks the
 * database handle, table name, save action, key and data entities and user from it. It then
 * queries lookup tables through IDatabase and reports a rejection by storing a localized
 * SolreraMessage under the "response" key. The time-management path runs CheckValidationTM, then
 * ValidateInputWithTimeManagementPolicy, then ValidateTimeCollision, whose "E#" or "W#" text
 * prefixes become message types on the way back. Absence saves and deletes on that path also
 * rewrite RemainQuota on PHRPA0017 rows, and the class keeps no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Data;
using System.Data.SqlTypes;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Web.Util;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Common;
using System.Configuration;
using SoldeVex.PriveBex.HR.Entities;
using SoldeVex.PriveBex.HR.SysData;

namespace SoldeVex.PriveBex.Implementation.PA.Validation
{
    /// <summary>
    /// Holds no state; the dictionary-based entry points are virtual, so a subclass can replace one
    /// check while keeping the shared contract: inputs under "tableName", "db", "emp_id", "action",
    /// "keyEntity", "dataEntity" and "User", and output under "response".
    /// </summary>
    public class PrePAValidation
    {
        /// <summary>
        /// Validates a PHRPA0002 movement row and stops at the first failed rule, leaving
        /// "response" untouched when every rule passes. In order, it requires a tax office, taken
        /// from the row or from the employee office. It keeps mutation movements out of earlier
        /// payroll periods and restricts tax-office changes to day 01 of an open period. On Add, it
        /// refuses a second hiring, termination or appointment movement for the same employee.
        /// </summary>
        public virtual void CheckEmployeeMovement(ref Dictionary<string, dynamic> parameters)
        {
            // Each input falls back to a neutral default when its key is absent: an empty string,
            // a null database, Add, false or an empty dictionary. A value that is present must
            // already have the cast type.
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            // s_date is read through ToString, so a value of any type is accepted under that key.
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            ActionSave action = (parameters.ContainsKey("action")) ? ((ActionSave)parameters["action"]) : ActionSave.Add;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            // The message starts as a success and is replaced and stored under "response" only
            // when a rule fails, so a passing save adds no response here.
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;
            // Today's date in the eight-character year-month-day form that the Substring calls
            // below rely on; it selects PCMEPGENPARAM rows whose StartDate to EndDate window
            // contains today.
            string conditionalDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);

            // Without a database handle the method does nothing and sets no response.
            if (db != null)
            {
                // The rules apply to PHRPA0002 saves only; CompareTo returns 0 on an exact match,
                // and every other table name falls through with no response.
                if (tableName.CompareTo("PHRPA0002") == 0)
                {
                    // dataEntity must carry all seven keys read here. The values are used as text,
                    // and StartDate is compared as an eight-character date string throughout.
                    string movType = dataEntity["MovementType"].ToString();
                    string movReason = dataEntity["MovementReason"].ToString();
                    string payGroup = dataEntity["PayrollGroup"].ToString();
                    string empStatus = dataEntity["EmployeeStatus"].ToString();
                    string empOff = dataEntity["EmployeeOffice"].ToString();
                    string startDate = dataEntity["StartDate"].ToString();
                    string taxOff = dataEntity["TaxOffice"].ToString();

                    // One clause list serves every query; each block clears it before adding its
                    // own filters, so no clause from an earlier query narrows a later one.
                    List<WhereClause> param = new List<WhereClause>();

                    // A blank or whitespace tax office is taken from the employee office's
                    // PCMEPEMPOFF row. When that office has no row, taxOff stays blank and the
                    // next check rejects the save.
                    if (string.IsNullOrWhiteSpace(taxOff))
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "EmployeeOffice", Operator = WhereClauseOperator.Equal, TargetValue = empOff });
                        Dictionary<string, dynamic> empOffGet = db.GetData("PCMEPEMPOFF", param).FirstOrDefault();
                        if (empOffGet != null)
                            taxOff = empOffGet["TaxOffice"].ToString();
                    }

                    // MDVAL4 is returned in the user's language; the User entry must be present
                    // for every rejection in this method because LangId is read from it.
                    if (string.IsNullOrWhiteSpace(taxOff))
                    {
                        message = GetMessage.Get("MDVAL4", User.LangId);
                        parameters["response"] = message;
                        return;
                    }

                    param.Clear();
                    param.Add(new WhereClause { FieldName = "PayrollGroup", Operator = WhereClauseOperator.Equal, TargetValue = payGroup });
                    // The payroll group's control row supplies PayrollPeriode to both period
                    // checks below, so the group must exist in PHRPYPGCTRL whenever one of those
                    // checks is reached.
                    Dictionary<string, dynamic> payGroupGet = db.GetData("PHRPYPGCTRL", param).FirstOrDefault();

                    param.Clear();
                    param.Add(new WhereClause { FieldName = "EmployeeStatus", Operator = WhereClauseOperator.Equal, TargetValue = empStatus });
                    Dictionary<string, dynamic> empStatGet = db.GetData("PCMEPEMPSTAT", param).FirstOrDefault();

                    param.Clear();
                    param.Add(new WhereClause { FieldName = "MovementType", Operator = WhereClauseOperator.Equal, TargetValue = movType });
                    // The movement type row provides the IsMutation flag and the description that
                    // MDVAL3, MDVAL5 and MDVAL7 show as their parameter.
                    Dictionary<string, dynamic> movTypeGet = db.GetData("PCMEPMOVTYP", param).FirstOrDefault();
                    if (movTypeGet != null)
                    {
                        // Mutation movements may not start before the first day of the payroll
                        // group's current period. compareDate is PayrollPeriode with "01"
                        // appended. If the period text is a year and month ending in 07, a start
                        // ending in 0630 of the same year sorts lower as a string and is rejected,
                        // while one ending in 0701 passes.
                        if (movTypeGet["IsMutation"].ToString() == "1")
                        {
                            string payPeriod = payGroupGet["PayrollPeriode"].ToString();
                            string compareDate = string.Format("{0}{1}", payPeriod, "01");

                            if (startDate.CompareTo(compareDate) < 0)
                            {
                                // MDVAL3 receives the movement type description as its single
                                // parameter.
                                message = GetMessage.GetMessageWithParam("MDVAL3", User.LangId.ToString(), movTypeGet["MovementTypeDescription"].ToString());
                                parameters["response"] = message;
                                return;
                            }
                        }
                    }


                    // Looks for an earlier movement of the same employee, meaning a row whose
                    // StartDate is strictly less than the new one. No ordering is requested, so
                    // when several earlier rows exist, the one used is whichever GetData returns
                    // first.
                    param.Clear();
                    param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                    param.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.Lesser, TargetValue = startDate });
                    Dictionary<string, dynamic> lastDataMovement = db.GetData("PHRPA0002", param).FirstOrDefault();
                    // With no earlier movement, lastTaxOff is empty and the tax-office change
                    // rules below are skipped, so an employee's first movement does not trigger
                    // them.
                    string lastTaxOff = lastDataMovement != null ? lastDataMovement["TaxOffice"].ToString() : "";
                    // The earlier row gets the same fallback as the new one: a blank TaxOffice is
                    // filled from its own EmployeeOffice in PCMEPEMPOFF, so both values are
                    // resolved the same way before they are compared.
                    if (lastDataMovement != null && string.IsNullOrWhiteSpace(lastTaxOff))
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "EmployeeOffice", Operator = WhereClauseOperator.Equal, TargetValue = lastDataMovement["EmployeeOffice"].ToString() });
                        Dictionary<string, dynamic> empOffGet = db.GetData("PCMEPEMPOFF", param).FirstOrDefault();
                        if (empOffGet != null)
                            lastTaxOff = empOffGet["TaxOffice"].ToString();
                    }

                    // A change of tax office between the earlier movement and this one must start
                    // inside the current payroll period and on day 01; an unchanged tax office
                    // skips both tests.
                    if (lastDataMovement != null && (lastTaxOff.CompareTo(taxOff) != 0))
                    {
                        // This is the same period boundary as the mutation rule: PayrollPeriode
                        // followed by "01", compared as text against the new StartDate.
                        string payPeriod = payGroupGet["PayrollPeriode"].ToString();
                        string compareDate = string.Format("{0}{1}", payPeriod, "01");

                        if (startDate.CompareTo(compareDate) < 0)
                        {
                            message = GetMessage.GetMessageWithParam("MDVAL5", User.LangId, movTypeGet["MovementTypeDescription"].ToString());
                            parameters["response"] = message;
                            return;
                        }


                        // Characters 6 and 7 of the eight-character StartDate are the day.
                        // Anything but "01" is rejected with MDVAL6, so a change starting on day
                        // 15 fails even when it lies inside the open period.
                        if (startDate.Substring(6, 2).CompareTo("01") != 0)
                        {
                            message = GetMessage.Get("MDVAL6", User.LangId);
                            parameters["response"] = message;
                            return;
                        }
                    }

                    // The hiring movement type is configured in PCMEPGENPARAM under
                    // HR_MOV_TYPE_HIRING. The row valid today must exist, because its Value1 is
                    // read for every PHRPA0002 save that reaches this point, whatever the action.
                    param.Clear();
                    param.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_MOV_TYPE_HIRING" });
                    param.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = conditionalDate });
                    param.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = conditionalDate });
                    Dictionary<string, dynamic> param1 = db.GetData("PCMEPGENPARAM", param).FirstOrDefault();
                    // On Add only, a movement of the configured hiring type is refused with MDVAL7
                    // when the employee already has any PHRPA0002 row of that type, whatever its
                    // dates. Edit and Delete skip the check.
                    if (action == ActionSave.Add && param1["Value1"].ToString() == movType)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                        param.Add(new WhereClause { FieldName = "MovementType", Operator = WhereClauseOperator.Equal, TargetValue = param1["Value1"].ToString() });
                        Dictionary<string, dynamic> param2 = new Dictionary<string, dynamic>();
                        param2 = db.GetData("PHRPA0002", param).FirstOrDefault();

                        if (param2 != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDVAL7", User.LangId, movTypeGet["MovementTypeDescription"].ToString());
                            parameters["response"] = message;
                            return;
                        }
                    }

                    // The same one-per-employee rule is repeated for the type configured under
                    // HR_MOV_TYPE_TERMINATE, again reporting MDVAL7.
                    param.Clear();
                    param.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_MOV_TYPE_TERMINATE" });
                    param.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = conditionalDate });
                    param.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = conditionalDate });
                    Dictionary<string, dynamic> param3 = db.GetData("PCMEPGENPARAM", param).FirstOrDefault();
                    if (action == ActionSave.Add && param3["Value1"].ToString() == movType)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                        param.Add(new WhereClause { FieldName = "MovementType", Operator = WhereClauseOperator.Equal, TargetValue = param3["Value1"].ToString() });
                        Dictionary<string, dynamic> param4 = new Dictionary<string, dynamic>();
                        param4 = db.GetData("PHRPA0002", param).FirstOrDefault();

                        if (param4 != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDVAL7", User.LangId, movTypeGet["MovementTypeDescription"].ToString());
                            parameters["response"] = message;
                            return;
                        }

                    }

                    // The rule runs once more for HR_MOV_TYPE_APPOINTMENT. Since all three rules
                    // report MDVAL7, the movement type description in the message shows which rule
                    // fired.
                    param.Clear();
                    param.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_MOV_TYPE_APPOINTMENT" });
                    param.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = conditionalDate });
                    param.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = conditionalDate });
                    Dictionary<string, dynamic> param5 = db.GetData("PCMEPGENPARAM", param).FirstOrDefault();
                    if (action == ActionSave.Add && param5["Value1"].ToString() == movType)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                        param.Add(new WhereClause { FieldName = "MovementType", Operator = WhereClauseOperator.Equal, TargetValue = param5["Value1"].ToString() });
                        Dictionary<string, dynamic> param6 = new Dictionary<string, dynamic>();
                        param6 = db.GetData("PHRPA0002", param).FirstOrDefault();

                        if (param6 != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDVAL7", User.LangId, movTypeGet["MovementTypeDescription"].ToString());
                            parameters["response"] = message;
                            return;
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Refuses an ID card number already held by another employee. For PHRPA0001 and PHRRC0001
        /// saves with Add or Edit, it searches PHRPA0001 for a row with the same IDCard but a
        /// different EmployeeID. On a match it stores MDPERSDATCEKKTPASABRI carrying that
        /// employee's FullName.
        /// </summary>
        public virtual void CheckValidatePersonalData(ref Dictionary<string, dynamic> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            ActionSave action = (parameters.ContainsKey("action")) ? ((ActionSave)parameters["action"]) : ActionSave.Add;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;
            string conditionalDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);

            if (db != null)
            {
                if (tableName.CompareTo("PHRPA0001") == 0)
                {
                    // IDCard must be present in dataEntity; it is matched exactly as stored.
                    string idCard = dataEntity["IDCard"].ToString();

                    List<WhereClause> param = new List<WhereClause>();

                    // Delete and any other action skip the check, so removing a record is not
                    // blocked by a duplicate card.
                    if (action == ActionSave.Add || action == ActionSave.Edit)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "IDCard", Operator = WhereClauseOperator.Equal, TargetValue = idCard });
                        // Excluding the current emp_id keeps an employee's own record from
                        // counting as a duplicate when it is edited; on Add, the comparison uses
                        // whatever emp_id the dictionary carries.
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.NotEqual, TargetValue = emp_id });
                        Dictionary<string, dynamic> employeeData = db.GetData("PHRPA0001", param).FirstOrDefault();
                        if (employeeData != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDPERSDATCEKKTPASABRI", User.LangId, employeeData["FullName"].ToString());
                            parameters["response"] = message;
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else if (tableName.CompareTo("PHRRC0001") == 0)
                {
                    // The recruitment table PHRRC0001 is checked against the employee table
                    // PHRPA0001, not against itself, so here only ID cards already held by
                    // employees cause a rejection.
                    string idCard = dataEntity["IDCard"].ToString();
                    List<WhereClause> param = new List<WhereClause>();

                    if (action == ActionSave.Add || action == ActionSave.Edit)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "IDCard", Operator = WhereClauseOperator.Equal, TargetValue = idCard });
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.NotEqual, TargetValue = emp_id });
                        Dictionary<string, dynamic> employeeData = db.GetData("PHRPA0001", param).FirstOrDefault();
                        if (employeeData != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDPERSDATCEKKTPASABRI", User.LangId, employeeData["FullName"].ToString());
                            parameters["response"] = message;
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Flags a person being saved who already appears as a family member. For PHRPA0001 and
        /// PHRRC0001 saves with Add or Edit, it looks in PHRPA0007 for a row whose Name equals the
        /// entity's FullName and whose BirthDate is equal. On a match it stores MDPERSDATCEKFAMILY
        /// with that row's Name.
        /// </summary>
        public virtual void CheckValidateFamilyData(ref Dictionary<string, dynamic> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            ActionSave action = (parameters.ContainsKey("action")) ? ((ActionSave)parameters["action"]) : ActionSave.Add;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;
            string conditionalDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);

            if (db != null)
            {
                if (tableName.CompareTo("PHRPA0001") == 0)
                {
                    string empName = dataEntity["FullName"].ToString();
                    string empBirth = dataEntity["BirthDate"].ToString();

                    List<WhereClause> param = new List<WhereClause>();

                    if (action == ActionSave.Add || action == ActionSave.Edit)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "Name", Operator = WhereClauseOperator.Equal, TargetValue = empName });
                        param.Add(new WhereClause { FieldName = "BirthDate", Operator = WhereClauseOperator.Equal, TargetValue = empBirth  });
                        // The search has no employee filter, so a family entry recorded under any
                        // employee matches; both name and birth date must be equal as the query
                        // compares them.
                        Dictionary<string, dynamic> employeeData = db.GetData("PHRPA0007", param).FirstOrDefault();
                        if (employeeData != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDPERSDATCEKFAMILY", User.LangId, employeeData["Name"].ToString());
                            parameters["response"] = message;
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else if (tableName.CompareTo("PHRRC0001") == 0)
                {
                    // Recruitment saves run the same PHRPA0007 lookup with the same two fields.
                    string empName = dataEntity["FullName"].ToString();
                    string empBirth = dataEntity["BirthDate"].ToString();
                    List<WhereClause> param = new List<WhereClause>();

                    if (action == ActionSave.Add || action == ActionSave.Edit)
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "Name", Operator = WhereClauseOperator.Equal, TargetValue = empName });
                        param.Add(new WhereClause { FieldName = "BirthDate", Operator = WhereClauseOperator.Equal, TargetValue = empBirth });
                        Dictionary<string, dynamic> employeeData = db.GetData("PHRPA0007", param).FirstOrDefault();
                        if (employeeData != null)
                        {
                            message = GetMessage.GetMessageWithParam("MDPERSDATCEKFAMILY", User.LangId, employeeData["Name"].ToString());
                            parameters["response"] = message;
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Caps the basic wage amount by the position's maximum salary on PHRPA0004 saves. When the
        /// row's WageType equals the wage type configured under GAJIPOKOKWT and the action is Add
        /// or Edit, it reads MaxSalary for the employee's current position. If the amount is
        /// larger, it stores MDCEKGAPOK with the amount; other wage types pass without a salary
        /// lookup.
        /// </summary>
        public virtual void CheckValidatePayrollData(ref Dictionary<string, dynamic> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            ActionSave action = (parameters.ContainsKey("action")) ? ((ActionSave)parameters["action"]) : ActionSave.Add;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;
            string conditionalDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);

            if (db != null)
            {
                if (tableName.CompareTo("PHRPA0004") == 0)
                {
                    // Connection settings come from the SolreraDataAccess configuration section
                    // and build the DbAccess below, so the salary query runs on its own connection
                    // rather than through the db handle in the dictionary.
                    var section = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
                    //cek wage type
                    string wageType = dataEntity["WageType"].ToString();
                    //amount wage type 
                    string amount = dataEntity["Amount"].ToString();
                    // The employee is taken from dataEntity's EmployeeID, not from the emp_id
                    // parameter that the other checks use.
                    string empID = dataEntity["EmployeeID"].ToString();

                    List<WhereClause> param1 = new List<WhereClause>();

                    param1.Clear();
                    // This PCMEPGENPARAM lookup has no validity-date filter, so the first row
                    // GetData returns for the parameter is used; that row must exist because
                    // Value1 is read directly.
                    param1.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "GAJIPOKOKWT" });
                    Dictionary<string, dynamic> param2 = db.GetData("PCMEPGENPARAM", param1).FirstOrDefault();
                    string cekWageType = param2["Value1"].ToString();

                    if (cekWageType == wageType)
                    {
                        if (action == ActionSave.Add || action == ActionSave.Edit)
                        {
                            string qdata = string.Empty;
                            // Both parameter arrays are empty because the query text carries its
                            // single value inline.
                            DbParameter[] param = { };
                            DbParameter[] output = { };
                            StringBuilder sql = new StringBuilder();

                            // A new DbAccess is created on each call from the section's
                            // DatabaseType, Server, Database, User and Password.
                            DbAccess _dbAccess = new DbAccess(section.DatabaseType, section.Server, section.Database, section.User, section.Password);

                            // The employee id is inserted with each single quote doubled, so it
                            // stays inside its string literal. The inner select takes Position
                            // from the employee's PHRPA0002 row with the fixed EndDate literal.
                            // The outer select reads MaxSalary for that object with ObjectClass
                            // 'P'.
                            string query = string.Format(@" select MaxSalary From PHROM0006 where ObjectID = (select Position from PHRPA0002 " +
                                                   @"  WHERE EmployeeID = '" + empID.Replace("'", "''") + @"'  and EndDate = '99991231' ) and ObjectClass = 'P' ");
                            sql.Append(query);
                            // Result rows come back as dictionaries, indexed below by the column
                            // name MaxSalary.
                            List<Dictionary<string, dynamic>> _result = _dbAccess.ExecuteToDictionary(param, out output, sql.ToString(), out qdata);

                            // With no matching position or salary row, the amount is not checked
                            // at all.
                            if (_result.Count() > 0)
                            {
                                string maxSalary = _result.FirstOrDefault()["MaxSalary"].ToString();
                                // Both strings are parsed as decimals with the current culture.
                                // For example, Amount 12000000 against MaxSalary 10000000 gives
                                // MDCEKGAPOK with "12000000" as its parameter, while an equal
                                // amount passes.
                                if (decimal.Parse(amount) > decimal.Parse(maxSalary))
                                {
                                    message = GetMessage.GetMessageWithParam("MDCEKGAPOK", User.LangId, amount);
                                    parameters["response"] = message;
                                }
                                else
                                {

                                }
                            }
                            else
                            {

                            }
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Entry point for time-management checks. A table takes part only if PCMEPMDCON has a row
        /// for its name with AppCat "TM"; ValidateInputWithTimeManagementPolicy then does the work.
        /// Only an error result is written to "response", so a W or S result is dropped here and
        /// does not reach the user by this path.
        /// </summary>
        public virtual void CheckValidationTM(ref Dictionary<string, dynamic> parameters)
        {
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            ActionSave action = (parameters.ContainsKey("action")) ? ((ActionSave)parameters["action"]) : ActionSave.Add;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            SolreraMessage message = new SolreraMessage();
            // id and text start as empty strings, so the message is fully initialised even though
            // it is stored only when replaced by an error.
            message.id = "";
            message.text = "";
            message.type = MessageType.S;

            if (db != null)
            {
                // The lookup key is the table name paired with AppCat "TM".
                List<WhereClause> param1 = new List<WhereClause>();
                param1.Add(new WhereClause { FieldName = "TableName", Operator = WhereClauseOperator.Equal, TargetValue = tableName });
                param1.Add(new WhereClause { FieldName = "AppCat", Operator = WhereClauseOperator.Equal, TargetValue = "TM" });

                // The presence of a matching row is enough; the row's contents are not read.
                bool marked = db.GetData("PCMEPMDCON", param1).FirstOrDefault() != null;

                if (marked)
                {
                    // The integrate flag is passed on; when it is false, the called method works
                    // on a database object of its own instead of the handle from the dictionary.
                    message = ValidateInputWithTimeManagementPolicy(db, integrate, tableName, action, keyEntity, dataEntity, User);
                    if (message.type == MessageType.E)
                    {
                        parameters["response"] = message;
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Applies time-management rules to a PHRPA0016, PHRPA0018 or PHRPA0019 save and returns a
        /// message of type S, W or E. Collision checks run first, then schedule and date rules.
        /// Absences on Add are then validated against quota and deducted, and on Delete their quota
        /// is given back. Several rules return at once, while others set an error and fall through
        /// to the final return; quota changes are written with UpdateData as they are computed.
        /// </summary>
        public SolreraMessage ValidateInputWithTimeManagementPolicy(IDatabase db, bool integrate, string tableName, ActionSave action, Dictionary<string, dynamic> keyEntity, Dictionary<string, dynamic> dataEntity, UserData User)
        {
            SolreraMessage dataHead = new SolreraMessage();
            dataHead.type = MessageType.S;

            // When integrate is false, the db argument is replaced by a new DatabaseFactory
            // instance, so every query and quota update below goes through that object instead of
            // the caller's handle.
            if (!integrate)
            {
                db = DatabaseFactory.Create();
            }

            SolreraMessage dataDetail = null;

            // Supplies the SQL text for the working-schedule date lists that the quota rules
            // count.
            IQueryString sqldb = QueryFactory.Get();

            string conditionalDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);
            // keyEntity must carry EmployeeID, StartDate and EndDate. The dates are
            // eight-character strings used both in filters and, for the year checks, as integers.
            string emp_id = keyEntity["EmployeeID"].ToString();
            string keyDateStart = keyEntity["StartDate"].ToString();
            string keyDateEnd = keyEntity["EndDate"].ToString();

            string time_start = string.Empty;
            string time_end = string.Empty;
            string dayBeforeFlag = string.Empty;
            string totalRecord = string.Empty;
            // DayBeforeFlag is optional; when the entity lacks it the flag stays empty and
            // overtime is treated as ending on its start date.
            IEnumerable<KeyValuePair<string, dynamic>> dayBeforeFlagEntries = dataEntity.Where(x => x.Key == "DayBeforeFlag");
            if (dayBeforeFlagEntries.Count() > 0)
            {
                dayBeforeFlag = dataEntity["DayBeforeFlag"].ToString();
            }

            List<WhereClause> param1 = new List<WhereClause>();
            param1.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_TM_TIME_COLLISION" });
            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = conditionalDate });
            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = conditionalDate });
            // The HR_TM_TIME_COLLISION row valid today must exist because its Value1 is read
            // unconditionally.
            Dictionary<string, dynamic> data8 = db.GetData("PCMEPGENPARAM", param1).FirstOrDefault();
            string timeCollisionValue = data8["Value1"].ToString();

            // Only a non-null Value1 is required here; its content is not compared with anything
            // before the collision checks run.
            if (timeCollisionValue != null)
            {
                // Each table is paired with one collision type, only on Add or Edit: PHRPA0016 as
                // overtime, PHRPA0019 as attendance and PHRPA0018 as absence.
                if (tableName == "PHRPA0016" && (action == ActionSave.Add || action == ActionSave.Edit))
                {
                    time_start = dataEntity["StartTime"].ToString();
                    time_end = dataEntity["EndTime"].ToString();
                    // Overtime and attendance entities must carry StartTime and EndTime. Absences
                    // pass no times, so time_start and time_end stay empty for them.
                    dataDetail = ValidateTimeCollision(db, dayBeforeFlag, emp_id, keyDateStart, keyDateEnd, time_start, time_end, CollisionType.Overtime);
                }

                if (tableName == "PHRPA0019" && (action == ActionSave.Add || action == ActionSave.Edit))
                {
                    time_start = dataEntity["StartTime"].ToString();
                    time_end = dataEntity["EndTime"].ToString();
                    dataDetail = ValidateTimeCollision(db, dayBeforeFlag, emp_id, keyDateStart, keyDateEnd, time_start, time_end, CollisionType.Attendance);
                }

                if (tableName == "PHRPA0018" && (action == ActionSave.Add || action == ActionSave.Edit))
                {
                    dataDetail = ValidateTimeCollision(db, dayBeforeFlag, emp_id, keyDateStart, keyDateEnd, time_start, time_end, CollisionType.Absence);
                }
            }

            if (dataDetail != null)
            {
                // ValidateTimeCollision reports problems as text such as "E# Overtime collision
                // with Absence". Splitting on '#' with empty entries removed gives "E" and "
                // Overtime collision with Absence". st1[1] becomes the user text, leading space
                // included, and the prefix decides between E and W; "OK" has no '#' and leaves
                // dataHead as a success.
                if (dataDetail.text.Contains("#"))
                {
                    string[] st1 = dataDetail.text.Split(new[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
                    string messCol = st1[1];
                    dataHead.text = messCol;
                    // W is set first as a default and then confirmed or replaced by the prefix
                    // tests below; both branches return, so a reported collision stops every later
                    // rule.
                    dataHead.type = MessageType.W;
                    if (dataDetail.text.Contains("E#"))
                    {
                        dataHead.text = messCol;
                        dataHead.type = MessageType.E;
                        return dataHead;
                    }
                    else if (dataDetail.text.Contains("W#"))
                    {
                        dataHead.text = messCol;
                        dataHead.type = MessageType.W;
                        return dataHead;
                    }
                }
            }

            // An attendance save needs a PHRPA0025 work schedule row for the employee covering
            // both key dates. The null-conditional index leaves workSchdule null when no row
            // exists, which yields MDVAL8.
            if (tableName == "PHRPA0019")
            {
                param1.Clear();
                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                Dictionary<string, dynamic> data18 = db.GetData("PHRPA0025", param1).FirstOrDefault();
                string workSchdule = data18?["WorkScheduleType"].ToString();

                if (workSchdule == null)
                {
                    dataHead = GetMessage.Get("MDVAL8", User.LangId);
                    return dataHead;
                }

                dataHead.type = MessageType.S;
            }

            // New overtime needs a work schedule row covering the key dates, and MDVAL8 is
            // returned without one.
            if (tableName == "PHRPA0016" && action == ActionSave.Add)
            {
                string employeeId = keyEntity["EmployeeID"].ToString();
                string duration = dataEntity["Duration"].ToString();

                param1.Clear();
                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = employeeId });
                param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                Dictionary<string, dynamic> data18 = db.GetData("PHRPA0025", param1).FirstOrDefault();
                string workSchdule = data18?["WorkScheduleType"].ToString();

                if (workSchdule == null)
                {
                    dataHead = GetMessage.Get("MDVAL8", User.LangId);
                    return dataHead;
                }

                // Duration is parsed as a decimal and must be at least 1. For example, "0.5"
                // returns MDVAL9, while "1" or "2.5" passes.
                if (Decimal.Parse(duration) < 1)
                {
                    dataHead = GetMessage.Get("MDVAL9", User.LangId);
                    return dataHead;
                }
                else
                {
                    dataHead.type = MessageType.S;
                }
            }

            // Overtime on Add or Edit is checked again for a schedule, then limited in how far
            // back it may start. The limit subtracts the start date from today as eight-digit
            // integers rather than as calendar dates.
            if (tableName == "PHRPA0016")
            {
                DateTime dateMoreStart = DateConverter.Instance.DateStrDB8ToDatetime(keyDateStart);
                string yearStart = keyDateStart.Substring(0, 4);

                string emp_id2 = keyEntity["EmployeeID"].ToString();
                string conditionalDate2 = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);
                DateTime conditionalDate3 = DateConverter.Instance.DateStrDB8ToDatetime(conditionalDate2);
                string yearNow = conditionalDate2.Substring(0, 4);

                param1.Clear();
                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id2 });
                param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                Dictionary<string, dynamic> data18 = db.GetData("PHRPA0025", param1).FirstOrDefault();
                string workSchdule = data18?["WorkScheduleType"].ToString();

                if (workSchdule == null)
                {
                    dataHead = GetMessage.Get("MDVAL8", User.LangId);
                    return dataHead;
                }

                // Within one year, a difference of 200 or more means the month part moved by about
                // two months. For example, today's month-day 0515 minus a start's 0310 is 205 and
                // gives MDVAL10, while 0415 minus 0310 is 105 and passes. MDVAL10 does not return
                // at once, but no later block changes the message for this table.
                if (yearStart == yearNow)
                {
                    if (Int32.Parse(conditionalDate2) - Int32.Parse(keyDateStart) >= 200)
                    {
                        dataHead = GetMessage.Get("MDVAL10", User.LangId);
                    }
                    else
                    {
                        dataHead.type = MessageType.S;
                    }
                }
                else if (Int32.Parse(yearStart) < Int32.Parse(yearNow))
                {
                    // Across a year boundary, the integer difference is 10000 per year plus the
                    // month-day difference. From a start in the previous year at month-day 1120,
                    // today at 0115 gives 10000 + 115 - 1120 = 8995 and passes, while today at
                    // 0301 gives 9181 and returns MDVAL10. A start year later than today's matches
                    // neither branch and is not limited.
                    if (Int32.Parse(conditionalDate2) - Int32.Parse(keyDateStart) >= 9000)
                    {
                        dataHead = GetMessage.Get("MDVAL10", User.LangId);
                    }
                    else
                    {
                        dataHead.type = MessageType.S;
                    }
                }
            }


            // The quota rules need AbsenceType in the entity. The inner branch handles new
            // PHRPA0018 absences, and its else-if handles deletions, reached whenever the save is
            // not a PHRPA0018 Add.
            if (dataEntity.ContainsKey("AbsenceType"))
            {
                if (tableName == "PHRPA0018" && (action == ActionSave.Add))
                {
                    string pAbsenceType = dataEntity["AbsenceType"].ToString();
                    string pEmpID = keyEntity["EmployeeID"].ToString();
                    DateTime pStartDate = DateConverter.Instance.DateStrDB8ToDatetime(keyDateStart);
                    DateTime pEndDate = DateConverter.Instance.DateStrDB8ToDatetime(keyDateEnd);
                    // LeaveQuota and RemainingQuota must be present in dataEntity because they are
                    // indexed directly.
                    string pLeaveQuota = dataEntity["LeaveQuota"].ToString();
                    string pRemainingQuota = dataEntity["RemainingQuota"].ToString();
                    string today = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);
                    int startYear = int.Parse(keyDateStart.Substring(0, 4));
                    int currentYear = int.Parse(today.Substring(0, 4));

                    param1.Clear();
                    param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                    param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.Equal, TargetValue = keyDateStart });
                    param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.Equal, TargetValue = keyDateEnd });
                    param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                    // An absence with exactly the same employee, dates and type is refused with
                    // message "000000" before any quota is touched.
                    Dictionary<string, dynamic> existingAbsence = db.GetData("PHRPA0018", param1).FirstOrDefault();
                    if (existingAbsence != null && existingAbsence.Count() > 0)
                    {
                        dataHead = GetMessage.Get("000000", User.LangId);
                        return dataHead;
                    }

                    // Absences starting in an earlier calendar year than today are refused with
                    // MDVAL11. Only the year parts are compared, so a start anywhere in the
                    // current year passes this test.
                    if (startYear < currentYear)
                    {
                        dataHead = GetMessage.Get("MDVAL11", User.LangId);
                        return dataHead;
                    }

                    param1.Clear();
                    // HR_TM_ABSENCE_DEDUCTION_TYPE selects how days are counted and deducted. The
                    // values "1", "2" and "3" each have a branch below, and any other value skips
                    // deduction even when QuotaDeduction is "Y".
                    param1.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_TM_ABSENCE_DEDUCTION_TYPE" });
                    param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = today });
                    param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = today });
                    Dictionary<string, dynamic> data2 = db.GetData("PCMEPGENPARAM", param1).FirstOrDefault();
                    string absenceDeductionType = data2["Value1"].ToString();

                    param1.Clear();
                    param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                    param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = today });
                    param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = today });
                    // The absence type row valid today decides how a quota is applied.
                    // QuotaDeduction "N" checks a fixed LeaveQuota from this row, and "Y" deducts
                    // from the employee's PHRPA0017 balance; any other value does neither.
                    Dictionary<string, dynamic> data1 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();
                    string quotaDeduction = data1["QuotaDeduction"].ToString();

                    // Absence type "3800" carries two extra rules. The employee may not already
                    // have a PHRPA0018 row of this type (MDVAL21). Their PHRPA0002 movement of
                    // type "01" must also have started more than 365 days before today (MDVAL22).
                    if (pAbsenceType == "3800" && (action == ActionSave.Add))
                    {
                        param1.Clear();
                        param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                        param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = "3800" });
                        IEnumerable<Dictionary<string, dynamic>> data11 = db.GetData("PHRPA0018", param1);
                        if (data11.Count() == 0)
                        {
                            dataHead.type = MessageType.S;
                        }
                        else
                        {
                            dataHead = GetMessage.Get("MDVAL21", User.LangId);
                            return dataHead;
                        }

                        param1.Clear();
                        param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                        param1.Add(new WhereClause { FieldName = "MovementType", Operator = WhereClauseOperator.Equal, TargetValue = "01" });
                        // That movement row must exist; its StartDate is the reference point for
                        // the 365-day test.
                        Dictionary<string, dynamic> data13 = db.GetData("PHRPA0002", param1).FirstOrDefault();
                        DateTime junedt = DateConverter.Instance.DateStrDB8ToDatetime(data13["StartDate"].ToString());
                        // With both values at midnight, a movement exactly 365 days ago gives
                        // TotalDays 365 and MDVAL22, while one 366 days ago passes.
                        TimeSpan diff = DateTime.Today - junedt;
                        if (diff.TotalDays <= 365)
                        {
                            dataHead = GetMessage.Get("MDVAL22", User.LangId);
                            return dataHead;
                        }
                        else
                        {
                            dataHead.type = MessageType.S;
                        }
                    }

                    // Without quota deduction, the dates the schedule query returns between the
                    // key dates are counted and compared to the absence type's LeaveQuota. For
                    // example, 5 dates against a quota of 3 returns MDVAL12, while 3 against 3
                    // passes; nothing is written in this branch.
                    if (quotaDeduction == "N")
                    {                       
                        string leaveQuota = data1["LeaveQuota"].ToString();

                        try
                        {
                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            Dictionary<string, dynamic> data12 = db.GetData("PHRPA0025", param1).FirstOrDefault();
                            // A missing work schedule gives MDVAL13, and so does any exception
                            // inside the try, such as a LeaveQuota that does not parse. In both
                            // cases the method continues to its final return with that message.
                            if (data12 != null)
                            {
                                string workSchdule = data12["WorkScheduleType"].ToString();
                                IEnumerable<Dictionary<string, dynamic>> absenceRatio = db.GetDataDictionaryByQuery(sqldb.QuerySelectDateSpecifiedWorkSchedule(workSchdule, keyDateStart.ToString(), keyDateEnd.ToString()), out totalRecord);
                                
                                int holidayAbsQuota = absenceRatio.Count();
                                int priAbsQuota = int.Parse(leaveQuota);
                                if (holidayAbsQuota > priAbsQuota)
                                {
                                    dataHead = GetMessage.Get("MDVAL12", User.LangId);
                                    return dataHead;
                                }
                                else if (holidayAbsQuota <= priAbsQuota)
                                {
                                    dataHead.type = MessageType.S;
                                }
                            }
                            else
                            {
                                dataHead = GetMessage.Get("MDVAL13", User.LangId);
                            }
                        }
                        catch (Exception ex)
                        {
                            dataHead = GetMessage.Get("MDVAL13", User.LangId);
                        }
                    }
                    else if (quotaDeduction == "Y")
                    {
                        // Deduction type "1" charges the days to the current quota row and lets an
                        // overdraft spill into the quota row one year later. The absence type row
                        // is read again here, without a date filter, to get AbsenceQuotaType.
                        if (absenceDeductionType == "1")
                        {
                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                            Dictionary<string, dynamic> data11 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart }); ;
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                            // The current quota row is the employee's PHRPA0017 row of that quota
                            // type whose StartDeduction to EndDeduction window contains both key
                            // dates. Without one the result is MDVAL15, and nothing is written.
                            Dictionary<string, dynamic> data3 = db.GetData("PHRPA0017", param1).FirstOrDefault();

                            if (data3 != null && data3.Count() > 0)
                            {
                                try
                                {
                                    param1.Clear();
                                    param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                    param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                    param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                                    Dictionary<string, dynamic> data12 = db.GetData("PHRPA0025", param1).FirstOrDefault();
                                    if (data12.Count() > 0)
                                    {
                                        string workSchdule = data12["WorkScheduleType"].ToString();
                                        // The day count is the number of rows the schedule query
                                        // returns for the key dates, the same measure the "N"
                                        // branch uses.
                                        IEnumerable<Dictionary<string, dynamic>> absenceRatio = db.GetDataDictionaryByQuery(sqldb.QuerySelectDateSpecifiedWorkSchedule(workSchdule, keyDateStart.ToString(), keyDateEnd.ToString()), out totalRecord);
                                        
                                        int empAbsence = absenceRatio.Count();
                                        int empAbsenceRemaining = int.Parse(data3["RemainQuota"].ToString());
                                        // empAbsence > RemainQuota - 1 is the same as empAbsence
                                        // >= RemainQuota, so using up the balance exactly also
                                        // takes this path. With RemainQuota 3 and 5 days,
                                        // kelebihan is 5 - 3 = 2: the current row is set to 0, and
                                        // next year's row drops by 2, say from 12 to 10. With 3
                                        // days, the current row becomes 0 and next year's row
                                        // loses 0.
                                        if (empAbsence > (empAbsenceRemaining - 1))
                                        {
                                            // Next year's quota row is found by moving both key
                                            // dates forward one year and requiring its deduction
                                            // window to contain them.
                                            DateTime nd1 = pStartDate.AddYears(1);
                                            DateTime nd2 = pEndDate.AddYears(1);
                                            string newStartDate = DateConverter.Instance.DatetimeToDateStrDB8(nd1);
                                            string newEndDate = DateConverter.Instance.DatetimeToDateStrDB8(nd2);
                                            int kelebihan = empAbsence - int.Parse(data3["RemainQuota"].ToString());

                                            try
                                            {
                                                List<SolreraDataField> dataField = new List<SolreraDataField>();
                                                dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = "0" });
                                                dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                                dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                                List<WhereClause> data31 = new List<WhereClause>();
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                                // data30 copies the current-period clauses before
                                                // data31 is cleared and refilled for next year. The
                                                // first UpdateData below therefore zeroes the
                                                // current row, and the second writes the reduced
                                                // balance to next year's row.
                                                List<WhereClause> data30 = new List<WhereClause>(data31);

                                                data31.Clear();
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = newStartDate });
                                                data31.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = newEndDate });

                                                // Next year's row is read and its new balance
                                                // computed before either update. If that row is
                                                // missing or its RemainQuota does not parse, the
                                                // exception is caught as MDVAL14 before anything is
                                                // written.
                                                Dictionary<string, dynamic> dataNew = db.GetData("PHRPA0017", data31).FirstOrDefault();

                                                int remainQuoto = int.Parse(dataNew["RemainQuota"].ToString()) - kelebihan;
                                                // The two updates are separate calls; if the second
                                                // throws after the first has run, the current row
                                                // stays at 0 and the result is MDVAL14.
                                                db.UpdateData("PHRPA0017", dataField, data30);

                                                dataField.Clear();
                                                dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuoto.ToString() });
                                                dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                                dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                                db.UpdateData("PHRPA0017", dataField, data31);

                                                dataHead.type = MessageType.S;
                                            }
                                            catch (Exception ex)
                                            {
                                                dataHead = GetMessage.Get("MDVAL14", User.LangId);
                                            }
                                        }
                                        else
                                        {
                                            // When the days fit, the balance drops by the day
                                            // count on the same current row. For example,
                                            // RemainQuota 10 and 4 days gives 6.
                                            int remainQuota = int.Parse(data3["RemainQuota"].ToString()) - empAbsence;

                                            List<SolreraDataField> dataField = new List<SolreraDataField>();
                                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuota.ToString() });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                            param1.Clear();
                                            param1.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                            param1.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                            param1.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                            param1.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                                            db.UpdateData("PHRPA0017", dataField, param1);

                                            dataHead.type = MessageType.S;
                                        }
                                    }
                                    else
                                    {
                                        // This is reached when the schedule row exists but has no
                                        // columns. A missing schedule row raises inside the try
                                        // instead and lands in the catch below with the same
                                        // MDVAL13.
                                        dataHead = GetMessage.Get("MDVAL13", User.LangId);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    dataHead = GetMessage.Get("MDVAL13", User.LangId);
                                }
                            }
                            else
                            {
                                dataHead = GetMessage.Get("MDVAL15", User.LangId);
                            }
                        }
                        else if (absenceDeductionType == "2")
                        {
                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                            Dictionary<string, dynamic> data11 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart }); ;
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            Dictionary<string, dynamic> data3 = db.GetData("PHRPA0017", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            // The employee's PHRPA0025 schedule row is required here, because its
                            // WorkScheduleType drives the calendar query.
                            Dictionary<string, dynamic> data12 = db.GetData("PHRPA0025", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "WorkScheduleType", Operator = WhereClauseOperator.Equal, TargetValue = data12["WorkScheduleType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "DayType", Operator = WhereClauseOperator.Equal, TargetValue = "WDAY" });
                            param1.Add(new WhereClause { FieldName = "Country", Operator = WhereClauseOperator.Equal, TargetValue = "IDN" });
                            // Two clauses on the same DateSpecified field bound it from above and
                            // below, giving an inclusive range from StartDate to EndDate.
                            param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateEnd });
                            param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateStart });

                            // ToList materialises the calendar rows once, so the repeated Count()
                            // calls below all see the same list.
                            IEnumerable<Dictionary<string, dynamic>> data4 = db.GetData("PHRTMWSCAL", param1).ToList();
                            // No working days in the range returns MDVAL16 before the quota row is
                            // examined.
                            if (data4 == null || data4.Count() == 0)
                            {
                                dataHead = GetMessage.Get("MDVAL16", User.LangId);
                                return dataHead;
                            }

                            int dayQuotaRatio = 0;
                            // A missing quota row returns MDVAL17 with nothing written.
                            if (data3 != null && data3.Count() > 0)
                            {
                                dayQuotaRatio = int.Parse(data3["RemainQuota"].ToString());
                            }
                            else
                            {
                                dataHead = GetMessage.Get("MDVAL17", User.LangId);
                                return dataHead;
                            }

                            int firstRatioAbsQuota = dayQuotaRatio;
                            // More counted days than RemainQuota returns MDVAL18. Otherwise the
                            // difference is written back: for example, 4 working days against
                            // RemainQuota 10 writes 6, while 11 days against 10 is refused.
                            if (data4.Count() > firstRatioAbsQuota)
                            {
                                dataHead = GetMessage.Get("MDVAL18", User.LangId);
                                return dataHead;
                            }

                            int remainQuota = firstRatioAbsQuota - data4.Count();

                            List<SolreraDataField> dataField = new List<SolreraDataField>();
                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuota.ToString() });
                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart});
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            db.UpdateData("PHRPA0017", dataField, param1);
                            dataHead.type = MessageType.S;
                        }
                        else if (absenceDeductionType == "3")
                        {
                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                            Dictionary<string, dynamic> data11 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart});
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                            Dictionary<string, dynamic> data3 = db.GetData("PHRPA0017", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            Dictionary<string, dynamic> data12 = db.GetData("PHRPA0025", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "WorkScheduleType", Operator = WhereClauseOperator.Equal, TargetValue = data12["WorkScheduleType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "DayType", Operator = WhereClauseOperator.NotEqual, TargetValue = "OFF" });
                            param1.Add(new WhereClause { FieldName = "Country", Operator = WhereClauseOperator.Equal, TargetValue = "IDN" });
                            param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateEnd });
                            param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateStart });

                            // data5 is a deferred Where over GetData's result, so each Count()
                            // below enumerates and filters it again.
                            IEnumerable<Dictionary<string, dynamic>> data5 = db.GetData("PHRTMWSCAL", param1).Where(x => x["DayType"].ToString() != "PH01" && x["DayType"].ToString() != "PH02");

                            // Count() on the schedule row counts its columns, so this catches an
                            // empty row; the row itself must already exist, because its
                            // WorkScheduleType was read above.
                            if (data12.Count() == 0)
                            {
                                dataHead = GetMessage.Get("MDVAL8", User.LangId);
                                return dataHead;
                            }

                            if (data5.Count() == 0)
                            {
                                dataHead = GetMessage.Get("MDVAL16", User.LangId);
                                return dataHead;
                            }

                            // Without a quota row the result is MDVAL19, and more counted days
                            // than RemainQuota gives MDVAL20. Otherwise the balance drops by the
                            // count: for example, 8 remaining and 5 counted days leaves 3.
                            int dayQuotaRatio = 0;
                            if (data3 != null && data3.Count() > 0)
                            {
                                dayQuotaRatio = int.Parse(data3["RemainQuota"].ToString());
                            }
                            else
                            {
                                dataHead = GetMessage.Get("MDVAL19", User.LangId);
                                return dataHead;
                            }

                            int firstRatioAbsQuota = dayQuotaRatio;

                            if (data5.Count() > firstRatioAbsQuota)
                            {
                                dataHead = GetMessage.Get("MDVAL20", User.LangId);
                                return dataHead;
                            }

                            int remainQuota = firstRatioAbsQuota - data5.Count();

                            List<SolreraDataField> dataField = new List<SolreraDataField>();
                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuota.ToString() });
                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart});
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                            db.UpdateData("PHRPA0017", dataField, param1);

                            dataHead.type = MessageType.S;
                        }
                        else
                        {

                        }
                    }
                }
                else if (dataEntity.ContainsKey("AbsenceType"))
                {
                    if (tableName == "PHRPA0018" && action == ActionSave.Delete)
                    {
                        // This path reads the same entity fields as the Add path, so LeaveQuota
                        // and RemainingQuota must also be present for a delete.
                        string pAbsenceType = dataEntity["AbsenceType"].ToString();
                        string pEmpID = keyEntity["EmployeeID"].ToString();
                        DateTime pStartDate = DateConverter.Instance.DateStrDB8ToDatetime(keyDateStart);
                        DateTime pEndDate = DateConverter.Instance.DateStrDB8ToDatetime(keyDateEnd);
                        string pLeaveQuota = dataEntity["LeaveQuota"].ToString();
                        string pRemainingQuota = dataEntity["RemainingQuota"].ToString();
                        String today = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Today);

                        param1.Clear();
                        param1.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "HR_TM_ABSENCE_DEDUCTION_TYPE" });
                        param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = today });
                        param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = today });
                        Dictionary<string, dynamic> data2 = db.GetData("PCMEPGENPARAM", param1).FirstOrDefault();
                        string absenceDeductionType = data2["Value1"].ToString();

                        param1.Clear();
                        param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                        param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = today });
                        param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = today });
                        Dictionary<string, dynamic> data1 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();
                        string quotaDeduction = data1["QuotaDeduction"].ToString();

                        // Absence types without quota deduction need nothing given back.
                        if (quotaDeduction == "N")
                        {                           
                        }
                        else if (quotaDeduction == "Y")
                        {
                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.Equal, TargetValue = pAbsenceType });
                            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = today });
                            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = today });
                            // The absence type row valid today is read again to get
                            // AbsenceQuotaType for locating the quota rows.
                            Dictionary<string, dynamic> data11 = db.GetData("PHRTMABSTYP", param1).FirstOrDefault();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                            param1.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });
                            Dictionary<string, dynamic> data12 = db.GetData("PHRPA0025", param1).FirstOrDefault();

                            IEnumerable<Dictionary<string, dynamic>> data5 = new List<Dictionary<string, dynamic>>();

                            // Type "3" counts non-"OFF" days minus "PH01" and "PH02", while every
                            // other deduction type counts "WDAY" days; both counts cover the
                            // inclusive key-date range of the employee's schedule.
                            if (absenceDeductionType == "3")
                            {
                                param1.Clear();
                                param1.Add(new WhereClause { FieldName = "WorkScheduleType", Operator = WhereClauseOperator.Equal, TargetValue = data12["WorkScheduleType"].ToString() });
                                param1.Add(new WhereClause { FieldName = "DayType", Operator = WhereClauseOperator.NotEqual, TargetValue = "OFF" });
                                param1.Add(new WhereClause { FieldName = "Country", Operator = WhereClauseOperator.Equal, TargetValue = "IDN" });
                                param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateEnd });
                                param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateStart });

                                data5 = db.GetData("PHRTMWSCAL", param1).Where(x => x["DayType"].ToString() != "PH01" && x["DayType"].ToString() != "PH02").ToList();
                            }
                            else
                            {
                                param1.Clear();
                                param1.Add(new WhereClause { FieldName = "WorkScheduleType", Operator = WhereClauseOperator.Equal, TargetValue = data12["WorkScheduleType"].ToString() });
                                param1.Add(new WhereClause { FieldName = "DayType", Operator = WhereClauseOperator.Equal, TargetValue = "WDAY" });
                                param1.Add(new WhereClause { FieldName = "Country", Operator = WhereClauseOperator.Equal, TargetValue = "IDN" });
                                param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateEnd });
                                param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateStart });

                                data5 = db.GetData("PHRTMWSCAL", param1).ToList();
                            }

                            // iPaid is the number of days to give back.
                            int iPaid = data5.Count();

                            param1.Clear();
                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                            // The current quota row must exist here because its OriginalQuota and
                            // RemainQuota are read directly. Both are kept as strings and parsed
                            // where compared.
                            Dictionary<string, dynamic> data3 = db.GetData("PHRPA0017", param1).FirstOrDefault();

                            string iOriginal = data3["OriginalQuota"].ToString();
                            string iRemaining = data3["RemainQuota"].ToString();

                            // For type "1", a delete first repays days borrowed from next year's
                            // row, then returns the rest to the current row.
                            if (absenceDeductionType == "1")
                            {
                                DateTime nd1 = pStartDate.AddYears(1);
                                DateTime nd2 = pEndDate.AddYears(1);
                                string newStartDate = DateConverter.Instance.DatetimeToDateStrDB8(nd1);
                                string newEndDate = DateConverter.Instance.DatetimeToDateStrDB8(nd2);

                                param1.Clear();
                                param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = newStartDate });
                                param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = newEndDate });

                                Dictionary<string, dynamic> data3Next = db.GetData("PHRPA0017", param1).FirstOrDefault();

                                if (data3Next != null && data3Next.Count() > 0)
                                {
                                    string nOriginal = data3Next["OriginalQuota"].ToString();
                                    string nRemaining = data3Next["RemainQuota"].ToString();

                                    List<SolreraDataField> dataField = new List<SolreraDataField>();

                                    // Borrowing is recognised when the current row is at "0" and
                                    // next year's balance is at or below its original.
                                    // availQuotaNow = nOriginal - nRemaining is how much next year
                                    // has lost; for example, original 12 and remaining 10 gives 2.
                                    if (iRemaining == "0" && int.Parse(nRemaining) <= int.Parse(nOriginal))
                                    {
                                        int availQuotaNow = (int.Parse(nOriginal) - int.Parse(nRemaining));
                                        // If more was borrowed than is being returned, every
                                        // returned day goes back to next year. With 2 borrowed and
                                        // 1 returned, next year's remaining goes from 10 to 11,
                                        // and the current row stays at 0.
                                        if (availQuotaNow > iPaid)
                                        {
                                            int remainQuotaNew = int.Parse(nRemaining) + iPaid;
                          
                                            data3Next["RemainQuota"] = remainQuotaNew.ToString();

                                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuotaNew.ToString() });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                            param1.Clear();
                                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = newStartDate });
                                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = newEndDate });

                                            db.UpdateData("PHRPA0017", dataField, param1);
                                        }
                                        else if (availQuotaNow <= iPaid)
                                        {
                                            // Otherwise next year is restored to its original by
                                            // adding availQuotaNow, and iPaid - availQuotaNow
                                            // becomes the current row's balance. With 2 borrowed
                                            // and 5 returned, next year goes from 10 to 12 and the
                                            // current row from 0 to 3; equal values land here and
                                            // leave the current row at 0.
                                            int remainQuotaNew = int.Parse(nRemaining) + availQuotaNow;

                                            data3Next["RemainQuota"] = remainQuotaNew.ToString();

                                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = remainQuotaNew.ToString() });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                            param1.Clear();
                                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = newStartDate });
                                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = newEndDate });

                                            db.UpdateData("PHRPA0017", dataField, param1);

                                            int i = iPaid - availQuotaNow;
                                            // The in-memory current row is kept in step with the
                                            // value written to PHRPA0017.
                                            data3["RemainQuota"] = i.ToString();

                                            dataField.Clear();
                                            dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = i.ToString() });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                            dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                            param1.Clear();
                                            param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                            param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                            param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                            param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                            db.UpdateData("PHRPA0017", dataField, param1);
                                        }
                                    }
                                    else if (iRemaining != "0" && nRemaining == "12")
                                    {
                                        // When the current row is not at "0" and next year's
                                        // RemainQuota is exactly "12", the days are added back to
                                        // the current row only; other combinations write nothing.
                                        data3["RemainQuota"] = (int.Parse(data3["RemainQuota"].ToString()) + iPaid).ToString();

                                        dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = data3["RemainQuota"].ToString() });
                                        dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                        dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                        param1.Clear();
                                        param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                        param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                        param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                        param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                        db.UpdateData("PHRPA0017", dataField, param1);
                                    }
                                }
                                else
                                {
                                    // Without a next-year row, the days are added back to the
                                    // current row only when its balance is from 0 up to but below
                                    // OriginalQuota. For example, 4 remaining of 12 with 3 days
                                    // returned becomes 7.
                                    if (int.Parse(iRemaining) >= 0 && int.Parse(iRemaining) < int.Parse(iOriginal))
                                    {
                                        data3["RemainQuota"] = (int.Parse(data3["RemainQuota"].ToString()) + iPaid).ToString();

                                        List<SolreraDataField> dataField = new List<SolreraDataField>();
                                        dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = data3["RemainQuota"].ToString() });
                                        dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                        dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                        param1.Clear();
                                        param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                        param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                        param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                                        param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                        db.UpdateData("PHRPA0017", dataField, param1);
                                    }
                                }
                            }
                            else if (absenceDeductionType == "2")
                            {
                                // Type "2" adds the days back when the current balance is from 0
                                // to 11, with the literal 12 as the upper bound instead of
                                // OriginalQuota.
                                if (int.Parse(iRemaining) >= 0 && int.Parse(iRemaining) < 12)
                                {
                                    data3["RemainQuota"] = (int.Parse(data3["RemainQuota"].ToString()) + iPaid).ToString();

                                    List<SolreraDataField> dataField = new List<SolreraDataField>();
                                    dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = data3["RemainQuota"].ToString() });
                                    dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                    dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                    param1.Clear();
                                    param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                    param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                    param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart});
                                    param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                    db.UpdateData("PHRPA0017", dataField, param1);
                                }
                            }
                            else if (absenceDeductionType == "3")
                            {
                                // Type "3" uses the same bound as the type "1" case without a
                                // next-year row: a balance from 0 up to but below OriginalQuota.
                                if (int.Parse(iRemaining) >= 0 && int.Parse(iRemaining) < int.Parse(iOriginal))
                                {
                                    data3["RemainQuota"] = (int.Parse(data3["RemainQuota"].ToString()) + iPaid).ToString();

                                    List<SolreraDataField> dataField = new List<SolreraDataField>();
                                    dataField.Add(new SolreraDataField { FieldName = "RemainQuota", FieldDataType = DataType.String, DataValue = data3["RemainQuota"].ToString() });
                                    dataField.Add(new SolreraDataField { FieldName = "ChangeBy", FieldDataType = DataType.String, DataValue = User.UserName });
                                    dataField.Add(new SolreraDataField { FieldName = "ChangeDate", FieldDataType = DataType.String, DataValue = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now) });

                                    param1.Clear();
                                    param1.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.Equal, TargetValue = data11["AbsenceQuotaType"].ToString() });
                                    param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = pEmpID });
                                    param1.Add(new WhereClause { FieldName = "StartDeduction", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart});
                                    param1.Add(new WhereClause { FieldName = "EndDeduction", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateEnd });

                                    db.UpdateData("PHRPA0017", dataField, param1);
                                }
                            }
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
            }

            // Paths that did not return early end here. The result is S, or the MDVAL10, MDVAL13,
            // MDVAL14 or MDVAL15 message set by a rule that does not return at once.
            return dataHead;
        }


        /// <summary>
        /// Looks for overlaps between a time-management entry and the employee's other entries,
        /// reporting the outcome only in message.text. The text is "OK" or starts with "E#" or
        /// "W#", chosen by the matching PHRTMTIMECOL rule. The type is set to S only in the
        /// overtime branch, so callers read the prefix. The overtime branch also checks attendance
        /// coverage and the work schedule.
        /// </summary>
        public SolreraMessage ValidateTimeCollision(IDatabase db, string dayBeforeFlag, string emp_id, string keyDateStart, string keyDateEnd, string time_start, string time_end, CollisionType collType)
        {
            SolreraMessage message = new SolreraMessage();
            string emp_idLogin = string.Empty;
            string timeStart = string.Empty;
            string timeEnd = string.Empty;
            string startDate1 = string.Empty;
            string endDate1 = string.Empty;
            string workSchdule = string.Empty;
            string dayType = string.Empty;
            string timeStart1 = string.Empty;
            string timeEnd1 = string.Empty;
            string paidTimeStart1 = string.Empty;
            string paidTimeEnd1 = string.Empty;
            string dailyWorkHour = string.Empty;
            // startDateTime and endDateTime start as the current time. They are replaced with the
            // scheduled work hours only when the day type's Flag is "work", and the final overtime
            // test reads them only in that case.
            DateTime startDateTime = System.DateTime.Now;
            DateTime endDateTime = System.DateTime.Now;
            string paidDay = "";
            IQueryString sqldb = QueryFactory.Get();

            if (collType == CollisionType.Overtime)
            {
                timeStart = time_start;
                timeEnd = time_end;
                // Overtime is keyed to a single day: both start and end date begin as
                // keyDateStart, and only DayBeforeFlag can move the end.
                startDate1 = keyDateStart;
                endDate1 = keyDateStart;

                // The schedule search runs only when a start time is given. The schedule comes
                // from the first PHRPA0025 row, filtered in memory, whose StartDate to EndDate
                // range contains the overtime date.
                if (!string.IsNullOrEmpty(timeStart))
                {
                    List<WhereClause> param1 = new List<WhereClause>();
                    param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });

                    IEnumerable<Dictionary<string, dynamic>> dataMV = db.GetData("PHRPA0025", param1);

                    IEnumerable<Dictionary<string, dynamic>> shiftRange = dataMV.Where(x => x["StartDate"].ToString().CompareTo(startDate1) <= 0 && x["EndDate"].ToString().CompareTo(startDate1) >= 0);

                    if (shiftRange.Count() > 0)
                    {
                        Dictionary<string, dynamic> olderMVT = shiftRange.First();
                        workSchdule = olderMVT["WorkScheduleType"].ToString();
                    }
                }

                if (!string.IsNullOrEmpty(workSchdule))
                {
                    List<WhereClause> param1 = new List<WhereClause>();
                    param1.Add(new WhereClause { FieldName = "WorkScheduleType", Operator = WhereClauseOperator.Equal, TargetValue = workSchdule });
                    param1.Add(new WhereClause { FieldName = "DateSpecified", Operator = WhereClauseOperator.Equal, TargetValue = keyDateStart });
                    // The schedule calendar row for that exact date gives the day type; with no
                    // row, dayType stays empty and the work-hour lookup is skipped.
                    IEnumerable<Dictionary<string, dynamic>> data3 = db.GetData("PHRTMWSCAL", param1);
                    if (data3.Count() > 0)
                    {
                        Dictionary<string, dynamic> olderMWSC = data3.First();
                        dayType = olderMWSC["DayType"].ToString();
                    }
                }

                if (!string.IsNullOrEmpty(dayType))
                {
                    List<WhereClause> param1 = new List<WhereClause>();
                    param1.Add(new WhereClause { FieldName = "DayType", Operator = WhereClauseOperator.Equal, TargetValue = dayType });
                    // PHRTMDAYTYP gives the day's Flag, work start and end times, break times and
                    // daily hours; times are four-digit HHmm strings split at position 2.
                    IEnumerable<Dictionary<string, dynamic>> data4 = db.GetData("PHRTMDAYTYP", param1);
                    if (data4.Count() > 0)
                    {
                        Dictionary<string, dynamic> olderMTYP = data4.First();
                        paidDay = olderMTYP["Flag"].ToString();
                        timeStart1 = olderMTYP["StartTime"].ToString();
                        timeEnd1 = olderMTYP["EndTime"].ToString();
                        paidTimeStart1 = olderMTYP["StartBreak"].ToString();
                        paidTimeEnd1 = olderMTYP["EndBreak"].ToString();
                        dailyWorkHour = olderMTYP["DailyWorkHour"].ToString();

                        // The converter's integer-date method takes the eight-digit date as a
                        // number, so startDate1 must be all digits.
                        DateTime holidayDate = DateConverter.Instance.SAPDateToDateTime(Convert.ToInt32(startDate1));

                        // Only days flagged "work", in any letter case, get real work-hour bounds;
                        // for other days the work-schedule test at the end is skipped.
                        if (paidDay.ToLower() == "work")
                        {
                            startDateTime = new DateTime(holidayDate.Year, holidayDate.Month, holidayDate.Day, Convert.ToInt32(timeStart1.Substring(0, 2)), Convert.ToInt32(timeStart1.Substring(2, 2)), 0);
                            endDateTime = new DateTime(holidayDate.Year, holidayDate.Month, holidayDate.Day, Convert.ToInt32(timeEnd1.Substring(0, 2)), Convert.ToInt32(timeEnd1.Substring(2, 2)), 0);
                        }
                    }
                }

                // tCompare and tCompare2 are the overtime start and end as DateTimes on the
                // overtime date, built from HHmm: "1830" becomes 18 hours 30 minutes. Both time
                // strings must hold at least four digits.
                DateTime dateMore = DateConverter.Instance.SAPDateToDateTime(Convert.ToInt32(startDate1));

                int tStartHr = Convert.ToInt32(timeStart.Substring(0, 2));
                int tStartMin = Convert.ToInt32(timeStart.Substring(2, 2));

                DateTime tCompare = new DateTime(dateMore.Year, dateMore.Month, dateMore.Day, tStartHr, tStartMin, 0);

                DateTime dateMore2 = DateConverter.Instance.SAPDateToDateTime(Convert.ToInt32(endDate1));

                int tEndHr = Convert.ToInt32(timeEnd.Substring(0, 2));
                int tEndMin = Convert.ToInt32(timeEnd.Substring(2, 2));

                DateTime tCompare2 = new DateTime(dateMore2.Year, dateMore2.Month, dateMore2.Day, tEndHr, tEndMin, 0);


                // DayBeforeFlag "1" marks overtime that ends on the following day. The end moves
                // forward one day and keyDateEnd moves with it, so the overlap filters below also
                // look at that next day; for example, 2200 to 0200 becomes 22:00 on the date to
                // 02:00 the day after.
                if (dayBeforeFlag == "1")
                {
                    tCompare2 = tCompare2.AddDays(1);
                    keyDateEnd = DateConverter.Instance.DatetimeToDateStrDB8(tCompare2);
                }

                double hourRange = tCompare2.Subtract(tCompare).TotalHours;

                double dailyValue = 0;

                if (!string.IsNullOrEmpty(dailyWorkHour))
                {
                    dailyValue = Convert.ToDouble(dailyWorkHour);
                }

                string tableName = "PHRPA0018";

                List<WhereClause> param = new List<WhereClause>();
                param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                IEnumerable<Dictionary<string, dynamic>> data3OT = db.GetData(tableName, param);

                // An absence collides when its StartDate to EndDate range contains keyDateStart or
                // contains keyDateEnd. The "== false" and "== true" forms express the same tests
                // as the negations in the other branches.
                IEnumerable<Dictionary<string, dynamic>> quotaRows2 = data3OT.Where(x => (x["StartDate"].ToString().CompareTo(keyDateStart) > 0 || x["EndDate"].ToString().CompareTo(keyDateStart) < 0) == false || (x["StartDate"].ToString().CompareTo(keyDateEnd) <= 0 && x["EndDate"].ToString().CompareTo(keyDateEnd) >= 0) == true);

                param.Clear();
                param.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0016" });
                param.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0018" });
                // PHRTMTIMECOL holds one rule per pair of TimeEvent and ReferenceCheck, and its
                // MessageType "E" or "W" decides the prefix. The row must exist; any other
                // MessageType lets the check pass and continue.
                Dictionary<string, dynamic> timeCol1 = db.GetData("PHRTMTIMECOL", param).FirstOrDefault();
                string msgType1 = timeCol1["MessageType"].ToString();

                if (quotaRows2.Count() > 0)
                {
                    if (msgType1 == "E")
                    {
                        message.id = "";
                        message.text = "E# Overtime collision with Absence";
                        // The type stays S even for an error;
                        // ValidateInputWithTimeManagementPolicy turns the "E#" prefix into
                        // MessageType.E.
                        message.type = MessageType.S;
                        return message;
                    }

                    if (msgType1 == "W")
                    {
                        message.id = "";
                        message.text = "W# Overtime collision with Absence";
                        message.type = MessageType.S;
                        return message;
                    }
                }
                else
                {
                    // "OK" is provisional; the attendance and work-schedule checks below can still
                    // replace the text and return.
                    message.text = "OK";
                    message.type = MessageType.S;
                }


                param.Clear();
                param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });
                param.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LesserEqual, TargetValue = keyDateStart });
                param.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterEqual, TargetValue = keyDateStart });

                // Attendance rows of the employee that cover the overtime start date are copied
                // into new dictionaries, so their end dates can be adjusted without altering the
                // fetched rows.
                IEnumerable<Dictionary<string, dynamic>> data1 = db.GetData("PHRPA0019", param);

                List<Dictionary<string, dynamic>> test = new List<Dictionary<string, dynamic>>();
                foreach (Dictionary<string, dynamic> dataMT in data1)
                {
                    Dictionary<string, dynamic> newDataRow = new Dictionary<string, dynamic>();

                    newDataRow.Add("StartDate", dataMT["StartDate"].ToString());
                    newDataRow.Add("EndDate", dataMT["EndDate"].ToString());
                    newDataRow.Add("StartTime", dataMT["StartTime"].ToString());
                    newDataRow.Add("EndTime", dataMT["EndTime"].ToString());

                    // An attendance whose StartTime is not before its EndTime crosses midnight, so
                    // its EndDate moves one day on. For example, 2000 to 0400 ending on the start
                    // day becomes an end at 0400 the next day; the 14-digit conversion appends
                    // "00" seconds to the date and time.
                    if (dataMT["StartTime"].ToString().CompareTo(dataMT["EndTime"].ToString()) >= 0)
                    {
                        DateTime dateMore77 = DateConverter.Instance.DateStrDB14ToDatetime(dataMT["EndDate"].ToString() + dataMT["EndTime"].ToString() + "00").AddDays(1);
                        newDataRow["EndDate"] = DateConverter.Instance.DatetimeToDateStrDB8(dateMore77);
                    }

                    test.Add(newDataRow);
                }


                // The schedule's end time for the overtime day comes from the query
                // QuerySelectEndTimeWorkSchedule builds, and its second output lands in
                // emp_idLogin. With no row, attendanceFirstEnd is null.
                Dictionary<string, dynamic> rowAttendanceFirst = db.GetDataDictionaryByQuery(sqldb.QuerySelectEndTimeWorkSchedule(emp_id, keyDateStart, keyDateEnd), out emp_idLogin).FirstOrDefault();
                string attendanceFirstEnd = rowAttendanceFirst?["EndTime"].ToString();

                // The earliest attendance start and latest attendance end are taken as
                // concatenated date and time strings. These sort chronologically because both
                // parts are fixed-width digits: date D with "0800" sorts before date D with
                // "1700".
                string attendanceSecondStart = test.OrderBy(x => (string)x["StartDate"].ToString()).ThenBy(x => (string)x["StartTime"].ToString())
                                                 .Select(x => (string)(x["StartDate"].ToString() + x["StartTime"].ToString()))
                                                 .FirstOrDefault();

                string attendanceSecondEnd = test.OrderByDescending(x => (string)x["EndDate"].ToString()).ThenByDescending(x => (string)x["EndTime"].ToString())
                                                 .Select(x => (string)(x["EndDate"].ToString() + x["EndTime"].ToString()))
                                                 .FirstOrDefault();

                param.Clear();
                param.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0016" });
                param.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0019" });
                Dictionary<string, dynamic> timeCol = db.GetData("PHRTMTIMECOL", param).FirstOrDefault();
                string msgType = timeCol["MessageType"].ToString();

                // With no attendance on the overtime day, the 0016/0019 rule decides: "E" or "W"
                // returns a "does not intersect" text, and any other type continues.
                if (attendanceSecondStart == null || attendanceSecondEnd == null)
                {
                    if (msgType == "E")
                    {
                        message.text = "E# Overtime does not intersect with Attendance";
                        return message;
                    }

                    if (msgType == "W")
                    {
                        message.text = "W# Overtime does not intersect with Attendance";
                        return message;
                    }
                }

                // Overtime may not start before the scheduled end time on its start day, nor end
                // after the latest attendance end. A schedule ending at 1700 with overtime from
                // 1800 and attendance until 1930 passes, while overtime from 1600 fails. With no
                // schedule end, keyDateStart alone sorts before keyDateStart plus a time, so that
                // half passes.
                if ((keyDateStart + attendanceFirstEnd).CompareTo(keyDateStart + time_start) > 0 || attendanceSecondEnd?.CompareTo(keyDateEnd + time_end) < 0)
                {
                    if (msgType == "E")
                    {
                        message.text = "E# Overtime does not intersect with Attendance";
                        return message;
                    }

                    if (msgType == "W")
                    {
                        message.text = "W# Overtime does not intersect with Attendance";
                        return message;
                    }
                }
                
                // The latest attendance end must reach both the overtime start and the overtime
                // end; otherwise the same 0016/0019 rule applies.
                if (attendanceSecondEnd?.CompareTo(keyDateStart + time_start) >= 0 && attendanceSecondEnd.CompareTo(keyDateEnd + time_end) >= 0)
                {
                    message.text = "OK";
                }
                else
                {
                    if (msgType == "E")
                    {
                        message.text = "E# Overtime does not intersect with Attendance";
                        return message;
                    }

                    if (msgType == "W")
                    {
                        message.text = "W# Overtime does not intersect with Attendance";
                        return message;
                    }
                }

                // On a work day, overtime collides when its start or its end lies inside the
                // scheduled work start-to-end range, compared as 14-digit numbers. The message
                // type comes from the PHRTMTIMECOL row for 0016 and 0018.
                if (paidDay.ToLower() == "work")
                {
                    if (!(Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(startDateTime)) > Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(tCompare)) ||
                        Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(endDateTime)) < Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(tCompare))) ||
                        (Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(startDateTime)) <= Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(tCompare2)) &&
                        Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(endDateTime)) >= Convert.ToInt64(DateConverter.Instance.DatetimeToDateStrDB14(tCompare2))))
                    {
                        param.Clear();
                        param.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0016" });
                        param.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0018" });
                        Dictionary<string, dynamic> timeCol2 = db.GetData("PHRTMTIMECOL", param).FirstOrDefault();
                        string msgType2 = timeCol2["MessageType"].ToString();

                        if (msgType2 == "E")
                        {
                            message.text = "E# Overtime collision with Working Schedule";
                            return message;
                        }

                        if (msgType2 == "W")
                        {
                            message.text = "W# Overtime collision with Working Schedule";
                            return message;
                        }
                    }
                    else
                    {
                        message.text = "OK";
                    }
                }
                else
                {
                    message.text = "OK";
                }
            }

            // Attendance saves collide with absences: a PHRPA0018 row whose range contains either
            // key date triggers the 0019/0018 rule.
            if (collType == CollisionType.Attendance)
            {
                string tableName = "PHRPA0018";
                List<WhereClause> param1 = new List<WhereClause>();
                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });

                IEnumerable<Dictionary<string, dynamic>> data3 = db.GetData(tableName, param1);

                IEnumerable<Dictionary<string, dynamic>> quotaRows2 = data3.Where(x => !(x["StartDate"].ToString().CompareTo(keyDateStart) > 0 || x["EndDate"].ToString().CompareTo(keyDateStart) < 0) || (x["StartDate"].ToString().CompareTo(keyDateEnd) <= 0 && x["EndDate"].ToString().CompareTo(keyDateEnd) >= 0));

                param1.Clear();
                param1.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0019" });
                param1.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0018" });
                Dictionary<string, dynamic> timeCol2 = db.GetData("PHRTMTIMECOL", param1).FirstOrDefault();
                string msgType2 = timeCol2["MessageType"].ToString();

                if (quotaRows2.Count() > 0)
                {
                    if (msgType2 == "E")
                    {
                        // Only the text is set in this branch; the message type is left as
                        // constructed.
                        message.text = "E# Attendance collision with absence";
                        return message;
                    }

                    if (msgType2 == "W")
                    {
                        message.text = "W# Attendance collision with absence";
                        return message;
                    }
                }
                else
                {
                    message.text = "OK";
                }
            }

            // Absence saves are tested twice. They are checked against attendance rows in
            // PHRPA0019 under the 0018/0019 rule, then against overtime rows in PHRPA0016 under
            // the 0018/0016 rule, and both report an "Absence collision with attendance" text.
            if (collType == CollisionType.Absence)
            {
                string tableName = "PHRPA0019";
                List<WhereClause> param1 = new List<WhereClause>();
                param1.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });

                IEnumerable<Dictionary<string, dynamic>> data3 = db.GetData(tableName, param1);

                IEnumerable<Dictionary<string, dynamic>> quotaRowsColl = data3.Where(x => !(x["StartDate"].ToString().CompareTo(keyDateStart) > 0 || x["EndDate"].ToString().CompareTo(keyDateStart) < 0) || (x["StartDate"].ToString().CompareTo(keyDateEnd) <= 0 && x["EndDate"].ToString().CompareTo(keyDateEnd) >= 0));

                param1.Clear();
                param1.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0018" });
                param1.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0019" });
                Dictionary<string, dynamic> timeColl = db.GetData("PHRTMTIMECOL", param1).FirstOrDefault();
                string msgTypeColl = timeColl["MessageType"].ToString();

                if (quotaRowsColl.Count() > 0)
                {
                    if (msgTypeColl == "E")
                    {
                        message.text = "E# Absence collision with attendance";
                        return message;
                    }

                    if (msgTypeColl == "W")
                    {
                        message.text = "W# Absence collision with attendance";
                        return message;
                    }
                }
                else
                {
                    message.text = "OK";
                }

                param1.Clear();
                param1.Add(new SoldeVex.PriveBex.Data.Access.WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = emp_id });

                // The overtime rows are filtered with the same endpoint-containment test as the
                // other branches.
                IEnumerable<Dictionary<string, dynamic>> data4 = db.GetData("PHRPA0016", param1);

                IEnumerable<Dictionary<string, dynamic>> quotaRowsColl2 = data4.Where(x => !(x["StartDate"].ToString().CompareTo(keyDateStart) > 0 || x["EndDate"].ToString().CompareTo(keyDateStart) < 0) || (x["StartDate"].ToString().CompareTo(keyDateEnd) <= 0 && x["EndDate"].ToString().CompareTo(keyDateEnd) >= 0));

                param1.Clear();
                param1.Add(new WhereClause { FieldName = "TimeEvent", Operator = WhereClauseOperator.Equal, TargetValue = "0018" });
                param1.Add(new WhereClause { FieldName = "ReferenceCheck", Operator = WhereClauseOperator.Equal, TargetValue = "0016" });
                Dictionary<string, dynamic> timeColl2 = db.GetData("PHRTMTIMECOL", param1).FirstOrDefault();
                string msgTypeColl2 = timeColl2["MessageType"].ToString();

                if (quotaRowsColl2.Count() > 0)
                {
                    if (msgTypeColl2 == "E")
                    {
                        message.text = "E# Absence collision with attendance";
                        return message;
                    }

                    if (msgTypeColl2 == "W")
                    {
                        message.text = "W# Absence collision with attendance";
                        return message;
                    }
                }
                else
                {
                    message.text = "OK";
                }
            }

            return message;
        }

        /// <summary>
        /// Rejects a key whose StartDate is after its EndDate with TM0003, comparing the
        /// eight-character date strings as text. Unlike most checks it writes "response" on every
        /// path that completes, as a success when the dates are in order or equal.
        /// </summary>
        public virtual void CekDate(ref Dictionary<string, dynamic> parameters)
        {
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());

            // keyEntity must carry StartDate and EndDate, since both are indexed directly.
            string startDate = keyEntity["StartDate"].ToString();
            string endDate = keyEntity["EndDate"].ToString();
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;

            if (startDate.CompareTo(endDate) > 0)
            {
                message = GetMessage.Get("TM0003", User.LangId);
            }

            parameters["response"] = message;

        }

        /// <summary>
        /// Blocks an application for a job when PHRRC0002 already holds a row for that job, valid
        /// on the request date, with an applicant status from the configured list. It applies only
        /// to phrrc0002 with a non-empty Job and only to employees found in PHRERECUSER. "response"
        /// is written on every path that completes.
        /// </summary>
        public virtual void CekJobRec(ref Dictionary<string, dynamic> parameters)
        {
            UserData User = (parameters.ContainsKey("User")) ? ((UserData)parameters["User"]) : null;
            List<WhereClause> param = new List<WhereClause>();
            Dictionary<string, dynamic> keyEntity = (parameters.ContainsKey("keyEntity")) ? ((Dictionary<string, dynamic>)parameters["keyEntity"]) : (new Dictionary<string, dynamic>());
            string empid = keyEntity["EmployeeID"].ToString();
            string reqDate = keyEntity["StartDate"].ToString();
            string endDate = keyEntity["EndDate"].ToString();
            IDatabase db = parameters.ContainsKey("db") ? (IDatabase)parameters["db"] : null;
            Dictionary<string, dynamic> dataEntity = (parameters.ContainsKey("dataEntity")) ? ((Dictionary<string, dynamic>)parameters["dataEntity"]) : (new Dictionary<string, dynamic>());
            string tableName = parameters.ContainsKey("tableName") ? (string)parameters["tableName"] : "";
            SolreraMessage message = new SolreraMessage();
            message.type = MessageType.S;
            // ToLower makes the table name match in any letter case, unlike the other checks,
            // which use an exact CompareTo.
            if (tableName.ToLower() == "phrrc0002")
            {
                if (dataEntity.ContainsKey("Job"))
                {
                    if (!String.IsNullOrEmpty(dataEntity["Job"].ToString()))
                    {
                        param.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = empid });
                        // Only employees with a PHRERECUSER row are checked; others pass through
                        // with a success response.
                        IEnumerable<Dictionary<string, dynamic>> resDataApp = db.GetData("PHRERECUSER", param);
                        if (resDataApp.Count() > 0)
                        {
                            param.Clear();
                            param.Add(new WhereClause { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "ERECBLOCAPPLY" });
                            IEnumerable<Dictionary<string, dynamic>> resQuery2 = db.GetData("PCMEPGENPARAM", param);
                            // Without an ERECBLOCAPPLY parameter row the check is skipped.
                            if (resQuery2.Count() > 0)
                            {
                                string totalRecord = "";
                                // Single quotes are doubled in the request date and the job, so
                                // each stays inside its string literal.
                                string safeReqDate = reqDate.Replace("'", "''");
                                // Value1 of ERECBLOCAPPLY is placed inside IN ( ) as written, so
                                // it must already be a valid SQL value list. The search is not
                                // limited to the employee, so a matching row from any applicant
                                // blocks the job.
                                string query1 = "SELECT * FROM dbo.PHRRC0002 WHERE StartDate <='" + safeReqDate + "' AND EndDate>= '" + safeReqDate +
                                "' AND ApplicantStatus IN (" + resQuery2.FirstOrDefault()["Value1"].ToString() + ")" +
                                " AND Job='" + dataEntity["Job"].ToString().Replace("'", "''") + "'";
                                // totalRecord receives the query's second output and is not read
                                // afterwards.
                                IEnumerable<Dictionary<string, dynamic>> resQuery1 = db.GetDataDictionaryByQuery(query1, out totalRecord);
                                if (resQuery1.Count() > 0)
                                {
                                    message = GetMessage.Get("ERECJOB", User.LangId);
                                }
                            }
                        }
                    }
                }
            }
            parameters["response"] = message;
        }
        #region "Enums"
        /// <summary>
        /// Selects the branch in ValidateTimeCollision; a value outside these three runs no branch
        /// and returns the fresh message unchanged.
        /// </summary>
        public enum CollisionType
        {
            Overtime, Attendance, Absence
        }
        #endregion

    }
}
