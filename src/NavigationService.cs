/*
 * Static helpers that navigate the app's root frame by page name. Each builds a relative URI of
 * the form /Name.xaml, with an optional query string.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public abstract class NavigationService
    {
        /// <summary>
        /// Captured once, when the class is first used. App.RootFrame must exist by then; App
        /// creates it in its constructor, before Launching navigates.
        /// </summary>
        private static PhoneApplicationFrame rootFrame = (Application.Current as App).RootFrame;

        public static void Navigate(string pagename)
        {
            rootFrame.Navigate(new Uri("/" + pagename + ".xaml", UriKind.Relative));
        }

        public static void Navigate(string pagename, string para)
        {
            // para is appended after the "?" exactly as given. For example, ("AddHomeworkPage",
            // "id=3") gives /AddHomeworkPage.xaml?id=3.
            rootFrame.Navigate(new Uri("/" + pagename + ".xaml?" + para, UriKind.Relative));
        }

        public static void RemoveBackEntry()
        {
            rootFrame.RemoveBackEntry();
        }

        public static void GoBack()
        {
            rootFrame.GoBack();
        }
    }
}
