/*
 * Registers the app's view model types in the process-wide SimpleIoc.Default container and points
 * ServiceLocator at that container, then exposes each view model through a read-only property.
 * Each getter asks ServiceLocator.Current for its type, so a Locator must be constructed before
 * any property is read. Because SimpleIoc.Default is static, the registrations outlive any single
 * Locator object, and every getter for a given type draws on the same shared container.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Messenger.ViewModels;

namespace Messenger
{
    /// <summary>
    /// Holds no fields of its own; all state lives in the static container, so two Locator objects
    /// resolve the same instances.
    /// </summary>
    public class Locator
    {
        /// <summary>
        /// Must run before any property below is read, since each getter resolves through the
        /// locator provider set here.
        /// </summary>
        public Locator()
        {
            // Create the IoC bootstrapper
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // SimpleIoc hands back one cached instance per type by default, so each screen shares
            // a single view model for the life of the app and keeps its state across visits.
            SimpleIoc.Default.Register<Messenger.ViewModels.MainPageViewModel>();
            // Registering without an instance defers construction, so each view model's
            // constructor first runs on its first property read, not during this constructor.
            SimpleIoc.Default.Register<Messenger.ViewModels.MenuPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.DevicePageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.IntroPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.LanguagePageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.LanguageSelectionViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.SignupPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.PlayerPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.MessageSelectionPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.ChapterSelectionPageViewModel>();
            SimpleIoc.Default.Register<Messenger.ViewModels.BookSelectionPageViewModel>();
            // Each getter below resolves exactly one of these types, so a new screen needs both a
            // Register line here and a matching property.
            SimpleIoc.Default.Register<Messenger.ViewModels.MyAudioPageViewModel>();

        }

        /// <summary>
        /// Resolved on every read rather than stored, so the result follows whatever the container
        /// holds at that moment.
        /// </summary>
        public MainPageViewModel MainViewModel
        {
            get
            {
                // This property is named MainViewModel while the others carry their full type
                // name, so anything that binds by name must use MainViewModel here.
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.MainPageViewModel>();
            }
        }

        public MenuPageViewModel MenuPageViewModel
        {
            get
            {
                // Like every getter below, this resolves only a type registered in the
                // constructor.
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.MenuPageViewModel>();
            }
        }
        public DevicePageViewModel DevicePageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.DevicePageViewModel>();
            }
        }
        public IntroPageViewModel IntroPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.IntroPageViewModel>();
            }
        }
        public LanguagePageViewModel LanguagePageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.LanguagePageViewModel>();
            }
        }
        public LanguageSelectionViewModel LanguageSelectionViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.LanguageSelectionViewModel>();
            }
        }
        public SignupPageViewModel SignupPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.SignupPageViewModel>();
            }
        }
        public PlayerPageViewModel PlayerPageViewModel
        {
            get
            {
                // Because the instance is cached, any player state held in this view model stays
                // alive while the user moves between other screens.
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.PlayerPageViewModel>();
            }
        }
        public MessageSelectionPageViewModel MessageSelectionPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.MessageSelectionPageViewModel>();
            }
        }
        public ChapterSelectionPageViewModel ChapterSelectionPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.ChapterSelectionPageViewModel>();
            }
        }
        public BookSelectionPageViewModel BookSelectionPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.BookSelectionPageViewModel>();
            }
        }

        public MyAudioPageViewModel MyAudioPageViewModel
        {
            get
            {
                // Same pattern as the getters above: no field caches the result, so the
                // container's cached instance is the only copy.
                return ServiceLocator.Current.GetInstance<Messenger.ViewModels.MyAudioPageViewModel>();
            }
        }


    }
}
