using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Metroclass.ViewModel;
using Microsoft.Phone;
using Microsoft.Phone.Shell;
using Wintellect.Sterling.Database;
using Xunit;

namespace Metroclass.Tests
{
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection
    {
    }

    /// <summary>
    /// A test whose classes lie from before minutes before now to after minutes after it: the app compares only the
    /// time of day on today's weekday, so those times must fall within today. Xunit reads Skip when it finds the
    /// test, so one more minute after now covers the wait until the test has run.
    /// </summary>
    public sealed class TodayFactAttribute : FactAttribute
    {
        public TodayFactAttribute(double before, double after)
        {
            var now = DateTime.Now;
            if (now.AddMinutes(-before).Date != now.Date || now.AddMinutes(after + 1).Date != now.Date)
                Skip = string.Format("Too close to midnight: its classes, from {0} min before now to {1} min after, would not fall within today", before, after);
        }
    }

    /// <summary>
    /// Each test starts the one app of the process through the phone stand-in, from an empty database,
    /// empty settings and no secondary tile, and closes it at the end.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;

        protected readonly StringWriter Output = new StringWriter();

        protected AppTest()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            PhoneHost.Launch<App>();
            Db.Purge();
            App.Settings.Clear();
            foreach (var tile in ShellTile.ActiveTiles.Skip(1))
                tile.Delete();
            PhoneHost.Close();
            App.editmode = false;
            App.PublicCourse = null;
            App.PublicHomework = null;
            App.selday = 0;
            SettingsHelper.CheckLanguage();
            Console.SetOut(Output);
            Answer("");
            PhoneHost.Launch<App>();
        }

        public void Dispose()
        {
            PhoneHost.Close();
            Console.SetOut(console);
        }

        protected static ViewModelLocator Locator
        {
            get { return (ViewModelLocator)Application.Current.Resources["Locator"]; }
        }

        protected static ISterlingDatabaseInstance Db
        {
            get { return SterlingService.Current.Database; }
        }

        protected static object Page
        {
            get { return ((App)Application.Current).RootFrame.Content; }
        }

        protected static int Today
        {
            get { return DateTimeHelper.GetTodayofWeek(); }
        }

        /// <summary>
        /// The lines that the next OK/Cancel message boxes read as their answers.
        /// </summary>
        protected static void Answer(string lines)
        {
            Console.SetIn(new StringReader(lines));
        }

        protected static DateTime At(double minutes)
        {
            return DateTime.Now.AddMinutes(minutes);
        }

        protected static Course AddCourse(string name, int day, double startMinutes, double endMinutes, string location = "Room 1")
        {
            var course = new Course { Name = name, Day = day, StartTime = At(startMinutes), EndTime = At(endMinutes), Location = location, Teacher = "T" };
            course.Save();
            return course;
        }

        protected static Homework AddHomework(string course, DateTime due, bool completed = false)
        {
            var homework = new Homework { Course = course, Content = "Read", DueDate = due, CreateDate = DateTime.Today, IsCompleted = completed };
            homework.Save();
            return homework;
        }

        protected static T Named<T>(string name)
        {
            return (T)((FrameworkElement)Page).FindName(name);
        }

        protected static StandardTileData AppTile
        {
            get { return (StandardTileData)ShellTile.ActiveTiles.First().Data; }
        }
    }
}
