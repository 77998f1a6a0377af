using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Web.Util;
using Xunit;
using static SoldeVex.PriveBex.Tests.Fixture;

namespace SoldeVex.PriveBex.Tests
{
    public class PostPAValidationTests
    {
        /// <summary>
        /// A "*" in a rule field matches any value. Job=* matches J1 below, while Job=J9 does not.
        /// </summary>
        private const string Criteria = "MovementReason=* EmployeeStatus=* EmployeeType=* EmployeeSubType=* ";
        private const string AnyPayroll = "PayrollType=* PayrollArea=* PayrollClass=* PayrollGradeMin=* PayrollGradeMax=* ";
        /// <summary>
        /// From StartDate 20260115, EndReminder=30 gives end 20260214 and DateOfTask=7 gives
        /// 20260122.
        /// </summary>
        private const string Reminder = "StartReminder=0 EndReminder=30 DateOfTask=7 TaskStatus=O Notes=Welcome PIC1=hr PIC2= PIC3= PIC4= ";

        private static string Movement(string employeeId, string action)
        {
            // MovementType is set to the employee id, so only that test's rule rows, keyed by
            // MovementType, can match.
            return "PostPAValidation.PostActionAfterMaintainMD PHRPA0002 " + action + " EmployeeID=" + employeeId + " StartDate=20260115 EndDate=99991231 " +
                "MovementType=" + employeeId + " MovementReason=R1 EmployeeStatus=3 EmployeeType=1 EmployeeSubType=01 Job=J1";
        }

        [Theory]
        [InlineData("PHRPA0002", "20260301", "20260301 1")]
        [InlineData("PHRPA0002", "20260515", "20260501 1")]
        [InlineData("PHRPA0002", "20260701", "20260501 1")]
        [InlineData("PHRPA0007", "20260301", "20260501 ")]
        public void UpdateRetroAndCorrectionStatInEmpStat_MovesTheRetroDateBackForAPaidMonth(string table, string startDate, string expected)
        {
            // The row is replaced on each run, so every case starts from RetroDate 20260501 with
            // an empty CorrectStatus.
            Put("PHRPA0015", "EmployeeID=T11 PaymentUpTo=202606 RetroDate=20260501 CorrectStatus=");
            Call("PostPAValidation.UpdateRetroAndCorrectionStatInEmpStat " + table + " Insert EmployeeID=T11 StartDate=" + startDate + " EndDate=99991231");
            Assert.Equal(new[] { expected }, Values("PHRPA0015", "EmployeeID", "T11", "RetroDate CorrectStatus"));
        }

        [Fact]
        public void PostActionAfterMaintainMD_MovementInsertAddsTheRemindersOfMatchingRules()
        {
            // Clearing first stops reminders or rules left from earlier runs from being counted.
            Clear("EmployeeID", "T12", "PHRPA0052");
            Clear("MovementType", "T12", "PHRPAAUTOFREM");
            Put("PHRPAAUTOFREM", "MovementType=T12 Job=* " + Criteria + AnyPayroll + Reminder + "TaskType=TKA");
            Put("PHRPAAUTOFREM", "MovementType=T12 Job=J9 " + Criteria + AnyPayroll + Reminder + "TaskType=TKB");
            // A rule naming a payroll type (PI) is not applied on the movement insert, so only TKA
            // is added.
            Put("PHRPAAUTOFREM", "MovementType=T12 Job=* " + Criteria + Reminder + "TaskType=TKC PayrollType=PI PayrollArea=* PayrollClass=* PayrollGradeMin=* PayrollGradeMax=*");
            Call(Movement("T12", "Insert"));
            Assert.Equal(new[] { "TKA 20260115 20260214 20260122 Welcome admin" }, Values("PHRPA0052", "EmployeeID", "T12", "TaskType StartDate EndDate DateOfTask Notes CreateBy"));
        }

        [Fact]
        public void PostActionAfterMaintainMD_PayrollInsertAfterTheMovementAddsPayrollRemindersAndWages()
        {
            Clear("EmployeeID", "T13", "PHRPA0052", "PHRPA0004", "PHRPA0005");
            Clear("MovementType", "T13", "PHRPAAUTOFREM", "PHRPAAUTOWAGE");
            // Grade 05 lies in 03–07, so TKP applies. TKQ needs at least 08.
            Put("PHRPAAUTOFREM", "MovementType=T13 Job=* " + Criteria + Reminder + "TaskType=TKP PayrollType=PI PayrollArea=* PayrollClass=* PayrollGradeMin=03 PayrollGradeMax=07");
            Put("PHRPAAUTOFREM", "MovementType=T13 Job=* " + Criteria + Reminder + "TaskType=TKQ PayrollType=PI PayrollArea=* PayrollClass=* PayrollGradeMin=08 PayrollGradeMax=*");
            string wage = "MovementType=T13 " + Criteria + AnyPayroll + "Number=1 Flag=+ Currency=IDR ";
            Put("PHRPAAUTOWAGE", wage + "MDType=PHRPA0005 WageTypeGenerated=3000 Amount=500000");
            Put("PHRPAAUTOWAGE", wage + "MDType=PHRPA0004 WageTypeGenerated=1000 Amount=4000000");
            // This row names PHRPA0007, which the payroll insert does not write.
            Put("PHRPAAUTOWAGE", wage + "MDType=PHRPA0007 WageTypeGenerated=1000 Amount=1");
            string payroll = "PostPAValidation.PostActionAfterMaintainMD PHRPA0003 Insert EmployeeID=T13 StartDate=20260115 EndDate=99991231 " +
                "PayrollIndustry=PI PayrollArea=PA PayrollClass=PC PayrollGrade=05";

            // In a new session no movement was kept: the session gives null and nothing is added.
            WebState.SessionVars.Clear();
            Call(payroll);
            Assert.Empty(Values("PHRPA0052", "EmployeeID", "T13", "TaskType"));

            // The movement insert keeps its data in the session for the payroll insert that
            // follows.
            Call(Movement("T13", "Insert"));
            Call(payroll);
            Assert.Equal(new[] { "TKP 20260115 20260214" }, Values("PHRPA0052", "EmployeeID", "T13", "TaskType StartDate EndDate"));
            // The PHRPA0005 wage ends at the end of the start month (20260131), while PHRPA0004
            // stays open to 99991231.
            Assert.Equal(new[] { "3000 20260115 20260131 500000 IDR" }, Values("PHRPA0005", "EmployeeID", "T13", "WageType StartDate EndDate Amount Currency"));
            Assert.Equal(new[] { "1000 20260115 99991231 4000000 IDR" }, Values("PHRPA0004", "EmployeeID", "T13", "WageType StartDate EndDate Amount Currency"));
            // After the payroll insert the session key is cleared, so a later payroll insert
            // cannot reuse this movement.
            Assert.Null(WebState.SessionVars["md0002_key"]);
        }

        [Fact]
        public void PostActionAfterMaintainMD_LoanRejectionDeletesTheLoansDetails()
        {
            foreach (string table in new[] { "PHRPA0033", "PHRPA0034", "PHRPA0035" })
            {
                Clear("EmployeeID", "T14", table);
                Put(table, "EmployeeID=T14 LoanType=L1 LoanSequence=1 StartDate=20260101 EndDate=20260131");
                Put(table, "EmployeeID=T14 LoanType=L1 LoanSequence=1 StartDate=20260201 EndDate=20260228");
                Put(table, "EmployeeID=T14 LoanType=L1 LoanSequence=2 StartDate=20260101 EndDate=20260131");
            }
            // Rejecting sequence 1 deletes both of its rows in all three tables, whatever their
            // dates, and leaves sequence 2.
            Call("PostPAValidation.PostActionAfterMaintainMD PHRPA0032 Reject EmployeeID=T14 LoanType=L1 Sequence=1 StartDate=20260101 EndDate=20261231");
            foreach (string table in new[] { "PHRPA0033", "PHRPA0034", "PHRPA0035" })
            {
                Assert.Equal(new[] { "2 20260101" }, Values(table, "EmployeeID", "T14", "LoanSequence StartDate"));
            }
        }

        /// <summary>
        /// Leading space so the string can follow "Position=…" directly.
        /// </summary>
        private const string Position = " StartDate=20260101 EndDate=99991231 CostCenter=C1 EmployeeType=1 EmployeeSubType=01 Job=J1 EmployeeStatus=3";

        [Fact]
        public void UpdateRelationORMRelateToMD_MovesTheEmployeeToTheNewPosition()
        {
            foreach (string id in new[] { "T15", "P15A", "P15B" })
            {
                Clear("ObjectID", id, "PHROM0002", "PHROM0006");
            }
            Put("PHROM0002", "ObjectID=T15 ObjectClass=E RelationshipDirectory=B RelationshipClass=P StartDate=20200101 EndDate=99991231 RelationshipObject=P15A");
            Put("PHROM0006", "ObjectID=P15A ObjectClass=P StartDate=20200101 EndDate=99991231 VacancyStatus= RecPublish=0");
            // A hook that succeeds leaves no response entry.
            Dictionary<string, object> parameters = Call("PostPAValidation.UpdateRelationORMRelateToMD PHRPA0002 Insert EmployeeID=T15 Position=P15B" + Position);
            Assert.False(parameters.ContainsKey("response"));
            // The position the employee leaves becomes vacant (V).
            Assert.Equal(new[] { "20200101 99991231 V" }, Values("PHROM0006", "ObjectID", "P15A", "StartDate EndDate VacancyStatus"));
            Assert.Equal(new[] { "20260101 99991231 C1" }, Values("PHROM0006", "ObjectID", "P15B", "StartDate EndDate CostCenter"));
            // The old relation ends the day before the new start, 20251231.
            Assert.Equal(new[] { "20200101 20251231 P15A", "20260101 99991231 P15B" }, Values("PHROM0002", "ObjectID", "T15", "StartDate EndDate RelationshipObject"));
            // The new position gets the reverse relation (direction A) back to T15 from 20260101.
            Assert.Equal(new[] { "P A E T15 20260101 99991231" }, Values("PHROM0002", "ObjectID", "P15B", "ObjectClass RelationshipDirectory RelationshipClass RelationshipObject StartDate EndDate"));
        }

        [Theory]
        [InlineData("10", "0", "20261231")]
        [InlineData("10", "3", "99991231")]
        [InlineData("01", "0", "99991231")]
        public void DelimitRelationORMFromMD_EndsThePositionOfATerminatedEmployee(string movementType, string employeeStatus, string endDate)
        {
            Clear("ObjectID", "P16", "PHROM0001", "PHROM0002");
            Put("PHROM0001", "ObjectID=P16 ObjectClass=P StartDate=20200101 EndDate=99991231");
            Put("PHROM0002", "ObjectID=P16 ObjectClass=P RelationshipDirectory=A RelationshipClass=E StartDate=20200101 EndDate=99991231 RelationshipObject=T16");
            Call("PostPAValidation.DelimitRelationORMFromMD PHRPA0002 Insert EmployeeID=T16 StartDate=20260101 EndDate=20261231 Position=P16 " +
                "MovementType=" + movementType + " EmployeeStatus=" + employeeStatus);
            Assert.Equal(new[] { "20200101 " + endDate }, Values("PHROM0001", "ObjectID", "P16", "StartDate EndDate"));
            Assert.Equal(new[] { "20200101 " + endDate }, Values("PHROM0002", "ObjectID", "P16", "StartDate EndDate"));
        }

        [Theory]
        [InlineData("Insert", "0", "20261201")]
        [InlineData("Reject", "0", "20261231")]
        [InlineData("Insert", "3", "99991231")]
        public void UpdateUserResign_EndsTheAccountsOfATerminatedEmployee(string action, string employeeStatus, string validThrough)
        {
            Put("SUSERGENERALDATA", "UserName=u17 EmployeeID=T17");
            Put("SUSER", "UserName=u17 ValidThrough=99991231");
            Call("PostPAValidation.UpdateUserResign PHRPA0002 " + action + " EmployeeID=T17 StartDate=20261201 EndDate=20261231 EmployeeStatus=" + employeeStatus);
            Assert.Equal(new[] { validThrough }, Values("SUSER", "UserName", "u17", "ValidThrough"));
        }

        [Theory]
        [InlineData("Approve", null, "20260101 99991231 ")]
        [InlineData("Approve", "V", "20200101 99991231 ")]
        [InlineData("Reject", "", "20200101 99991231 V")]
        [InlineData("Reject", null, "20260101 99991231 V")]
        public void UpdatePositionDetail_KeepsTheVacancyOfThePosition(string action, string storedVacancy, string expected)
        {
            Clear("ObjectID", "P18", "PHROM0006");
            if (storedVacancy != null)
            {
                Put("PHROM0006", "ObjectID=P18 ObjectClass=P StartDate=20200101 EndDate=99991231 RecPublish=1 VacancyStatus=" + storedVacancy);
            }
            Call("PostPAValidation.UpdatePositionDetail PHRPA0002 " + action + " EmployeeID=T18 Position=P18" + Position);
            Assert.Equal(new[] { expected }, Values("PHROM0006", "ObjectID", "P18", "StartDate EndDate VacancyStatus"));
        }

        /// <summary>
        /// Calls the time-constraint save directly, without a hook, and returns the message it
        /// fills.
        /// </summary>
        private static SolreraMessage Relate(string objectId, string startDate, string endDate, bool simulate)
        {
            SolreraDataTable table = new SolreraDataTable(Db, "PHROM0002");
            table.FieldStructure = Db.GetTableStructure("PHROM0002").ToList();
            Dictionary<string, object> row = new Dictionary<string, object>
            {
                { "ObjectID", objectId }, { "ObjectClass", "E" }, { "RelationshipDirectory", "B" }, { "RelationshipObject", "NEW" },
                { "StartDate", startDate }, { "EndDate", endDate }
            };
            // T93 is left without RelationshipClass, so its save fails and returns text.
            if (objectId != "T93")
            {
                row["RelationshipClass"] = "P";
            }
            SolreraMessage message = new SolreraMessage();
            InsertData.SetDataEntityTimeConstraint(Db, table, "PHROM0002", "StartDate", "EndDate", Db.GetTableKey("PHROM0002").ToList(), table.FieldStructure,
                new List<Dictionary<string, object>> { row }, ActionSave.Approve, null, "test", false, simulate, ref message);
            return message;
        }

        [Fact]
        public void SetDataEntityTimeConstraint_DelimitsTheRowsItOverlaps()
        {
            foreach (string id in new[] { "T90", "T91", "T92", "T93" })
            {
                Clear("ObjectID", id, "PHROM0002");
            }
            string key = " ObjectClass=E RelationshipDirectory=B RelationshipClass=P ";
            // Starts before, wholly inside, runs past the end.
            Put("PHROM0002", "ObjectID=T90" + key + "StartDate=20250101 EndDate=20250610 RelationshipObject=X1");
            Put("PHROM0002", "ObjectID=T90" + key + "StartDate=20250612 EndDate=20250620 RelationshipObject=X2");
            Put("PHROM0002", "ObjectID=T90" + key + "StartDate=20250625 EndDate=20251231 RelationshipObject=X3");
            // X1 is cut to 20250531, X2 lies wholly inside and is removed, and X3 now starts
            // 20250701.
            Relate("T90", "20250601", "20250630", false);
            Assert.Equal(new[] { "20250101 20250531 X1", "20250601 20250630 NEW", "20250701 20251231 X3" }, Values("PHROM0002", "ObjectID", "T90", "StartDate EndDate RelationshipObject"));

            // Around both ends: both parts stay.
            Put("PHROM0002", "ObjectID=T91" + key + "StartDate=20250101 EndDate=20251231 RelationshipObject=Y");
            Relate("T91", "20250601", "20250630", false);
            Assert.Equal(new[] { "20250101 20250531 Y", "20250601 20250630 NEW", "20250701 20251231 Y" }, Values("PHROM0002", "ObjectID", "T91", "StartDate EndDate RelationshipObject"));

            // A simulation writes nothing; a failure's text comes back.
            Put("PHROM0002", "ObjectID=T92" + key + "StartDate=20250101 EndDate=20251231 RelationshipObject=Z");
            // With simulate true the message text stays empty and the table is unchanged.
            Assert.True(string.IsNullOrEmpty(Relate("T92", "20250601", "20250630", true).text));
            Assert.Equal(new[] { "20250101 20251231 Z" }, Values("PHROM0002", "ObjectID", "T92", "StartDate EndDate RelationshipObject"));
            Assert.False(string.IsNullOrEmpty(Relate("T93", "20250601", "20250630", false).text));
            Assert.Empty(Values("PHROM0002", "ObjectID", "T93", "StartDate"));
        }
    }
}
