using System;
using Metroclass;

namespace Metroclass.Model
{
    /// <summary>
    /// Exposes methods to retrieve class and homework data
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Results arrive through the callback rather than a return value; the Exception argument
        /// carries any failure.
        /// </summary>
        void GetClassesData(Action<ClassesData, Exception> callback, Days day);
        void GetTodayClassesData(Action<TodayClassesData, Exception> callback);
        
        /// <summary>
        /// Homework is looked up by creation date.
        /// </summary>
        void GetHomeworkData(Action<HomeworkData, Exception> callback, DateTime createdate);
        void GetTodayHomeworkData(Action<TodayHomeworkData, Exception> callback);
    }
}
