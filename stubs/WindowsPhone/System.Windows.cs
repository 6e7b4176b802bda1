// Stand-in for Silverlight for Windows Phone (System.Windows): the application, its lifetime services, the
// UI thread's gate, message boxes and the base elements, with the members the app uses and no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// The running app: the class the phone creates. Its XAML fills Resources and
    /// ApplicationLifetimeObjects through LoadComponent.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
            // The phone's theme resources that code reads.
            Resources = new ResourceDictionary
            {
                { "PhoneSemitransparentBrush", new SolidColorBrush(Color.FromArgb(0xAA, 0x00, 0x00, 0x00)) }
            };
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; private set; }

        public IList ApplicationLifetimeObjects { get; private set; }

        public UIElement RootVisual { get; set; }

        /// <summary>
        /// Raised by the phone for an exception the app leaves unhandled; the stand-in lets such an
        /// exception reach its caller instead.
        /// </summary>
#pragma warning disable CS0067
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
#pragma warning restore CS0067

        /// <summary>
        /// Builds the component from its XAML, an embedded resource of the component's assembly named
        /// by the part of the URI after "component/".
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);

        void StopService();
    }

    public interface IApplicationLifetimeAware
    {
        void Starting();

        void Started();

        void Exiting();

        void Exited();
    }

    public class ApplicationServiceContext
    {
    }

    /// <summary>
    /// Gives the app's UI dispatcher.
    /// </summary>
    public class Deployment
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher { get; } = new Dispatcher();

        public bool CheckAccess()
        {
            return Dispatcher.CheckAccess();
        }
    }

    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The elements named with x:Name in the XAML this element was loaded from.
        /// </summary>
        internal Dictionary<string, object> NameScope;

        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element = null;
            if (NameScope != null)
                NameScope.TryGetValue(name, out element);
            return element;
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    /// <summary>
    /// Writes the caption and text to standard output. With OKCancel it reads one line from standard
    /// input: "cancel" answers Cancel, anything else or no input answers OK.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText);
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            var answer = Console.In.ReadLine();
            if (answer != null && answer.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase))
                return MessageBoxResult.Cancel;
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread of the stand-in is a gate: whatever holds it runs as app code on the UI thread.
    /// The phone's entry points (launching, closing, navigation, taps) and timer ticks take it, so
    /// none of them runs at the same time as another.
    /// </summary>
    public class Dispatcher
    {
        private readonly object gate = new object();

        public bool CheckAccess()
        {
            return global::System.Threading.Monitor.IsEntered(gate);
        }

        public void BeginInvoke(Action action)
        {
            global::System.Threading.ThreadPool.QueueUserWorkItem(_ => Invoke(action));
        }

        internal void Invoke(Action action)
        {
            lock (gate)
            {
                action();
            }
        }

        internal T Invoke<T>(Func<T> function)
        {
            lock (gate)
            {
                return function();
            }
        }
    }

    /// <summary>
    /// Ticks on the app's UI dispatcher every Interval while started.
    /// </summary>
    public class DispatcherTimer
    {
        private global::System.Threading.Timer timer;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return timer != null; }
        }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new global::System.Threading.Timer(_ => Deployment.Current.Dispatcher.BeginInvoke(OnTick), null, Interval, Interval);
        }

        public void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        private void OnTick()
        {
            if (IsEnabled && Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
