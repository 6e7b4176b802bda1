/*
 * Checks the app's rules with xUnit facts that drive view models, helpers and settings directly,
 * then look at the printed text in Output, the rows in Db, the current Page and the app tile. Each
 * fact sets up its own settings and data through the AppTest base and runs the same commands the
 * views bind to. Several facts reuse one view model over several steps, so later asserts depend on
 * the state that earlier steps leave behind. The last fact reads the embedded XAML views and
 * checks their bindings by reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Command;
using Metroclass.Model;
using Metroclass.Res;
using Metroclass.ViewModel;
using Microsoft.Phone.Shell;
using Xunit;

namespace Metroclass.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : AppTest
    {
        /// <summary>
        /// 1 February 2012 was a Wednesday, so AddDays(-2) is the Monday and AddDays(4) the Sunday
        /// of one week; the asserts below treat weeks as running Monday to Sunday.
        /// </summary>
        private static readonly DateTime Wednesday = new DateTime(2012, 2, 1);

        [Fact]
        public void WeekNumbersWeeksLeftAndMinutes()
        {
            Assert.Equal(1, DateTimeHelper.GetWeekNum(Wednesday, Wednesday));
            // Wednesday plus 3 is Saturday and still week 1; plus 5 is the next Monday, which
            // opens week 2.
            Assert.Equal(1, DateTimeHelper.GetWeekNum(Wednesday, Wednesday.AddDays(3)));
            Assert.Equal(2, DateTimeHelper.GetWeekNum(Wednesday, Wednesday.AddDays(5)));
            // Wednesday to Friday of the next week touches two calendar weeks, while Wednesday to
            // Friday of the same week touches one.
            Assert.Equal(2, DateTimeHelper.GetWeeksCount(Wednesday, Wednesday.AddDays(9)));
            Assert.Equal(1, DateTimeHelper.GetWeeksCount(Wednesday, Wednesday.AddDays(2)));
            // On Monday of week 2, with the term ending that Friday, no weeks remain, so the week
            // in progress is not counted.
            Assert.Equal(0, DateTimeHelper.GetRemainWeeksCount(Wednesday.AddDays(5), Wednesday, Wednesday.AddDays(9)));
            var monday = Wednesday.AddDays(-2);
            var sunday = Wednesday.AddDays(4);
            Assert.Equal(1, DateTimeHelper.GetWeekNum(Wednesday, sunday));
            // Sunday at 13:00 is still week 1, so a time of day on the last day does not spill
            // into the next week.
            Assert.Equal(1, DateTimeHelper.GetWeekNum(monday, sunday.AddHours(13)));
            // Sunday to the next Wednesday is only three days but spans two weeks.
            Assert.Equal(2, DateTimeHelper.GetWeeksCount(sunday, Wednesday.AddDays(7)));
            Assert.Equal(1, DateTimeHelper.GetWeeksCount(monday, sunday));
            Assert.Equal(25, DateTimeHelper.GetDurationinMin(new TimeSpan(10, 20, 0), new TimeSpan(10, 45, 0)));
            // Swapping the arguments gives the same 25, so the duration is taken without sign.
            Assert.Equal(25, DateTimeHelper.GetDurationinMin(new TimeSpan(10, 45, 0), new TimeSpan(10, 20, 0)));
            // The dates are more than a year apart, yet only the times of day count: 10:00 to
            // 11:30 gives 90.
            Assert.Equal(90, DateTimeHelper.GetDurationinMin(new DateTime(2012, 1, 1, 10, 0, 0), new DateTime(2013, 5, 5, 11, 30, 0)));
        }

        [TodayFact(5, 5)]
        public void OverviewOutOfTermAndInTheLastWeek()
        {
            // A term that starts tomorrow puts today outside the term, so the overview shows no
            // week and no class even though Maths is added for today.
            SettingsHelper.AddOrUpdateValue("TermStart", DateTime.Today.AddDays(1));
            SettingsHelper.AddOrUpdateValue("TermEnd", DateTime.Today.AddDays(30));
            AddCourse("Maths", Today, -5, 5);
            var vm = Locator.MainVM;
            vm.LoadCMD.Execute(null);
            Assert.Equal(Lang.CurrentWeekOut, vm.CurrentWeek);
            Assert.Equal("", vm.RemainWeek);
            Assert.Equal(Lang.NoCurrentClass, vm.CurrentClass);
            Assert.Equal(Lang.ClassTotalNoClass, vm.ClassesTotal);

            // A term that starts and ends today is still in term: it is week 1 and less than a
            // week remains.
            SettingsHelper.AddOrUpdateValue("TermStart", DateTime.Today);
            SettingsHelper.AddOrUpdateValue("TermEnd", DateTime.Today);
            vm.LoadCMD.Execute(null);
            Assert.Equal("Week 1", vm.CurrentWeek);
            Assert.Equal(Lang.RemainWeekLess, vm.RemainWeek);
            Assert.Equal("Maths", vm.CurrentClass);
        }

        [TodayFact(30, 40)]
        public void TodayClassesDuringBetweenAndBeforeClasses()
        {
            // Done has ended, Now is running and Next is later today; Tomorrow uses the next day
            // index, wrapping from 6 to 0.
            AddCourse("Done", Today, -30, -20);
            var now = AddCourse("Now", Today, -5, 5);
            var next = AddCourse("Next", Today, 10, 20);
            AddCourse("Tomorrow", (Today + 1) % 7, -5, 5);
            var during = new TodayClassesData();
            Assert.Same(now, during.Current);
            Assert.Same(next, during.Next);
            // Remain is 1 because only Next is still ahead; the running class is not counted, and
            // Count of 3 leaves Tomorrow out.
            Assert.Equal(1, during.Remain);
            Assert.Equal(3, during.Count);

            now.Delete();
            AddCourse("Last", Today, 30, 40);
            var between = new TodayClassesData();
            Assert.Null(between.Current);
            Assert.Same(next, between.Next);
            // Between classes there is no current class, and both Next and Last count as
            // remaining.
            Assert.Equal(2, between.Remain);

            Db.Purge();
            AddCourse("First", Today, 10, 20);
            // Entered a day earlier: only its time of day puts it after First.
            AddCourse("Second", Today, 30 - 24 * 60, 40 - 24 * 60);
            var before = new TodayClassesData();
            Assert.Null(before.Current);
            Assert.Equal("First", before.Next.Name);
            Assert.Equal(2, before.Remain);

            Db.Purge();
            // With no courses at all, Next is null and nothing remains.
            var none = new TodayClassesData();
            Assert.Null(none.Next);
            Assert.Equal(0, none.Remain);
        }

        [Fact]
        public void AddClassRefusesEmptyNameBadTimesAndTakenTimes()
        {
            var taken = AddCourse("Maths", 0, 60, 120);
            NavigationService.Navigate("AddClassPage");
            var vm = Locator.AddClassVM;
            vm.LoadCMD.Execute(null);
            // A refused save must print its message, leave the single Maths course as the only
            // course and stay on AddClassPage.
            Action<string, DateTime, DateTime, string> refused = (name, start, end, message) =>
            {
                vm.Course = name;
                vm.StartTime = start;
                vm.EndTime = end;
                vm.SaveCMD.Execute(null);
                Assert.Contains(message, Output.ToString());
                Assert.Single(Db.Query<Course, int>());
                Assert.IsType<AddClassPage>(Page);
            };
            refused("", At(0), At(10), Lang.ClassNameError);
            var time = At(10);
            // A start equal to the end is refused as a time error.
            refused("Art", time, time, Lang.ClassTimeError);
            // The clash message shows the clashing time in short "t" form.
            refused("Art", taken.StartTime, At(200), string.Format(Lang.ClassExisted, taken.StartTime.ToString("t")));
            refused("Art", At(0), taken.EndTime, string.Format(Lang.ClassExistedEnd, taken.EndTime.ToString("t")));
            // One day and one second before Maths's start has the same short time and still
            // clashes, so the check compares times of day, not full dates.
            var dayBefore = taken.StartTime.AddDays(-1).AddSeconds(1);
            refused("Art", dayBefore, dayBefore.AddMinutes(30), string.Format(Lang.ClassExisted, dayBefore.ToString("t")));

            var other = AddCourse("Art", 0, 0, 30);
            // Edit mode is entered with Art as the course being edited. Moving it onto Maths's
            // start must still be refused, and edit mode must stay on.
            App.editmode = true;
            App.PublicCourse = other;
            vm.LoadCMD.Execute(null);
            vm.StartTime = taken.StartTime;
            vm.EndTime = At(200);
            // Earlier refusals are cleared from Output so that only this save's message can
            // satisfy the Contains check.
            Output.GetStringBuilder().Clear();
            vm.SaveCMD.Execute(null);
            Assert.Contains(string.Format(Lang.ClassExisted, taken.StartTime.ToString("t")), Output.ToString());
            Assert.IsType<AddClassPage>(Page);
            Assert.True(App.editmode);
        }

        [Fact]
        public void FirstRunRefusesATermEndNotAfterItsStart()
        {
            var vm = Locator.FirstRunVM;
            vm.LoadData();
            // An end equal to the start is refused, so nothing is stored and the app stays on the
            // first-run page.
            vm.TermStartSetting = DateTime.Today;
            vm.TermEndSetting = DateTime.Today;
            vm.SaveDataCMD.Execute(null);
            Assert.Contains(Lang.TermDateMsg, Output.ToString());
            Assert.False(SettingsHelper.CheckInitialized());
            Assert.Empty(Db.Query<Course, int>());
            Assert.IsType<FirstRunPage>(Page);
        }

        [Fact]
        public void HomeworkOfACreationDateMatchesItExactly()
        {
            AddHomework("Essay", DateTime.Today.AddDays(1));
            // The whole DateTime is compared: a filter one hour later on the same day no longer
            // matches, and neither does the day before.
            Assert.Single(new HomeworkData(DateTime.Today).AllHomework);
            Assert.Empty(new HomeworkData(DateTime.Today.AddHours(1)).AllHomework);
            Assert.Empty(new HomeworkData(DateTime.Today.AddDays(-1)).AllHomework);
        }

        [Fact]
        public void TileCountsOnlyUnfinishedHomeworkDueFromTodayAndCanBeOff()
        {
            SettingsHelper.AddOrUpdateValue("ShowHomeworkCount", true);
            AddHomework("Late", DateTime.Today.AddDays(-1));
            AddHomework("Done", DateTime.Today, true);
            AddHomework("Due", DateTime.Today.AddDays(1));
            // Of the three, Late is overdue and Done is completed, so only Due is counted.
            Assert.Equal(1, AppTile.Count);

            SettingsHelper.AddOrUpdateValue("ShowHomeworkCount", false);
            // After the setting is turned off, the tile is refreshed explicitly; it then shows no
            // count and its title goes back to "metroclass".
            TileHelper.UpdateTileCount();
            Assert.Equal(0, AppTile.Count);
            Assert.Equal("metroclass", AppTile.Title);
        }

        [Fact]
        public void RemoveAndClearDayAnsweredCancelKeepTheData()
        {
            var course = AddCourse("Maths", 0, 0, 10);
            var homework = AddHomework("Essay", DateTime.Today);
            var classes = Locator.ManageClassesVM;
            classes.LoadCMD.Execute(null);
            classes.SelectedPivotItem = 0;
            classes.CheckedItems = new System.Collections.ObjectModel.ObservableCollection<Course> { course };
            // SelectCMD toggles selection mode, so it is only run when the mode is off.
            if (!classes.IsSelectionMode)
                classes.SelectCMD.Execute(null);
            var homeworks = Locator.ManageHomeworkVM;
            homeworks.SelectedDate = DateTime.Today;
            homeworks.LoadCMD.Execute(null);
            homeworks.CheckedItems = new System.Collections.ObjectModel.ObservableCollection<Homework> { homework };
            if (!homeworks.IsSelectionMode)
                homeworks.SelectCMD.Execute(null);

            // Four "cancel" replies are queued, one for each confirmation the four commands below
            // ask for.
            Answer("cancel\ncancel\ncancel\ncancel\n");
            classes.RemoveCMD.Execute(null);
            classes.ClearDayCMD.Execute(null);
            homeworks.RemoveCMD.Execute(null);
            homeworks.ClearDayCMD.Execute(null);
            // Each command must have asked exactly one question titled Remove or ClearDay, and the
            // cancelled answers must leave the data and both lists unchanged.
            Assert.Equal(4, Regex.Matches(Output.ToString(), Regex.Escape("[" + Lang.Remove + "]") + "|" + Regex.Escape("[" + Lang.ClearDay + "]")).Count);
            Assert.Single(Db.Query<Course, int>());
            Assert.Single(Db.Query<Homework, int>());
            Assert.Single(classes.MonClasses);
            Assert.Single(homeworks.AllHomework);
        }

        [Fact]
        public void SelectionTipShowsEveryFourthTime()
        {
            Action<Func<bool>, RelayCommand> check = (isSelectionMode, select) =>
            {
                var shown = new System.Collections.Generic.List<int>();
                // A view model still in selection mode from an earlier step is switched off first,
                // so every loop pass starts from off.
                if (isSelectionMode())
                    select.Execute(null);
                for (var i = 0; i < 8; i++)
                {
                    // Output is cleared before each entry so that only a tip printed by this entry
                    // is counted.
                    Output.GetStringBuilder().Clear();
                    select.Execute(null);
                    Assert.True(isSelectionMode());
                    if (Output.ToString().Contains(Lang.MultiSelectionMsg))
                        shown.Add(i);
                    select.Execute(null);
                    Assert.False(isSelectionMode());
                }
                // Over eight entries the tip is shown twice, four entries apart, for example on
                // entries 0 and 4.
                Assert.Equal(2, shown.Count);
                Assert.Equal(4, shown[1] - shown[0]);
            };
            var classes = Locator.ManageClassesVM;
            check(() => classes.IsSelectionMode, classes.SelectCMD);
            var homeworks = Locator.ManageHomeworkVM;
            check(() => homeworks.IsSelectionMode, homeworks.SelectCMD);
        }

        [Fact]
        public void LanguageZeroFollowsThePhoneAndOthersFallBackToEnglish()
        {
            // Language 0 takes the thread's culture; an index with no matching language, such as
            // 5, falls back to en-US.
            SettingsHelper.AddOrUpdateValue("Language", 0);
            SettingsHelper.CheckLanguage();
            Assert.Equal(Thread.CurrentThread.CurrentCulture, Lang.Culture);
            SettingsHelper.AddOrUpdateValue("Language", 5);
            SettingsHelper.CheckLanguage();
            Assert.Equal("en-US", Lang.Culture.Name);
        }

        [Fact]
        public void ConvertersFromTheAppResources()
        {
            Func<string, object, object> convert = (key, value) =>
                ((IValueConverter)App.Current.Resources[key]).Convert(value, typeof(object), null, CultureInfo.CurrentCulture);
            var time = DateTime.Today.AddHours(14).AddMinutes(5);
            Assert.Equal(time.ToString("t"), convert("TimeToStringConverter", time));
            Assert.Equal(Lang.Completed, convert("boolToCompleteStateConverter", true));
            Assert.Equal(Lang.Uncompleted, convert("boolToCompleteStateConverter", false));
            Assert.Equal(Colors.Green, ((SolidColorBrush)convert("boolToSolidBrushConverter", true)).Color);
            Assert.Equal(Colors.Gray, ((SolidColorBrush)convert("boolToSolidBrushConverter", false)).Color);
            // False yields the very same PhoneSemitransparentBrush instance from the resources,
            // and true yields null.
            Assert.Same(App.Current.Resources["PhoneSemitransparentBrush"], convert("boolToEmptySolidBrushConverter", false));
            Assert.Null(convert("boolToEmptySolidBrushConverter", true));
        }

        [TodayFact(0, 30)]
        public void PinSettingIsClearedOnceTheTileIsGone()
        {
            AddCourse("Lab", Today, 30, 40);
            // The next-class tile is pinned for Lab, which is later today, and the pin setting is
            // stored.
            TileHelper.UpdateSecondaryTile(true);
            SettingsHelper.AddOrUpdateValue("PinNextClassTile", true);
            Assert.True(SettingsHelper.GetSecondaryTileSetting());
            Assert.True(SettingsHelper.GetValueOrDefault("PinNextClassTile", false));

            ShellTile.ActiveTiles.Last().Delete();
            Assert.False(SettingsHelper.GetSecondaryTileSetting());
            // The default here is true, so a false result must come from a stored value that was
            // cleared, not from a missing key.
            Assert.False(SettingsHelper.GetValueOrDefault("PinNextClassTile", true));
        }

        /// <summary>
        /// On the phone a binding to a missing property shows nothing: every path in the views must
        /// name a property of the page's view model, of LocalizedStrings, or in list templates of the
        /// item (Course or Homework), and every converter must be an App resource.
        /// </summary>
        [Fact]
        public void ViewsBindOnlyRealProperties()
        {
            // Static members are included alongside instance ones so that paths on static
            // properties resolve too.
            const BindingFlags members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            var assembly = typeof(App).Assembly;
            // Every embedded .xaml view is checked, page by page.
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                var root = XDocument.Load(assembly.GetManifestResourceStream(name)).Root;
                // The page's view model is the locator property named in its DataContext binding.
                // A page with no such attribute reads as "" and has no page model.
                var model = Regex.Match((string)root.Attribute("DataContext") ?? "", @"\{Binding (\w+), Source=\{StaticResource Locator\}\}").Groups[1].Value;
                var pageModel = model == "" ? null : typeof(ViewModelLocator).GetProperty(model).PropertyType;
                foreach (var attribute in root.DescendantsAndSelf().Attributes().Where(a => a.Value.StartsWith("{Binding")))
                {
                    // The path is the first dotted name after "{Binding", with or without "Path=".
                    var path = Regex.Match(attribute.Value, @"^\{Binding (Path=)?([\w.]+)").Groups[2].Value;
                    var inTemplate = attribute.Parent.Ancestors().Any(e => e.Name.LocalName == "DataTemplate");
                    // The source is chosen in this order: LocalizedStrings, the locator, the item
                    // types inside a DataTemplate, then the page's view model.
                    var sources = attribute.Value.Contains("StaticResource LocalizedStrings") ? new[] { typeof(LocalizedStrings) }
                        : attribute.Value.Contains("StaticResource Locator") ? new[] { typeof(ViewModelLocator) }
                        : inTemplate ? new[] { typeof(Course), typeof(Homework) }
                        : new[] { pageModel };
                    // Each part of the path replaces source with that property's type. For
                    // example, "A.B" passes only if the source has A and A's type has B; the
                    // failure message names the file and the binding.
                    Assert.True(sources.Any(source => path.Split('.').All(part => (source = source.GetProperty(part, members)?.PropertyType) != null)),
                        name + ": " + attribute.Value);
                    // Every Converter=StaticResource key named in a binding must be present in the
                    // App resources.
                    foreach (Match converter in Regex.Matches(attribute.Value, @"Converter=\{StaticResource (\w+)\}"))
                        Assert.True(App.Current.Resources.ContainsKey(converter.Groups[1].Value), name + ": " + attribute.Value);
                }
            }
        }
    }
}
