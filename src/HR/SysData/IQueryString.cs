using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.HR.SysData
{
    /// <summary>
    /// The time-management queries, written for one kind of database.
    /// </summary>
    public interface IQueryString
    {
        /// <summary>One row per working day of the work schedule's calendar between the dates.</summary>
        SqlQuery QuerySelectDateSpecifiedWorkSchedule(string workSchedule, string startDate, string endDate);

        /// <summary>A row whose EndTime ends the employee's scheduled working day on startDate.</summary>
        SqlQuery QuerySelectEndTimeWorkSchedule(string employeeId, string startDate, string endDate);
    }
}
