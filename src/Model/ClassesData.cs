/*
 * Loads one weekday's courses from the Sterling database into an observable list, querying once at
 * construction.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

using Wintellect.Sterling.Indexes;

using Telerik.Windows.Controls;

namespace Metroclass.Model
{
    public class ClassesData
    {
        public ClassesData(Days day)
        {
            // Filters on the Course_Day index key and orders by time of day alone, so a 10:00
            // course comes before a 17:10 one whatever dates they carry.
            var result = SterlingService.Current.Database.Query<Course, Int32, Int32>("Course_Day")
                .Where(c => c.Index == ((int)day))
                .OrderBy(c => c.LazyValue.Value.StartTime.TimeOfDay)
                .Select(c => c.LazyValue.Value);
            // Later database changes are not reflected here; a fresh instance must be built to see
            // them.
            this.Classes = new ObservableCollection<Course>();
            foreach (var course in result)
            {
                this.Classes.Add(course);
            }
        }

        public ObservableCollection<Course> Classes
        {
            get;
            private set;
        }

    }
}
