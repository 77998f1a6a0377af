using System;
using System.Globalization;

namespace SoldeVex.PriveBex.Core.Util
{
    /// <summary>
    /// Converts dates to and from the database's text forms yyyyMMdd (DB8) and yyyyMMddHHmmss (DB14).
    /// </summary>
    public class DateConverter
    {
        public static DateConverter Instance { get; } = new DateConverter();

        public string DatetimeToDateStrDB8(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public string DatetimeToDateStrDB14(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public DateTime DateStrDB8ToDatetime(string date)
        {
            return DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public DateTime DateStrDB14ToDatetime(string date)
        {
            return DateTime.ParseExact(date, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>A date given as the number yyyyMMdd.</summary>
        public DateTime SAPDateToDateTime(int date)
        {
            return DateStrDB8ToDatetime(date.ToString("D8", CultureInfo.InvariantCulture));
        }
    }
}
