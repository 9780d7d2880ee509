// Stands in for Java.Util.Calendar of Mono.Android: a lenient calendar over the current local date.
namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13
    }

    public class Calendar : Java.Lang.Object
    {
        int millisecond;
        int year, month, day, hour, minute, second;

        // Month counts from 0, as Java's does.
        Calendar(System.DateTime now)
        {
            millisecond = now.Millisecond;
            (year, month, day, hour, minute, second) = (now.Year, now.Month - 1, now.Day, now.Hour, now.Minute, now.Second);
        }

        public static Calendar Instance => new Calendar(System.DateTime.Now);

        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year: year = value; break;
                case CalendarField.Month: month = value; break;
                case CalendarField.DayOfMonth: day = value; break;
                case CalendarField.HourOfDay: hour = value; break;
                case CalendarField.Minute: minute = value; break;
                case CalendarField.Second: second = value; break;
            }
        }

        // Out-of-range fields roll over into the next ones, as a lenient calendar does.
        public long TimeInMillis =>
            new System.DateTimeOffset(new System.DateTime(year, 1, 1).AddMonths(month).AddDays(day - 1).AddMilliseconds(millisecond).AddHours(hour).AddMinutes(minute).AddSeconds(second)).ToUnixTimeMilliseconds();
    }
}
