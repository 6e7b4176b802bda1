/*
 * Collects the homework due today or later into an observable collection, with unfinished items
 * listed before finished ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Metroclass.Model
{
    public class TodayHomeworkData
    {
        public TodayHomeworkData()
        {
            // The Homework_DueDate index is compared with midnight today, so an item due at any
            // time today is included.
            var alltodayhomework = SterlingService.Current.Database.Query<Homework, DateTime, int>("Homework_DueDate").Where(h=>h.Index >= DateTime.Today).OrderBy(h => h.LazyValue.Value.IsCompleted).Select(h => h.LazyValue.Value);

            AllHomework = new ObservableCollection<Homework>();
            foreach (var itm in alltodayhomework)
            {
                AllHomework.Add(itm);
            }
        }

        public ObservableCollection<Homework> AllHomework { get; private set; }
    }
}
