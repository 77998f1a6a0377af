using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using Xunit;
using static SoldeVex.PriveBex.Tests.Fixture;

namespace SoldeVex.PriveBex.Tests
{
    public class PrePAValidationTests
    {
        /// <summary>
        /// Ends in a space so each case can append its own fields.
        /// </summary>
        private const string Movement = "PrePAValidation.CheckEmployeeMovement PHRPA0002 Add EmployeeID=T01 MovementReason=R1 PayrollGroup=PG1 EmployeeStatus=3 ";

        private static void MovementRows()
        {
            Clear("EmployeeID", "T01", "PHRPA0002");
            // OF0 has no tax office, while OF1 has TX1.
            Put("PCMEPEMPOFF", "EmployeeOffice=OF0 TaxOffice=");
            Put("PCMEPEMPOFF", "EmployeeOffice=OF1 TaxOffice=TX1");
            // PG1's open payroll period is 202601.
            Put("PHRPYPGCTRL", "PayrollGroup=PG1 PayrollPeriode=202601");
            // Type 01 is not a mutation, while type 02 is.
            Put("PCMEPMOVTYP", "MovementType=01 MovementTypeDescription=Hiring IsMutation=0");
            Put("PCMEPMOVTYP", "MovementType=02 MovementTypeDescription=Transfer IsMutation=1");
            // T01 already has a hiring (type 01) row.
            Put("PHRPA0002", "EmployeeID=T01 StartDate=20250101 EndDate=20251231 MovementType=01 EmployeeOffice=OF1 TaxOffice=TX1");
        }

        [Fact]
        public void CheckEmployeeMovement_RefusesAMutationBeforeTheOpenPayrollPeriod()
        {
            MovementRows();
            // A mutation starting 20251201 falls before the open period 202601 and is refused.
            Assert.Equal("MDVAL3 Movement Transfer may not start before the open payroll period",
                Refusal(Movement + "MovementType=02 StartDate=20251201 EmployeeOffice=OF1 TaxOffice=TX1"));
        }

        [Theory]
        [InlineData("MovementType=02 StartDate=20260201 EmployeeOffice=OF1 TaxOffice=", null)]
        [InlineData("MovementType=02 StartDate=20260201 EmployeeOffice=OF0 TaxOffice=", "MDVAL4")]
        [InlineData("MovementType=01 StartDate=20251201 EmployeeOffice=OF1 TaxOffice=TX2", "MDVAL5")]
        [InlineData("MovementType=02 StartDate=20260215 EmployeeOffice=OF1 TaxOffice=TX2", "MDVAL6")]
        [InlineData("MovementType=01 StartDate=20260201 EmployeeOffice=OF1 TaxOffice=TX1", "MDVAL7")]
        public void CheckEmployeeMovement_TaxOfficeAndSecondHiring(string fields, string refusal)
        {
            MovementRows();
            // Only the id is compared. The ?. keeps null for an accepted save.
            Assert.Equal(refusal, Refusal(Movement + fields)?.Split(' ')[0]);
        }

        [Theory]
        [InlineData("PHRPA0001", "Add", "T02NEW", "3201", "MDPERSDATCEKKTPASABRI The employee is already stored as Tom_Two")]
        [InlineData("PHRRC0001", "Add", "A02", "3201", "MDPERSDATCEKKTPASABRI The employee is already stored as Tom_Two")]
        [InlineData("PHRPA0001", "Add", "T02NEW", "3202", null)]
        [InlineData("PHRPA0001", "Edit", "T02", "3201", null)]
        public void CheckValidatePersonalData_RefusesTheIDCardOfAnotherEmployee(string table, string action, string employeeId, string idCard, string refusal)
        {
            Put("PHRPA0001", "EmployeeID=T02 FullName=Tom_Two IDCard=3201 BirthDate=19900101");
            Assert.Equal(refusal, Refusal("PrePAValidation.CheckValidatePersonalData " + table + " " + action + " IDCard=" + idCard + " EmployeeID=" + employeeId));
        }

        [Theory]
        [InlineData("19950505", "MDPERSDATCEKFAMILY Ann_Three is already stored as a family member")]
        [InlineData("19950506", null)]
        public void CheckValidateFamilyData_RefusesAStoredFamilyMember(string birthDate, string refusal)
        {
            Put("PHRPA0007", "EmployeeID=T03 Name=Ann_Three BirthDate=19950505");
            Assert.Equal(refusal, Refusal("PrePAValidation.CheckValidateFamilyData PHRPA0001 Add EmployeeID=T03NEW FullName=Ann_Three BirthDate=" + birthDate));
        }

        [Theory]
        [InlineData("1000", "6000", "MDCEKGAPOK Basic salary 6000 is above the maximum salary of the position")]
        [InlineData("1000", "4000", null)]
        [InlineData("2000", "6000", null)]
        public void CheckValidatePayrollData_RefusesABasicSalaryAboveThePositionsMaximum(string wageType, string amount, string refusal)
        {
            Put("PHRPA0002", "EmployeeID=T04 StartDate=20200101 EndDate=99991231 Position=P04");
            Put("PHROM0006", "ObjectID=P04 ObjectClass=P StartDate=20200101 EndDate=99991231 MaxSalary=5000");
            Assert.Equal(refusal, Refusal("PrePAValidation.CheckValidatePayrollData PHRPA0004 Add EmployeeID=T04 WageType=" + wageType + " Amount=" + amount));
        }

        private static void ScheduleRows(string employeeId, params string[] days)
        {
            // The schedule type is named after the employee, so tests do not share calendars. Days
            // not listed get no calendar row.
            Put("PHRPA0025", "EmployeeID=" + employeeId + " StartDate=19000101 EndDate=99991231 WorkScheduleType=WS" + employeeId);
            Put("PHRTMDAYTYP", "DayType=WDAY Flag=Work StartTime=0800 EndTime=1700 StartBreak=1200 EndBreak=1300 DailyWorkHour=8");
            Put("PHRTMDAYTYP", "DayType=OFF Flag=Off StartTime= EndTime= StartBreak= EndBreak= DailyWorkHour=0");
            foreach (string day in days)
            {
                Put("PHRTMWSCAL", "WorkScheduleType=WS" + employeeId + " Country=IDN DateSpecified=" + day + " DayType=WDAY");
            }
        }

        [Theory]
        [InlineData(0, "1730", "1930", "2", null)]
        [InlineData(0, "1700", "1900", "2", "Overtime collision with Working Schedule")]
        [InlineData(0, "2100", "2200", "1", "Overtime does not intersect with Attendance")]
        [InlineData(0, "1730", "1800", "0.5", "MDVAL9 Overtime must last at least one hour")]
        [InlineData(-1, "1730", "1930", "2", "MDVAL10 Overtime is too old to be entered")]
        [InlineData(0, "1730", "1900", "1.5", "Overtime collision with Absence", "T100")]
        [InlineData(0, "1730", "1930", "2", "MDVAL8 The employee has no work schedule", null, false)]
        public void CheckValidationTM_Overtime(int years, string startTime, string endTime, string duration, string refusal, string absenceType = null, bool schedule = true)
        {
            Clear("EmployeeID", "T05", "PHRPA0016", "PHRPA0018", "PHRPA0019", "PHRPA0025");
            string day = Date(years);
            // Without schedule rows, PHRPA0025 stays cleared and the save gives MDVAL8.
            if (schedule)
            {
                ScheduleRows("T05", day);
            }
            if (absenceType != null)
            {
                Put("PHRPA0018", "EmployeeID=T05 AbsenceType=" + absenceType + " StartDate=" + day + " EndDate=" + day);
            }
            Put("PHRPA0019", "EmployeeID=T05 StartDate=" + day + " EndDate=" + day + " StartTime=0800 EndTime=2000");
            Assert.Equal(refusal, Refusal("PrePAValidation.CheckValidationTM PHRPA0016 Add EmployeeID=T05 StartDate=" + day + " EndDate=" + day +
                " StartTime=" + startTime + " EndTime=" + endTime + " Duration=" + duration));
        }

        [Theory]
        [InlineData(0, "Attendance collision with absence")]
        [InlineData(1, null)]
        [InlineData(1, "MDVAL8 The employee has no work schedule", false)]
        public void CheckValidationTM_AttendanceCollidingWithAbsence(int days, string refusal, bool schedule = true)
        {
            Clear("EmployeeID", "T06", "PHRPA0018", "PHRPA0025");
            if (schedule)
            {
                ScheduleRows("T06");
            }
            // The absence is today, so attendance today collides and attendance tomorrow passes.
            Put("PHRPA0018", "EmployeeID=T06 AbsenceType=T100 StartDate=" + Date(0) + " EndDate=" + Date(0));
            Assert.Equal(refusal, Refusal("PrePAValidation.CheckValidationTM PHRPA0019 Add EmployeeID=T06 StartDate=" + Date(0, days) +
                " EndDate=" + Date(0, days) + " StartTime=0800 EndTime=1700"));
        }

        /// <summary>
        /// The four-digit year of one year from today, a year that is not yet past.
        /// </summary>
        private static readonly string Year = Date(1).Substring(0, 4);

        /// <summary>T07 works on the 5th, 6th and 7th of January next year and is off on the 8th, with a quota of remainQuota days of Q7
        /// and, when storedType is given, an absence of that type on the 1st of April.</summary>
        private static void AbsenceRows(string deductionType, string remainQuota = "10", string storedType = null)
        {
            Clear("EmployeeID", "T07", "PHRPA0002", "PHRPA0016", "PHRPA0017", "PHRPA0018", "PHRPA0019");
            ScheduleRows("T07", Year + "0105", Year + "0106", Year + "0107");
            Put("PHRTMWSCAL", "WorkScheduleType=WST07 Country=IDN DateSpecified=" + Year + "0108 DayType=OFF");
            Put("PCMEPGENPARAM", "Parameter=HR_TM_ABSENCE_DEDUCTION_TYPE StartDate=19000101 EndDate=99991231 Value1=" + deductionType);
            Put("PHRTMABSTYP", "AbsenceType=T100 StartDate=19000101 EndDate=99991231 QuotaDeduction=Y LeaveQuota= AbsenceQuotaType=Q7");
            Put("PHRTMABSTYP", "AbsenceType=T200 StartDate=19000101 EndDate=99991231 QuotaDeduction=N LeaveQuota=2 AbsenceQuotaType=");
            Put("PHRTMABSTYP", "AbsenceType=3800 StartDate=19000101 EndDate=99991231 QuotaDeduction=N LeaveQuota=2 AbsenceQuotaType=");
            // Q7 has 10 of 12 days left for the whole of Year.
            Put("PHRPA0017", "EmployeeID=T07 AbsenceQuotaType=Q7 StartDeduction=" + Year + "0101 EndDeduction=" + Year + "1231 OriginalQuota=12 RemainQuota=" + remainQuota);
            // The hire date is 30 days ago, under one year of service.
            Put("PHRPA0002", "EmployeeID=T07 StartDate=" + Date(0, -30) + " EndDate=99991231 MovementType=01");
            Put("PHRPA0018", "EmployeeID=T07 AbsenceType=T100 StartDate=" + Year + "0201 EndDate=" + Year + "0201");
            Put("PHRPA0019", "EmployeeID=T07 StartDate=" + Year + "0301 EndDate=" + Year + "0301 StartTime=0800 EndTime=1700");
            if (storedType != null)
            {
                Put("PHRPA0018", "EmployeeID=T07 AbsenceType=" + storedType + " StartDate=" + Year + "0401 EndDate=" + Year + "0401");
            }
        }

        private static string Absence(string action, string absenceType, string startDate, string endDate)
        {
            return "PrePAValidation.CheckValidationTM PHRPA0018 " + action + " EmployeeID=T07 AbsenceType=" + absenceType +
                " StartDate=" + startDate + " EndDate=" + endDate + " LeaveQuota=0 RemainingQuota=0";
        }

        [Theory]
        [InlineData("T100", "0105", "0107", null)]
        [InlineData("T100", "0301", "0301", "Absence collision with attendance")]
        [InlineData("T100", "0201", "0201", "000000 This record already exists")]
        [InlineData("T100", "-0105", "-0107", "MDVAL11 Absence may not be entered for a past year")]
        [InlineData("T200", "0105", "0107", "MDVAL12 The absence is longer than the leave quota of its type")]
        [InlineData("3800", "0105", "0107", "MDVAL12 The absence is longer than the leave quota of its type", null, true)]
        [InlineData("3800", "0105", "0105", "MDVAL22 This absence can be taken only after a year of service")]
        [InlineData("3800", "0105", "0105", "MDVAL21 This absence can be taken only once", "3800")]
        [InlineData("T100", "+0105", "+0105", "MDVAL15 The employee has no absence quota for this period")]
        public void CheckValidationTM_AbsenceAdded(string absenceType, string start, string end, string refusal, string storedType = null, bool longService = false)
        {
            AbsenceRows("1", "10", storedType);
            if (longService)
            {
                Clear("EmployeeID", "T07", "PHRPA0002");
                Put("PHRPA0002", "EmployeeID=T07 StartDate=" + Date(-2) + " EndDate=99991231 MovementType=01");
            }
            // "-" means two years before Year, so last year. "+" means the year after Year, which
            // has no quota row.
            string year = start.StartsWith("-") ? (int.Parse(Year) - 2).ToString() : start.StartsWith("+") ? (int.Parse(Year) + 1).ToString() : Year;
            Assert.Equal(refusal, Refusal(Absence("Add", absenceType, year + start.TrimStart('-', '+'), year + end.TrimStart('-', '+'))));
        }

        [Theory]
        [InlineData("T100", "2", null, "MDVAL14 The next year's quota could not be deducted")]
        [InlineData("3800", "10", "3800", "MDVAL21 This absence can be taken only once")]
        [InlineData("3800", "10", null, "MDVAL22 This absence can be taken only after a year of service")]
        public void CheckValidationTM_RefusedAbsenceLeavesTheQuotaAsItWas(string absenceType, string remainQuota, string storedType, string refusal)
        {
            AbsenceRows("1", remainQuota, storedType);
            // Makes 3800 deduct from Q7, so each refusal is checked to leave the quota unchanged.
            Put("PHRTMABSTYP", "AbsenceType=3800 StartDate=19000101 EndDate=99991231 QuotaDeduction=Y LeaveQuota= AbsenceQuotaType=Q7");
            Assert.Equal(refusal, Refusal(Absence("Add", absenceType, Year + "0105", Year + "0107")));
            Assert.Equal(new[] { remainQuota }, Values("PHRPA0017", "EmployeeID", "T07", "RemainQuota"));
        }

        [Theory]
        [InlineData("1")]
        [InlineData("2")]
        [InlineData("3")]
        public void CheckValidationTM_AbsenceDeductsItsWorkingDaysAndDeletionGivesThemBack(string deductionType)
        {
            AbsenceRows(deductionType);
            // 0105–0108 spans four days but 0108 is OFF, so three are deducted, 10 to 7, for each
            // deduction type.
            Assert.Null(Refusal(Absence("Add", "T100", Year + "0105", Year + "0108")));
            Assert.Equal(new[] { "7" }, Values("PHRPA0017", "EmployeeID", "T07", "RemainQuota"));
            // Deleting the same absence gives the three days back, to 10.
            Assert.Null(Refusal(Absence("Delete", "T100", Year + "0105", Year + "0108")));
            Assert.Equal(new[] { "10" }, Values("PHRPA0017", "EmployeeID", "T07", "RemainQuota"));
        }

        [Theory]
        [InlineData("20261231", "20260101", "TM0003 The start date is after the end date")]
        [InlineData("20260101", "20261231", null)]
        public void CekDate_RefusesAStartAfterTheEnd(string startDate, string endDate, string refusal)
        {
            Assert.Equal(refusal, Refusal("PrePAValidation.CekDate PHRPA0018 Add EmployeeID=T09 StartDate=" + startDate + " EndDate=" + endDate));
        }

        [Theory]
        [InlineData("J10", "ERECJOB This job is already applied for")]
        [InlineData("J11", null)]
        public void CekJobRec_RefusesAJobHeldInABlockingApplicantStatus(string job, string refusal)
        {
            Put("PHRERECUSER", "EmployeeID=T10");
            // Another employee's application for J10 with status 02 blocks T10 from J10. J11 has
            // no such row.
            Put("PHRRC0002", "EmployeeID=T10OTHER StartDate=20260101 EndDate=20261231 Job=J10 ApplicantStatus=02");
            Assert.Equal(refusal, Refusal("PrePAValidation.CekJobRec PHRRC0002 Add EmployeeID=T10 StartDate=20260601 EndDate=20260601 Job=" + job));
        }

        [Theory]
        [InlineData(WhereClauseOperator.Equal, "20210101")]
        [InlineData(WhereClauseOperator.NotEqual, "20200101 20220101")]
        [InlineData(WhereClauseOperator.Lesser, "20200101")]
        [InlineData(WhereClauseOperator.LesserEqual, "20200101 20210101")]
        [InlineData(WhereClauseOperator.GreaterEqual, "20210101 20220101")]
        public void GetData_ComparesWithEachOperator(WhereClauseOperator op, string startDates)
        {
            Clear("EmployeeID", "T00", "PHRPA0025");
            foreach (string year in new[] { "2020", "2021", "2022" })
            {
                Put("PHRPA0025", "EmployeeID=T00 StartDate=" + year + "0101 EndDate=99991231");
            }
            List<WhereClause> where = new List<WhereClause>
            {
                new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = "T00" },
                new WhereClause { FieldName = "StartDate", Operator = op, TargetValue = "20210101" }
            };
            // yyyyMMdd strings compare in the same order as the dates, so each operator against
            // 20210101 picks the listed rows.
            Assert.Equal(startDates, string.Join(" ", Db.GetData("PHRPA0025", where).Select(r => r["StartDate"]).OrderBy(d => d)));
        }
    }
}
