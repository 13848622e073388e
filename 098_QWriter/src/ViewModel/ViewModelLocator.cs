using GalaSoft.MvvmLight.Ioc;
using Q_Writer.Model;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// This class contains static references to the view models of the main window and provides
    /// an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The writer service is registered before the view models, so SimpleIoc hands the same
        /// WriterService to every view model that takes one.
        /// </summary>
        static ViewModelLocator()
        {
            SimpleIoc.Default.Register<WriterService>();

            SimpleIoc.Default.Register<MenuViewModel>();
            SimpleIoc.Default.Register<DeviceTabItemViewModel>();
        }

        public MenuViewModel Menu => SimpleIoc.Default.GetInstance<MenuViewModel>();

        public DeviceTabItemViewModel DeviceTabItem => SimpleIoc.Default.GetInstance<DeviceTabItemViewModel>();

        /// <summary>
        /// Releases the view models (their message registrations) and unregisters what the static
        /// constructor registered.
        /// </summary>
        public static void Cleanup()
        {
            if (SimpleIoc.Default.IsRegistered<MenuViewModel>() && SimpleIoc.Default.ContainsCreated<MenuViewModel>())
            {
                SimpleIoc.Default.GetInstance<MenuViewModel>().Cleanup();
            }
            if (SimpleIoc.Default.IsRegistered<DeviceTabItemViewModel>() && SimpleIoc.Default.ContainsCreated<DeviceTabItemViewModel>())
            {
                SimpleIoc.Default.GetInstance<DeviceTabItemViewModel>().Cleanup();
            }

            SimpleIoc.Default.Unregister<MenuViewModel>();
            SimpleIoc.Default.Unregister<DeviceTabItemViewModel>();

            SimpleIoc.Default.Unregister<WriterService>();
        }
    }
}
