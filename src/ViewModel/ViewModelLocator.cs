using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Metroclass.Design;
using Metroclass.Model;

namespace Metroclass.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Runs once, before the first locator instance or static member is used, so every
        /// registration below exists before any view model property is bound.
        /// </summary>
        static ViewModelLocator()
        {
            // Must come before any property getter runs, because every getter resolves through
            // ServiceLocator.Current, which reads this provider.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            //This app runs in Blend?
            if (ViewModelBase.IsInDesignModeStatic)
            {
                // Create design time view services and models
                SimpleIoc.Default.Register<IDataService, DesignDataService>();
            }
            else
            {
                // Create run time view services and models
                SimpleIoc.Default.Register<IDataService, DataService>();
            }

            // Registered without a key, so each getter below returns the same shared instance
            // every time it is read, not a fresh view model per page.
            SimpleIoc.Default.Register<FirstRunViewModel>();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<AddClassViewModel>();
            SimpleIoc.Default.Register<AddHomeworkViewModel>();
            SimpleIoc.Default.Register<ClassDetailsViewModel>();
            SimpleIoc.Default.Register<HomeworkDetailsViewModel>();
            SimpleIoc.Default.Register<ManageClassesViewModel>();
            SimpleIoc.Default.Register<ManageHomeworkViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
        }

        /// <summary>
        /// Instances hold no state; all of it lives in the container set up by the static
        /// constructor, so XAML may create as many locators as it likes.
        /// </summary>
        public ViewModelLocator()
        {
        }

        /// <summary>
        /// Gets the MainVM property.
        /// </summary>
        public MainViewModel MainVM
        {
            get
            {
                // MainViewModel gets its IDataService from the container, so the data service
                // registration above must stay ahead of this first resolve.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        /// <summary>
        /// Gets the FirstRunVM property.
        /// </summary>
        public FirstRunViewModel FirstRunVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FirstRunViewModel>();
            }
        }

        /// <summary>
        /// Gets the AddClassVM property.
        /// </summary>
        public AddClassViewModel AddClassVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AddClassViewModel>();
            }
        }

        /// <summary>
        /// Gets the AddHomeworkVM property.
        /// </summary>
        public AddHomeworkViewModel AddHomeworkVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AddHomeworkViewModel>();
            }
        }

        /// <summary>
        /// Gets the ManageClassesVM property.
        /// </summary>
        public ManageClassesViewModel ManageClassesVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ManageClassesViewModel>();
            }
        }

        /// <summary>
        /// Gets the ManageHomeworkVM property.
        /// </summary>
        public ManageHomeworkViewModel ManageHomeworkVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ManageHomeworkViewModel>();
            }
        }

        /// <summary>
        /// Gets the ClassDetailsVM property.
        /// </summary>
        public ClassDetailsViewModel ClassDetailsVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ClassDetailsViewModel>();
            }
        }

        /// <summary>
        /// Gets the HomeworkDetailsVM property.
        /// </summary>
        public HomeworkDetailsViewModel HomeworkDetailsVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HomeworkDetailsViewModel>();
            }
        }

        /// <summary>
        /// Gets the SettingsVM property.
        /// </summary>
        public SettingsViewModel SettingsVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SettingsViewModel>();
            }
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
