using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using BindableApplicationBar;
using Metroclass.Res;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Xunit;

namespace Metroclass.Tests
{
    /// <summary>
    /// One short test for each job of the app, through the app as the phone joins it.
    /// </summary>
    public class JobTests : AppTest
    {
        /// <summary>
        /// The app bar is taken from the application resources by its key, and the button by its
        /// position in Buttons. For example, ("AppBarHomework", 2) is the third button of that bar.
        /// Tap raises the button's Click on the dispatcher, as a finger would.
        /// </summary>
        private static BindableApplicationBarButton Button(string bar, int index)
        {
            return ((BindableApplicationBar.BindableApplicationBar)App.Current.Resources[bar]).Buttons[index];
        }

        /// <summary>
        /// The pivot items of PivotDay are indexed by day number: day 0 holds the Monday classes in
        /// the tests below. Each item's content is expected to be the list for that day.
        /// </summary>
        private static RadDataBoundListBox DayList(int day)
        {
            return (RadDataBoundListBox)((PivotItem)Named<Pivot>("PivotDay").Items[day]).Content;
        }

        /// <summary>
        /// Single throws unless ContentPanel holds exactly one list, so a layout change that adds
        /// or removes a list fails here first.
        /// </summary>
        private static RadDataBoundListBox HomeworkList()
        {
            return Named<Grid>("ContentPanel").Children.OfType<RadDataBoundListBox>().Single();
        }

        [Fact]
        public void LaunchOpensFirstRunPageUntilSetUp()
        {
            // With fresh, empty settings, the launch is expected to show the setup page. The
            // database must already be open at that point.
            Assert.IsType<FirstRunPage>(Page);
            Assert.NotNull(SterlingService.Current.Database);
            // Once the configuration is initialized, a relaunch is expected to open the main page
            // instead.
            SettingsHelper.InitializeConfig();
            PhoneHost.Close();
            PhoneHost.Launch<App>();
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void FirstRunSetupStoresSettingsSeedsAndOpensMainPage()
        {
            var vm = Locator.FirstRunVM;
            vm.LoadData();
            // The defaults are expected to be today for the term start and 10 for the maximum
            // number of classes.
            Assert.Equal(DateTime.Today, vm.TermStartSetting);
            Assert.Equal(10, vm.MaxClassesNumSetting);
            vm.TermStartSetting = DateTime.Today.AddDays(-7);
            vm.TermEndSetting = DateTime.Today.AddDays(90);
            vm.LanguageSetting = 1;
            vm.ShowHomeworkCountSetting = true;
            vm.SaveDataCMD.Execute(null);

            Assert.True(SettingsHelper.CheckInitialized());
            Assert.Equal(DateTime.Today.AddDays(90), SettingsHelper.GetValueOrDefault("TermEnd", DateTime.MinValue));
            Assert.Equal(1, SettingsHelper.GetValueOrDefault("Language", 0));
            Assert.True(SettingsHelper.GetValueOrDefault("ShowHomeworkCount", false));
            // Saving setup is expected to seed two sample courses, on Monday and Tuesday in that
            // order, plus two homework records. It is also expected to give the app tile the plain
            // "metroclass" title.
            Assert.Equal(new[] { (int)Days.Monday, (int)Days.Tuesday }, Db.Query<Course, int>().Select(c => c.LazyValue.Value.Day));
            Assert.Equal(2, Db.Query<Homework, int>().Count);
            Assert.Equal("metroclass", AppTile.Title);
            Assert.IsType<MainPage>(Page);
        }

        /// <summary>
        /// The classes run from 10.5 minutes before now to 40 minutes after it.
        /// </summary>
        [TodayFact(10.5, 30)]
        public void OverviewShowsWeekAndClasses()
        {
            var start = DateTime.Today.AddDays(-14);
            var end = DateTime.Today.AddDays(60);
            SettingsHelper.AddOrUpdateValue("TermStart", start);
            SettingsHelper.AddOrUpdateValue("TermEnd", end);
            AddCourse("Maths", Today, -10.5, 20.5);
            var lab = AddCourse("Lab", Today, 30, 40, "Room 2");
            var vm = Locator.MainVM;
            vm.LoadCMD.Execute(null);

            // The term started 14 days ago, which makes today fall in week 3.
            Assert.Equal("Week 3", vm.CurrentWeek);
            Assert.Equal(string.Format(Lang.RemainWeek, DateTimeHelper.GetWeeksCount(start, end) - 3), vm.RemainWeek);
            Assert.Equal("Maths", vm.CurrentClass);
            // Maths runs from −10.5 to 20.5 minutes, so it lasts 31 minutes. That gives the
            // expected duration of 31, progress of 10 for the 10.5 minutes gone, and 20 minutes
            // left for the 20.5 still to run.
            Assert.Equal("20 min left", vm.CurrentRemainTime);
            Assert.Equal(31, vm.CurrentDuration);
            Assert.Equal(10, vm.CurrentProgress);
            Assert.Equal("Lab", vm.NextClass);
            Assert.Equal("Room 2", vm.NextLocation);
            Assert.Equal(lab.StartTime.ToString("t") + " - " + lab.EndTime.ToString("t"), vm.NextDuration);
            Assert.Equal("2 classes today", vm.ClassesTotal);
            // Two classes are stored for today, and only Lab has not yet begun.
            Assert.Equal("1 classes left", vm.RemainClasses);
        }

        [TodayFact(70, 70)]
        public void TodaysListsAreOrdered()
        {
            AddCourse("Late", Today, 60, 70);
            AddCourse("Early", Today, -70, -60);
            // (Today + 1) % 7 puts this class on tomorrow's weekday; after day 6 it wraps to day
            // 0. The class must not appear in today's list.
            AddCourse("Elsewhere", (Today + 1) % 7, 0, 10);
            AddHomework("Old", DateTime.Today.AddDays(-1));
            AddHomework("Done", DateTime.Today, true);
            AddHomework("Due", DateTime.Today.AddDays(1));
            var vm = Locator.MainVM;
            vm.LoadCMD.Execute(null);

            Assert.Equal(new[] { "Early", "Late" }, vm.TodayClasses.Select(c => c.Name));
            // Classes are expected in order of start time. Homework due yesterday is dropped.
            // Homework that is not done comes before homework that is done, so "Due" precedes
            // "Done".
            Assert.Equal(new[] { "Due", "Done" }, vm.TodayHomework.Select(h => h.Course));
        }

        [TodayFact(5, 5)]
        public void MainAppBarOpensPages()
        {
            var vm = Locator.MainVM;
            vm.LoadCMD.Execute(null);
            Button("AppBarOverview", 0).Tap();
            // With no class going on, the first overview button is expected only to print the
            // free-time message. The page stays on the setup page, because setup was never run.
            Assert.Contains(Lang.FreeTimeMSG, Output.ToString());
            Assert.IsType<FirstRunPage>(Page);

            Button("AppBarOverview", 1).Tap();
            Assert.IsType<SettingsPage>(Page);
            Button("AppBarToday", 0).Tap();
            Assert.IsType<ManageClassesPage>(Page);
            Button("AppBarToday", 1).Tap();
            Assert.IsType<SettingsPage>(Page);
            Button("AppBarHomework", 0).Tap();
            Assert.IsType<AddHomeworkPage>(Page);
            Button("AppBarHomework", 1).Tap();
            Assert.IsType<ManageHomeworkPage>(Page);
            Button("AppBarHomework", 2).Tap();
            Assert.IsType<SettingsPage>(Page);

            // A class running from 5 minutes ago to 5 minutes from now becomes the current class
            // once the view model reloads.
            var now = AddCourse("Now", Today, -5, 5);
            vm.LoadCMD.Execute(null);
            Button("AppBarOverview", 0).Tap();
            Assert.IsType<ClassDetailsPage>(Page);
            // The overview button is now expected to open the details of that very Course object,
            // handed over through App.PublicCourse.
            Assert.Same(now, App.PublicCourse);
        }

        [Fact]
        public void TappingMainPageItemsOpensDetails()
        {
            var course = AddCourse("Maths", Today, 0, 10);
            var homework = AddHomework("Essay", DateTime.Today);
            var vm = Locator.MainVM;
            NavigationService.Navigate("MainPage");
            // Tap wraps the data item in a list item, as the phone does. The handler is expected
            // to pass the item itself to the details page.
            Named<RadDataBoundListBox>("DBLClasses").Tap(course);
            Assert.IsType<ClassDetailsPage>(Page);
            Assert.Same(course, App.PublicCourse);

            // GoBack returns to the main page, so Named can find DBLHomework in that page's name
            // scope again.
            NavigationService.GoBack();
            Named<RadDataBoundListBox>("DBLHomework").Tap(homework);
            Assert.IsType<HomeworkDetailsPage>(Page);
            Assert.Same(homework, App.PublicHomework);
        }

        [Fact]
        public void ClassDetailsShowsTheChosenClass()
        {
            var start = DateTime.Today.AddHours(9);
            App.PublicCourse = new Course { Name = "Maths", Location = "Room 9", StartTime = start, EndTime = start.AddMinutes(45), Teacher = "Ann", Notes = "Bring a ruler" };
            var vm = Locator.ClassDetailsVM;
            vm.LoadCMD.Execute(null);
            // Start and end times are expected as short time strings ("t"), formatted with the
            // en-US culture that the base class sets.
            Assert.Equal(new[] { "Maths", "Room 9", start.ToString("t"), start.AddMinutes(45).ToString("t"), "Ann", "Bring a ruler" },
                new[] { vm.Name, vm.Location, vm.StartTime, vm.EndTime, vm.Teacher, vm.Notes });
        }

        [Fact]
        public void AddClassForTheChosenDay()
        {
            AddCourse("Maths", 0, 0, 10);
            AddCourse("Maths", 1, 0, 10);
            var manage = Locator.ManageClassesVM;
            NavigationService.Navigate("ManageClassesPage");
            // Pivot item 2 is Wednesday, since day 0 is Monday. The new class is expected to take
            // day 2 and the header "Wednesday".
            manage.SelectedPivotItem = 2;
            manage.AddCMD.Execute(null);
            Assert.IsType<AddClassPage>(Page);
            // The two stored classes share the name "Maths", so the suggestions are expected to
            // hold it once.
            Assert.Equal(new[] { "Maths" }, Named<RadAutoCompleteBox>("RACName").SuggestionsSource.Cast<string>());

            var vm = Locator.AddClassVM;
            vm.LoadCMD.Execute(null);
            Assert.Equal("Wednesday", vm.Header);
            Assert.Equal(Lang.ButtonAdd, vm.ButtonContent);
            vm.Course = "Physics";
            vm.SaveCMD.Execute(null);

            var saved = Db.Query<Course, int>().Select(c => c.LazyValue.Value).Single(c => c.Name == "Physics");
            Assert.Equal(2, saved.Day);
            Assert.IsType<ManageClassesPage>(Page);
        }

        [Fact]
        public void EditClassKeepingItsTimes()
        {
            var course = AddCourse("Maths", 0, 0, 10);
            Locator.ManageClassesVM.LoadCMD.Execute(null);
            NavigationService.Navigate("ManageClassesPage");
            DayList(0).Tap(course);
            Assert.IsType<AddClassPage>(Page);
            // Tapping a class in the day list is expected to open the same add page, but in edit
            // mode.
            Assert.True(App.editmode);

            var vm = Locator.AddClassVM;
            vm.LoadCMD.Execute(null);
            Assert.Equal("Maths", vm.Course);
            Assert.Equal(Lang.ButtonSave, vm.ButtonContent);
            vm.Course = "Algebra";
            vm.SaveCMD.Execute(null);

            var stored = Db.Query<Course, int>().Single();
            // Only one record remains, and it keeps the key of the edited course. Saving an edit
            // is therefore expected to update that course, not add a new one.
            Assert.Equal(course.Id, stored.Key);
            Assert.Equal("Algebra", stored.LazyValue.Value.Name);
            Assert.IsType<ManageClassesPage>(Page);
        }

        /// <summary>
        /// The Monday classes lie 0–10 and 20–30 minutes from now, so their times of day stay in
        /// the same order within today.
        /// </summary>
        [TodayFact(0, 30)]
        public void ManageClassesRemovesCheckedAndClearsDay()
        {
            var first = AddCourse("First", 0, 0, 10);
            AddCourse("Second", 0, 20, 30);
            AddCourse("Tuesday", 1, 0, 10);
            var vm = Locator.ManageClassesVM;
            vm.LoadCMD.Execute(null);
            NavigationService.Navigate("ManageClassesPage");
            Assert.Equal(new[] { "First", "Second" }, vm.MonClasses.Select(c => c.Name));
            Assert.Single(vm.TueClasses);
            Assert.Empty(vm.SunClasses);

            // Selection mode is switched on only when it is off, so the checks below run with it
            // on.
            if (!vm.IsSelectionMode)
                vm.SelectCMD.Execute(null);
            Assert.True(vm.CanRemove);
            // Check adds the course to the list's CheckedItems before raising the event. Removal
            // is expected to act on exactly those items once "ok" answers its confirmation.
            DayList(0).Check(first, true);
            Answer("ok");
            vm.RemoveCMD.Execute(null);
            Assert.Equal(new[] { "Second" }, vm.MonClasses.Select(c => c.Name));

            // Moving the pivot to 1 and back to 0 leaves Monday as the chosen day. Clearing is
            // then expected to empty Monday's list and leave Tuesday's untouched.
            vm.SelectedPivotItem = 1;
            vm.SelectedPivotItem = 0;
            Answer("ok");
            vm.ClearDayCMD.Execute(null);
            Assert.Empty(vm.MonClasses);
            Assert.Single(vm.TueClasses);
        }

        [Fact]
        public void AddAndEditHomeworkWithSuggestions()
        {
            AddCourse("Maths", 0, 0, 10);
            AddCourse("Maths", 1, 0, 10);
            Locator.MainVM.LoadCMD.Execute(null);
            Button("AppBarHomework", 0).Tap();
            Assert.Equal(new[] { "Maths" }, Named<RadAutoCompleteBox>("RACC").SuggestionsSource.Cast<string>());
            var vm = Locator.AddHomeworkVM;
            vm.LoadCMD.Execute(null);
            Assert.Equal(Lang.AHVMHeaderAdd, vm.Header);
            // A new homework is expected to default to a deadline of tomorrow and a creation date
            // of today.
            Assert.Equal(DateTime.Today.AddDays(1), vm.Deadline);
            vm.Course = "Maths";
            vm.Content = "Page 12";
            vm.SaveCMD.Execute(null);
            var homework = Db.Query<Homework, int>().Single().LazyValue.Value;
            Assert.Equal(new object[] { "Maths", "Page 12", DateTime.Today, DateTime.Today.AddDays(1) },
                new object[] { homework.Course, homework.Content, homework.CreateDate, homework.DueDate });

            var manage = Locator.ManageHomeworkVM;
            NavigationService.Navigate("ManageHomeworkPage");
            HomeworkList().Tap(homework);
            Assert.IsType<AddHomeworkPage>(Page);
            vm.LoadCMD.Execute(null);
            Assert.Equal(Lang.AHVMHeaderEdit, vm.Header);
            Assert.Equal("Page 12", vm.Content);
            vm.Content = "Page 13";
            vm.SaveCMD.Execute(null);
            // Editing is expected to change the stored record in place: there is still one record,
            // now with the new content.
            Assert.Equal("Page 13", Db.Query<Homework, int>().Single().LazyValue.Value.Content);
            Assert.IsType<ManageHomeworkPage>(Page);
        }

        [Fact]
        public void HomeworkDetailsMarksDoneAndNotDone()
        {
            var homework = AddHomework("Essay", DateTime.Today.AddDays(2));
            var changed = new System.Collections.Generic.List<string>();
            ((INotifyPropertyChanged)homework).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            NavigationService.Navigate("HomeworkDetailsPage");
            App.PublicHomework = homework;
            var vm = Locator.HomeworkDetailsVM;
            vm.LoadCMD.Execute(null);
            Assert.Equal("Essay", vm.Name);
            Assert.Equal(homework.DueDate.ToShortDateString(), vm.Deadline);
            Assert.Equal(Lang.ButtonContentCompleted, vm.ButtonContent);
            vm.MarkCMD.Execute(null);
            // The Homework_IsCompleted index is expected to hold the new state after each mark, so
            // it is checked alongside the view model.
            Assert.True(Db.Query<Homework, bool, int>("Homework_IsCompleted").Single().Index);
            Assert.Contains("IsCompleted", changed);
            // Marking is expected to leave the details page. With no setup done, the page shown
            // afterwards is the setup page.
            Assert.IsType<FirstRunPage>(Page);

            NavigationService.Navigate("HomeworkDetailsPage");
            vm.LoadCMD.Execute(null);
            Assert.Equal(Lang.ButtonContentUncompleted, vm.ButtonContent);
            vm.MarkCMD.Execute(null);
            Assert.False(Db.Query<Homework, bool, int>("Homework_IsCompleted").Single().Index);
        }

        [Fact]
        public void ManageHomeworkOfTheChosenDate()
        {
            var first = AddHomework("First", DateTime.Today);
            AddHomework("Second", DateTime.Today);
            var vm = Locator.ManageHomeworkVM;
            // The date is set before loading, so only homework due today is listed.
            vm.SelectedDate = DateTime.Today;
            vm.LoadCMD.Execute(null);
            NavigationService.Navigate("ManageHomeworkPage");
            Assert.Equal(new[] { "First", "Second" }, vm.AllHomework.Select(h => h.Course));

            if (!vm.IsSelectionMode)
                vm.SelectCMD.Execute(null);
            HomeworkList().Check(first, true);
            Answer("ok");
            vm.RemoveCMD.Execute(null);
            Assert.Equal(new[] { "Second" }, vm.AllHomework.Select(h => h.Course));

            Answer("ok");
            // Clearing the day is expected to delete the records from the database as well as from
            // the list.
            vm.ClearDayCMD.Execute(null);
            Assert.Empty(vm.AllHomework);
            Assert.Empty(Db.Query<Homework, int>());

            vm.AddCMD.Execute(null);
            Assert.IsType<AddHomeworkPage>(Page);
            // Adding from this page is expected to open the add page as a new entry, not an edit.
            Assert.False(App.editmode);
        }

        [TodayFact(0, 35)]
        public void SettingsStoreTilesRateFeedbackAndReset()
        {
            SettingsHelper.InitializeConfig();
            SettingsHelper.AddOrUpdateValue("MaxClassesNum", 7);
            AddCourse("Lab", Today, 30, 40);
            // Subtracting 24 · 60 minutes puts Art a day earlier by date, yet 35 minutes after now
            // by time of day. That is five minutes after Lab starts. The pinned tile is still
            // expected to name Lab.
            AddCourse("Art", Today, 35 - 24 * 60, 40 - 24 * 60);
            var vm = Locator.SettingsVM;
            NavigationService.Navigate("SettingsPage");
            vm.LoadCMD.Execute(null);
            Assert.Equal(7, vm.MaxClassesNumSetting);
            Assert.False(vm.PinNextClassTileSetting);

            vm.PinNextClassTileSetting = true;
            Assert.Equal("Lab", ShellTile.ActiveTiles.Last().Data.Title);
            // The pinned tile is expected to carry Tile=Nextclass in its navigation URI. Unpinning
            // it is expected to leave only the app tile.
            Assert.Contains("Tile=Nextclass", ShellTile.ActiveTiles.Last().NavigationUri.ToString());
            vm.PinNextClassTileSetting = false;
            Assert.Single(ShellTile.ActiveTiles);

            vm.LanguageSetting = 2;
            vm.TermEndSetting = DateTime.Today.AddDays(30);
            // Language and term end are expected to be stored only when the page unloads, so the
            // assertions come after UnloadCMD.
            vm.UnloadCMD.Execute(null);
            Assert.Equal(2, SettingsHelper.GetValueOrDefault("Language", 0));
            Assert.Equal(DateTime.Today.AddDays(30), SettingsHelper.GetValueOrDefault("TermEnd", DateTime.MinValue));

            vm.RateAppCMD.Execute(null);
            vm.FeedbackCMD.Execute(null);
            Assert.Contains("[Marketplace]", Output.ToString());
            Assert.Contains("[E-mail] to feedback@app.example: " + Lang.FeedbackMailTitle + "Metroclass", Output.ToString());

            Answer("ok");
            // After the confirmed reset, the database and settings are expected to be empty, and
            // the app is expected to return to the setup page.
            vm.ResetAllCMD.Execute(null);
            vm.UnloadCMD.Execute(null);
            Assert.Empty(Db.Query<Course, int>());
            Assert.False(SettingsHelper.CheckInitialized());
            Assert.False(App.Settings.Contains("Language"));
            Assert.IsType<FirstRunPage>(Page);
        }

        [Fact]
        public void TileCountsUnfinishedHomework()
        {
            SettingsHelper.AddOrUpdateValue("ShowHomeworkCount", true);
            var homework = AddHomework("Essay", DateTime.Today);
            // With the count shown, the app tile is expected to count unfinished homework and
            // switch to the homework title. When the count falls to 0, it switches back to the
            // plain title.
            Assert.Equal(1, AppTile.Count);
            Assert.Equal(Lang.HomeworkTileTitle, AppTile.Title);
            homework.MarkAsCompleted();
            Assert.Equal(0, AppTile.Count);
            Assert.Equal("metroclass", AppTile.Title);
        }

        [Fact]
        public void LanguageSettingPicksTheStrings()
        {
            var texts = typeof(Lang).GetProperties().Where(p => p.PropertyType == typeof(string)).ToList();
            SettingsHelper.AddOrUpdateValue("Language", 1);
            SettingsHelper.CheckLanguage();
            Assert.Equal("add", Lang.AppBarAdd);
            // Every string property of Lang is read after each switch, so a text missing from
            // either language fails the test.
            Assert.All(texts, p => Assert.NotNull(p.GetValue(null)));
            SettingsHelper.AddOrUpdateValue("Language", 2);
            SettingsHelper.CheckLanguage();
            Assert.Equal("添加", Lang.AppBarAdd);
            Assert.All(texts, p => Assert.NotNull(p.GetValue(null)));
            // Telerik's input controls are expected to share Lang's resource manager, so they
            // follow the chosen language.
            Assert.Same(Lang.ResourceManager, InputLocalizationManager.Instance.ResourceManager);
        }

        [Fact]
        public void StorageSurvivesARestart()
        {
            var course = AddCourse("Maths", 3, 0, 10);
            AddCourse("Art", 4, 0, 10).Delete();
            AddHomework("Essay", DateTime.Today.AddDays(3));
            SettingsHelper.InitializeConfig();
            PhoneHost.Close();
            PhoneHost.Launch<App>();

            Assert.IsType<MainPage>(Page);
            // Art was deleted before the restart and must not come back. Maths is expected to
            // reload with its start time intact.
            Assert.Equal(new[] { "Maths" }, Db.Query<Course, int>().Select(c => c.LazyValue.Value.Name));
            Assert.Equal(course.StartTime, Db.Query<Course, int>().First().LazyValue.Value.StartTime);
            // The Course_Day and Homework_DueDate indexes are expected to be rebuilt or reloaded
            // with the stored values.
            Assert.Equal(3, Db.Query<Course, int, int>("Course_Day").Single(c => c.Key == course.Id).Index);
            Assert.Equal(DateTime.Today.AddDays(3), Db.Query<Homework, DateTime, int>("Homework_DueDate").Single().Index);
            var next = AddCourse("Music", 5, 0, 10);
            // Music is expected to get the id right after Maths's, even though Art was saved
            // between them and then deleted.
            Assert.Equal(course.Id + 1, next.Id);

            // Purge followed by a relaunch is expected to leave no course and no homework.
            Db.Purge();
            PhoneHost.Close();
            PhoneHost.Launch<App>();
            Assert.Empty(Db.Query<Course, int>());
            Assert.Empty(Db.Query<Homework, int>());
        }
    }
}
