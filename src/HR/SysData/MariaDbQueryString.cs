/*
 * Builds parameterised queries over the work-schedule calendar PHRTMWSCAL joined to the day types
 * in PHRTMDAYTYP. Dates are compared in the text form the caller passes.
 */
using SoldeVex.PriveBex.Common;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.HR.SysData
{
    /// <summary>
    /// The time-management queries for MariaDB.
    /// </summary>
    public class MariaDbQueryString : IQueryString
    {
        public SqlQuery QuerySelectDateSpecifiedWorkSchedule(string workSchedule, string startDate, string endDate)
        {
            // BETWEEN includes both end dates, and only days whose day type has Flag 'Work' are
            // returned.
            return new SqlQuery("SELECT c.DateSpecified FROM PHRTMWSCAL c JOIN PHRTMDAYTYP d ON d.DayType = c.DayType " +
                "WHERE c.WorkScheduleType = @workSchedule AND c.DateSpecified BETWEEN @startDate AND @endDate AND d.Flag = 'Work'",
                new DbParameter("@workSchedule", workSchedule), new DbParameter("@startDate", startDate), new DbParameter("@endDate", endDate));
        }

        public SqlQuery QuerySelectEndTimeWorkSchedule(string employeeId, string startDate, string endDate)
        {
            // Picks the employee's PHRPA0025 schedule whose period contains startDate, then that
            // schedule's calendar day on startDate; if nothing matches, no rows come back.
            return new SqlQuery("SELECT d.EndTime FROM PHRPA0025 s " +
                "JOIN PHRTMWSCAL c ON c.WorkScheduleType = s.WorkScheduleType AND c.DateSpecified = @startDate " +
                "JOIN PHRTMDAYTYP d ON d.DayType = c.DayType " +
                "WHERE s.EmployeeID = @employeeId AND s.StartDate <= @startDate AND s.EndDate >= @startDate",
                new DbParameter("@employeeId", employeeId), new DbParameter("@startDate", startDate));
        }
    }
}
