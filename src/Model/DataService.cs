/*
 * Supplies each data set by building it synchronously and calling the callback at once on the
 * caller's thread, always with a null exception.
 */
using System;

using Wintellect.Sterling.Indexes;

using Telerik.Windows.Controls;

namespace Metroclass.Model
{
    public class DataService : IDataService
    {
        public void GetClassesData(Action<ClassesData, Exception> callback, Days day)
        {
            // If building the data throws, the exception propagates to the caller and the callback
            // is never invoked.
            var item = new ClassesData(day);
            callback(item, null);
        }

        public void GetTodayClassesData(Action<TodayClassesData, Exception> callback)
        {
            var item = new TodayClassesData();
            callback(item, null);
        }

        public void GetHomeworkData(Action<HomeworkData, Exception> callback, DateTime createdate)
        {
            var item = new HomeworkData(createdate);
            callback(item, null);
        }

        public void GetTodayHomeworkData(Action<TodayHomeworkData, Exception> callback)
        {
            var item = new TodayHomeworkData();
            callback(item, null);
        }
    }
}
