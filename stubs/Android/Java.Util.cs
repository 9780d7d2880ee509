// Stands in for Java.Util.Calendar of Mono.Android: a lenient calendar over the current local date.
namespace Java.Util
{
    public enum CalendarField
    {
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13
    }

    public class Calendar : Java.Lang.Object
    {
        System.DateTime start;
        int day, hour, minute, second;

        Calendar(System.DateTime now)
        {
            start = new System.DateTime(now.Year, now.Month, 1).AddMilliseconds(now.Millisecond);
            (day, hour, minute, second) = (now.Day, now.Hour, now.Minute, now.Second);
        }

        public static Calendar Instance => new Calendar(System.DateTime.Now);

        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.DayOfMonth: day = value; break;
                case CalendarField.HourOfDay: hour = value; break;
                case CalendarField.Minute: minute = value; break;
                case CalendarField.Second: second = value; break;
            }
        }

        // Out-of-range fields roll over into the next ones, as a lenient calendar does.
        public long TimeInMillis =>
            new System.DateTimeOffset(start.AddDays(day - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second)).ToUnixTimeMilliseconds();
    }
}
