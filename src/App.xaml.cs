/*
 * Sets up the phone application and holds state that pages share. The constructor hooks the
 * unhandled-exception handler, runs the language check before the XAML loads, and builds a Telerik
 * root frame. That frame becomes the visual root only after its first navigation completes. On
 * launch the app routes to a first-run page or the main page, depending on whether settings report
 * the app as initialized. Static fields carry the course or homework being viewed or edited, the
 * edit flag and the selected day between pages. App bar clicks are not handled here: each one
 * sends a numeric code over the MVVM Light messenger.
 */
using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Metroclass.Res;
using Metroclass.ViewModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;

namespace Metroclass
{
    public partial class App : Application
    {
        /// <summary>
        /// A single static handle on the application-wide isolated storage settings, so any class
        /// can read or write them through App.
        /// </summary>
        public static IsolatedStorageSettings Settings = IsolatedStorageSettings.ApplicationSettings;

        public static PeriodicTask periodicTask;

        public static bool agentsAreEnabled = true;

        public static string periodicTaskName = "TileAgent";

        /// <summary>
        /// Read by ClassDetailsViewModel when its load command runs, so it must be set before that
        /// page loads.
        /// </summary>
        public static Course PublicCourse;

        /// <summary>
        /// Holds the homework that AddHomeworkPage is opened for. It is null when a new item is
        /// being added.
        /// </summary>
        public static Homework PublicHomework;

        /// <summary>
        /// True when AddHomeworkPage is opened for an existing item and false when it is opened to
        /// add one.
        /// </summary>
        public static bool editmode = false;

        public static int selday = 0;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            UnhandledException += Application_UnhandledException;

            // Language Check
            SettingsHelper.CheckLanguage();

            InitializeComponent();

            // Registers the Telerik list box item type with the interaction effect manager, so
            // those items get interaction effects.
            InteractionEffectManager.AllowedTypes.Add(typeof(RadDataBoundListBoxItem));

            InitializePhoneApplication();
        }

        /// <summary>
        /// Every launch makes exactly one navigation. That first navigation is also what lets
        /// CompleteInitializePhoneApplication install the root visual.
        /// </summary>
        void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // 判断是否为初次启动
            if (!SettingsHelper.CheckInitialized()) {
                NavigationService.Navigate("FirstRunPage");
                // The return keeps a first run from also navigating to MainPage.
                return;
            }

            NavigationService.Navigate("MainPage");
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Lets the view model locator release its view models when the app closes.
            ViewModelLocator.Cleanup();
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached) {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Breaks only when a debugger is attached. Otherwise the handler does nothing.
            if (Debugger.IsAttached) {
                Debugger.Break();
            }
        }

        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            // The guard makes frame creation run only once per App instance.
            if (phoneApplicationInitialized)
                return;

            RootFrame = new RadPhoneApplicationFrame();
            // The root visual is set only after the first page has navigated, so nothing is shown
            // until a page exists.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Unsubscribes after the first call, so later navigations do not run this again.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        /// <summary>
        /// The five app bar handlers send the fixed codes 0 to 4 under the AppBarAction token.
        /// Receivers registered on that token tell the buttons apart only by this number, so the
        /// codes must stay in step with them.
        /// </summary>
        private void AppbarDetails_Click(object sender, EventArgs e)
        {
            Messenger.Default.Send<int>(0, MessageToken.AppBarAction);
        }

        private void AppbarSettings_Click(object sender, EventArgs e)
        {
            Messenger.Default.Send<int>(1, MessageToken.AppBarAction);
        }

        private void AppbarManageClasses_Click(object sender, EventArgs e)
        {
            Messenger.Default.Send<int>(2, MessageToken.AppBarAction);
        }

        private void AppbarManageHomework_Click(object sender, EventArgs e)
        {
            Messenger.Default.Send<int>(3, MessageToken.AppBarAction);
        }

        private void AppbarAddHomwork_Click(object sender, EventArgs e)
        {
            Messenger.Default.Send<int>(4, MessageToken.AppBarAction);
        }
    }
}
