/*
 * Converts between DateTime, DayOfWeek, the app's Days values and English day names, and does week
 * arithmetic for a term. GetDay feeds the week helpers. GetWeeksCount pads both ends out to whole
 * Monday-to-Sunday weeks, GetWeekNum gives the week a date falls in, and GetRemainWeeksCount
 * subtracts one from the other. The duration helpers compare only times of day and return absolute
 * whole minutes.
 */
using System;

namespace Metroclass
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Any number that matches no Days value falls to the default. For example, 7 or -1 both
        /// return "Monday". The names are fixed English strings and are not localized.
        /// </summary>
        public static string GetDayString(int day)
        {
            switch (day) {
            case (int)(Days.Monday):
                return "Monday";
            case (int)(Days.Tuesday):
                return "Tuesday";
            case (int)(Days.Wednesday):
                return "Wednesday";
            case (int)(Days.Thursday):
                return "Thursday";
            case (int)(Days.Friday):
                return "Friday";
            case (int)(Days.Saturday):
                return "Saturday";
            case (int)(Days.Sunday):
                return "Sunday";
            default:
                return "Monday";
            }
        }

        /// <summary>
        /// A value cast to Days that is not one of the seven named members also returns "Monday".
        /// </summary>
        public static string GetDayString(Days day)
        {
            switch (day) {
            case Days.Monday:
                return "Monday";
            case Days.Tuesday:
                return "Tuesday";
            case Days.Wednesday:
                return "Wednesday";
            case Days.Thursday:
                return "Thursday";
            case Days.Friday:
                return "Friday";
            case Days.Saturday:
                return "Saturday";
            case Days.Sunday:
                return "Sunday";
            default:
                return "Monday";
            }
        }

        /// <summary>
        /// All seven DayOfWeek values are covered, so the enum's zero value from new Days()
        /// survives only if no case matches.
        /// </summary>
        public static Days GetDay(DateTime dt)
        {
            var _currentday = new Days();
            switch (dt.DayOfWeek) {
            case DayOfWeek.Monday:
                _currentday = Days.Monday;
                break;
            case DayOfWeek.Tuesday:
                _currentday = Days.Tuesday;
                break;
            case DayOfWeek.Wednesday:
                _currentday = Days.Wednesday;
                break;
            case DayOfWeek.Thursday:
                _currentday = Days.Thursday;
                break;
            case DayOfWeek.Friday:
                _currentday = Days.Friday;
                break;
            case DayOfWeek.Saturday:
                _currentday = Days.Saturday;
                break;
            case DayOfWeek.Sunday:
                _currentday = Days.Sunday;
                break;
            }
            return _currentday;
        }

        /// <summary>
        /// The same mapping as GetDay, applied to the local current time and returned as a number.
        /// </summary>
        public static int GetTodayofWeek()
        {
            var curday = new Days();
            var dt = DateTime.Now;
            switch (dt.DayOfWeek) {
            case DayOfWeek.Monday:
                curday = Days.Monday;
                break;
            case DayOfWeek.Tuesday:
                curday = Days.Tuesday;
                break;
            case DayOfWeek.Wednesday:
                curday = Days.Wednesday;
                break;
            case DayOfWeek.Thursday:
                curday = Days.Thursday;
                break;
            case DayOfWeek.Friday:
                curday = Days.Friday;
                break;
            case DayOfWeek.Saturday:
                curday = Days.Saturday;
                break;
            case DayOfWeek.Sunday:
                curday = Days.Sunday;
                break;
            }
            return (int)curday;
        }

        /// <summary>
        /// Counts whole weeks covering start through end. For example, a Wednesday start and an end
        /// on the Tuesday 13 days later: date1 moves back 2 days and date2 forward 5, giving 20
        /// days, plus 1 makes 21, and 21 / 7 = 3. The catch returns 0 when AddDays would run past
        /// the DateTime range.
        /// </summary>
        public static int GetWeeksCount(DateTime start, DateTime end)
        {
            try {
                // Moves start back to the Monday of its week. Days counts Monday as 0, so a
                // Sunday start moves back six days.
                var date1 = start.AddDays(-(int)GetDay(start));
                // Moves end forward to the Sunday of its week. A Sunday end (6) stays where it is.
                var date2 = end.AddDays(6 - (int)GetDay(end));
                // The +1 counts both end days, so a padded Monday-to-Sunday span is always a
                // multiple of 7.
                int day = (int)(date2.Date - date1.Date).TotalDays + 1;
                return day / 7;
            }
            catch (Exception) {
                return 0;
            }
        }

        /// <summary>
        /// One-based number of the week that end falls in, counted from the week of start. Example:
        /// a Wednesday start (2) and a Monday end five days later give (5 + 2) / 7 + 1 = 2.
        /// </summary>
        public static int GetWeekNum(DateTime start, DateTime end)
        {
            int wn;
            try {
                // Whole days between the two dates; the times of day are left out.
                int day = Convert.ToInt32((end.Date - start.Date).TotalDays);
                // Adding start's weekday offset aligns the count to the Monday-based week that
                // start falls in.
                day += (int)GetDay(start);
                // Integer division truncates toward zero. So an end up to six days before a Monday
                // start gives (-3 + 0) / 7 + 1 = 1, which reports week 1 instead of week 0.
                wn = day / 7 + 1;
            }
            catch (Exception) {
                wn = 0;
            }
            return wn;
        }

        /// <summary>
        /// The current week does not count as remaining. With the three-week example above and a
        /// day in week 1, the result is 3 - 1 = 2. A day after end gives zero or a negative count.
        /// </summary>
        public static int GetRemainWeeksCount(DateTime day, DateTime start, DateTime end)
        {
            int totalweek = GetWeeksCount(start, end);
            int curweek = GetWeekNum(start, day);
            int remainweek = totalweek - curweek;
            return remainweek;
        }

        /// <summary>
        /// The dates are ignored and Duration makes the result order-free. For example, 09:00 and
        /// 10:45:30 give 105 minutes. Spans over midnight are measured the long way, so 23:30 and
        /// 00:15 give 1395 minutes, not 45.
        /// </summary>
        public static int GetDurationinMin(DateTime dt1, DateTime dt2)
        {
            return (int)dt1.TimeOfDay.Subtract(dt2.TimeOfDay).Duration().TotalMinutes;
        }

        public static int GetDurationinMin(TimeSpan dt1, TimeSpan dt2)
        {
            // Takes the absolute difference of the two TimeSpans and drops fractional minutes, so
            // 90.9 minutes becomes 90.
            return (int)dt1.Subtract(dt2).Duration().TotalMinutes;
        }
    }
}
