/*
 * Collects the homework whose Homework_CreateDate index equals the given date into an observable
 * collection, with unfinished items placed before finished ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Metroclass.Model
{
    public class HomeworkData
    {
        public HomeworkData(DateTime createdate)
        {
            // The match uses DateTime equality, so the time of day must match as well; ordering by
            // IsCompleted puts false, the unfinished items, first.
            var allhomework = SterlingService.Current.Database.Query<Homework, DateTime, int>("Homework_CreateDate").Where(h=>h.Index == createdate).OrderBy(h => h.LazyValue.Value.IsCompleted).Select(h => h.LazyValue.Value);

            AllHomework = new ObservableCollection<Homework>();
            foreach (var itm in allhomework)
            {
                AllHomework.Add(itm);
            }
        }

        public ObservableCollection<Homework> AllHomework { get; private set; }
    }
}
