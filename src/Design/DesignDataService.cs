/*
 * Design-time IDataService: each Get method builds a new data object from its arguments and passes
 * it to the callback at once with a null exception, without loading stored data.
 */
using System;
using System.Windows;
using Metroclass.Model;

namespace Metroclass.Design
{
    public class DesignDataService : IDataService
    {
        public void GetClassesData(Action<ClassesData, Exception> callback, Days day)
        {
            // Use this to create design time data

            var item = new ClassesData(day);
            // The callback runs synchronously, so the caller gets the data before GetClassesData
            // returns.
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
