// Stand-in for the Windows Phone SDK (Microsoft.Phone): the frame and its pages, the pivot and panorama,
// the application service and its lifetime events, tiles, the background task type and the launchers.
// What the phone would show (launched tasks) is written to standard output. PhoneHost is the phone's
// own part of an app's life: launching and closing it.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    /// <summary>
    /// The phone's part of an app's life. A process holds one app, as on the phone; a launch after a
    /// close starts that app again with the state kept in its isolated storage.
    /// </summary>
    public static class PhoneHost
    {
        /// <summary>
        /// Creates the app (once), calls StartService on each application lifetime object, then
        /// Starting; PhoneApplicationService raises Launching; then Started.
        /// </summary>
        public static TApp Launch<TApp>() where TApp : Application, new()
        {
            return Deployment.Current.Dispatcher.Invoke(() =>
            {
                IsolatedStorageSettings.ApplicationSettings.Reload();
                var app = Application.Current as TApp ?? new TApp();
                var context = new ApplicationServiceContext();
                foreach (var service in app.ApplicationLifetimeObjects.OfType<IApplicationService>().ToList())
                    service.StartService(context);
                foreach (var aware in app.ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>().ToList())
                    aware.Starting();
                foreach (var service in app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().ToList())
                    service.RaiseLaunching();
                foreach (var aware in app.ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>().ToList())
                    aware.Started();
                return app;
            });
        }

        /// <summary>
        /// Calls Exiting (PhoneApplicationService raises Closing), Exited and StopService, saves the
        /// settings and empties the frame.
        /// </summary>
        public static void Close()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                var app = Application.Current;
                foreach (var aware in app.ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>().ToList())
                    aware.Exiting();
                foreach (var aware in app.ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>().ToList())
                    aware.Exited();
                foreach (var service in app.ApplicationLifetimeObjects.OfType<IApplicationService>().ToList())
                    service.StopService();
                IsolatedStorageSettings.ApplicationSettings.Save();
                var frame = app.RootVisual as PhoneApplicationFrame;
                if (frame != null)
                    frame.Reset();
            });
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
    }

    /// <summary>
    /// Shows one page at a time and keeps the pages left behind on its back stack.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();

        public Uri CurrentSource { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Creates the page class that the URI names ("/MainPage.xaml?Tile=Nextclass" is MainPage)
        /// from the app's assembly, keeps the previous page on the back stack, raises Navigated, then
        /// the page's Loaded. A page that does not exist raises NavigationFailed.
        /// </summary>
        public bool Navigate(Uri source)
        {
            return Deployment.Current.Dispatcher.Invoke(() =>
            {
                var path = source.OriginalString.Split('?')[0];
                var name = path.Substring(path.LastIndexOf('/') + 1).Replace(".xaml", "");
                var type = Application.Current.GetType().Assembly.GetTypes()
                    .FirstOrDefault(t => t.Name == name && typeof(PhoneApplicationPage).IsAssignableFrom(t));
                if (type == null)
                {
                    if (NavigationFailed != null)
                        NavigationFailed(this, new NavigationFailedEventArgs(source, new InvalidOperationException("No page " + path)));
                    return false;
                }
                PhoneApplicationPage page;
                try
                {
                    page = (PhoneApplicationPage)Activator.CreateInstance(type);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                if (Content != null)
                    backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, (PhoneApplicationPage)Content));
                Show(source, page);
                return true;
            });
        }

        /// <summary>
        /// Shows the previous page again; throws, as the phone does, when there is none.
        /// </summary>
        public void GoBack()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                if (backStack.Count == 0)
                    throw new InvalidOperationException("The back stack is empty.");
                var entry = backStack.Pop();
                Show(entry.Key, entry.Value);
            });
        }

        /// <summary>
        /// Drops the newest back entry; does nothing when there is none.
        /// </summary>
        public void RemoveBackEntry()
        {
            if (backStack.Count > 0)
                backStack.Pop();
        }

        /// <summary>
        /// Empties the frame when the app closes.
        /// </summary>
        internal void Reset()
        {
            backStack.Clear();
            Content = null;
            CurrentSource = null;
        }

        private void Show(Uri source, PhoneApplicationPage page)
        {
            Content = page;
            CurrentSource = source;
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(page, source));
            page.RaiseLoaded();
        }
    }

    public class Pivot : ItemsControl
    {
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Panorama : ItemsControl
    {
        public int SelectedIndex { get; set; }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raises the app's lifetime events. Activated and Deactivated belong to tombstoning, which the
    /// stand-in does not do.
    /// </summary>
    public class PhoneApplicationService : IApplicationService, IApplicationLifetimeAware
    {
        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

#pragma warning disable CS0067
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        public void StartService(ApplicationServiceContext context)
        {
            Current = this;
        }

        public void StopService()
        {
        }

        public void Starting()
        {
        }

        public void Started()
        {
        }

        public void Exiting()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }

        public void Exited()
        {
        }

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public int? Count { get; set; }

        public Uri BackgroundImage { get; set; }

        public string BackTitle { get; set; }

        public string BackContent { get; set; }
    }

    /// <summary>
    /// The app's tiles on the start screen: its own tile first (NavigationUri "/"), then the tiles
    /// made by Create.
    /// </summary>
    public sealed class ShellTile
    {
        private static readonly List<ShellTile> tiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative), null) };

        private ShellTile(Uri navigationUri, ShellTileData data)
        {
            NavigationUri = navigationUri;
            Data = data;
        }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return tiles.ToList(); }
        }

        public Uri NavigationUri { get; private set; }

        /// <summary>
        /// The newest data the tile shows.
        /// </summary>
        public ShellTileData Data { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            tiles.Add(new ShellTile(navigationUri, initialData));
        }

        public void Update(ShellTileData data)
        {
            Data = data;
        }

        /// <summary>
        /// Removes a secondary tile; the app's own tile stays.
        /// </summary>
        public void Delete()
        {
            if (tiles.IndexOf(this) > 0)
                tiles.Remove(this);
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public class PeriodicTask
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("[Marketplace] review page of this app");
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public void Show()
        {
            Console.WriteLine("[E-mail] to " + To + ": " + Subject);
        }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            Console.WriteLine("[Browser] " + Uri);
        }
    }
}
