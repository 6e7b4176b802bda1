/*
 * Hosts the Sterling database engine as an application service. StartService creates the engine
 * and publishes the instance through Current. Starting then activates the engine, registers
 * MetroclassDB on isolated storage and adds identity triggers for the Course and Homework tables.
 * Exited disposes the engine. In the design tool every setup step is skipped, so Database stays
 * null there.
 */
using System.Windows.Threading;
using System;
using System.Windows;
using System.ComponentModel;
using Wintellect.Sterling;
using Wintellect.Sterling.Database;
using Wintellect.Sterling.IsolatedStorage;

namespace Metroclass
{
    public sealed class SterlingService : IApplicationService, IApplicationLifetimeAware, IDisposable
    {
        public const long KILOBYTE = 1024;
        public const long MEGABYTE = KILOBYTE * 1024;
        /// <summary>
        /// 100 * 1024 * 1024 = 104,857,600 bytes.
        /// </summary>
        public const long QUOTA = MEGABYTE * 100;

        public static SterlingService Current { get; private set; }
        public ISterlingDatabaseInstance Database { get; private set; }

        private SterlingEngine _engine;

        /// <summary>
        /// StartService must run first, because this method uses the engine created there.
        /// </summary>
        public void Starting()
        {
            if (DesignerProperties.IsInDesignTool) return;
            _engine.Activate();
            Database = _engine.SterlingDatabase.RegisterDatabase<MetroclassDB>(new IsolatedStorageDriver());
            Database.RegisterTrigger<Course, int>(new IdentityTrigger<Course>(Database));
            Database.RegisterTrigger<Homework, int>(new IdentityTrigger<Homework>(Database));
        }

        // make these non-static, incase we want to do more service detail later
        // after startup
        public void StartService(ApplicationServiceContext context)
        {
            if (DesignerProperties.IsInDesignTool) return;
            _engine = new SterlingEngine();
            Current = this;
        }

        public void StopService()
        {
        }

        /// <summary>
        /// Runs the action at once when already on the UI thread. Otherwise BeginInvoke queues it,
        /// so the call returns before the action has run.
        /// </summary>
        public static void ExecuteOnUIThread(Action action)
        {
            if (Deployment.Current.CheckAccess())
                action();
            else
            {
                var dispatcher = Deployment.Current.Dispatcher;
                dispatcher.BeginInvoke(action);
            }
        }

        public event EventHandler RebuildRequested;

        public void RequestRebuild()
        {
            // Nothing is raised when no handler is attached.
            if (RebuildRequested != null)
                RebuildRequested(this, EventArgs.Empty);
        }

        public void Started()
        {
        }

        public void Exiting()
        {
            if (DesignerProperties.IsInDesignTool) return;
        }

        public void Exited()
        {
            // Dispose checks _engine for null, and _engine is cleared afterwards, so a later
            // Dispose call does not touch the engine again.
            Dispose();
            _engine = null;
        }

        public void Dispose()
        {
            if(_engine != null)
                _engine.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
