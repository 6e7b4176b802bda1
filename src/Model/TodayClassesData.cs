/*
 * Builds a snapshot of today's courses in start order, and works out the course running now, the
 * next one to start, and how many courses are still to come.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Metroclass.Model
{
    public class TodayClassesData
    {
        public TodayClassesData()
        {
            // Ordered by start time of day so AllClasses indices follow the day's sequence; the
            // Remain arithmetic below depends on that order.
            var alltodayClasses = SterlingService.Current.Database.Query<Course, int>().Where(c => c.LazyValue.Value.Day == DateTimeHelper.GetTodayofWeek()).OrderBy(c => c.LazyValue.Value.StartTime.TimeOfDay).Select(c => c.LazyValue.Value);

            AllClasses = new ObservableCollection<Course>();
            foreach (var itm in alltodayClasses)
            {
                AllClasses.Add(itm);
            }

            // Equals AllClasses.Count, since both come from the same query results.
            Count = alltodayClasses.Count();

#region Calculate Current and Next Classes

            // Current is a course whose start and end bracket the present time; if several
            // overlap, the earliest start wins.
            var query = SterlingService.Current.Database.Query<Course, int>().Where(c => c.LazyValue.Value.Day == DateTimeHelper.GetTodayofWeek()
                && c.LazyValue.Value.StartTime.TimeOfDay <= DateTime.Now.TimeOfDay
                && c.LazyValue.Value.EndTime.TimeOfDay >= DateTime.Now.TimeOfDay).OrderBy(c => c.LazyValue.Value.StartTime.TimeOfDay);

            if (query.Count() > 0)
            {
                Current = query.First().LazyValue.Value;
            }
            else
            {
                Current = null;
            }
                
            // With no classes today, Next is null and Remain is 0.
            if (AllClasses.Count > 0)
            {
            // Next is the earliest course starting after now; if none is left, Next stays null.
            var querynext = SterlingService.Current.Database.Query<Course, int>().Where(c => c.LazyValue.Value.Day == DateTimeHelper.GetTodayofWeek()
                && c.LazyValue.Value.StartTime.TimeOfDay > DateTime.Now.TimeOfDay).OrderBy(c => c.LazyValue.Value.StartTime.TimeOfDay);
                if (querynext.Count() > 0)
                {
                        Next = querynext.First().LazyValue.Value;
                }

                if (Current != null)
                {
                    // Counts the courses after the current one: with 5 classes and Current at
                    // index 2, Remain is 5 - 2 - 1 = 2.
                    Remain = AllClasses.Count - AllClasses.IndexOf(Current) - 1;
                }
                else
                {
            // Between classes, the courses that have already ended are found; Last gives the
            // latest-starting one.
            var queryremain = SterlingService.Current.Database.Query<Course, int>().Where(c => c.LazyValue.Value.Day == DateTimeHelper.GetTodayofWeek()
                && c.LazyValue.Value.EndTime.TimeOfDay < DateTime.Now.TimeOfDay).OrderBy(c => c.LazyValue.Value.StartTime.TimeOfDay);

                    if (queryremain.Count() > 0)
                    {
                        // With 5 classes, if the last ended course is at index 1, Remain is 5 - 1
                        // - 1 = 3.
                        Remain = AllClasses.Count - AllClasses.IndexOf(queryremain.Last().LazyValue.Value) - 1;
                    }
                    else
                    {
                        // If no course has ended yet, the whole day is still to come.
                        Remain = AllClasses.Count;
                    }
                }
            }
            else
            {
                Next = null;
                Remain = 0;
            }

#endregion
        }

        public ObservableCollection<Course> AllClasses { get; private set; }
        public int Count { get; private set; }
        public Course Current { get; private set; }
        public Course Next { get; private set; }
        public int Remain { get; private set; }
    }
}
