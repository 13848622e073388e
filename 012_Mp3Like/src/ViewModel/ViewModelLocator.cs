using GalaSoft.MvvmLight.Ioc;
using Mp3Like.Service;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The services are registered before the view models, so SimpleIoc hands the same
        /// DataService and UsbDeviceService to every view model.
        /// </summary>
        static ViewModelLocator()
        {
            SimpleIoc.Default.Register<DataService>();
            SimpleIoc.Default.Register<UsbDeviceService>();

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<AudioListViewModel>();
        }

        public MainViewModel Main => SimpleIoc.Default.GetInstance<MainViewModel>();

        public AudioListViewModel AudioList => SimpleIoc.Default.GetInstance<AudioListViewModel>();

        /// <summary>
        /// Releases the device events and unregisters what the static constructor registered.
        /// </summary>
        public static void Cleanup()
        {
            if (SimpleIoc.Default.IsRegistered<UsbDeviceService>() && SimpleIoc.Default.ContainsCreated<UsbDeviceService>())
            {
                SimpleIoc.Default.GetInstance<UsbDeviceService>().Dispose();
            }

            SimpleIoc.Default.Unregister<MainViewModel>();
            SimpleIoc.Default.Unregister<AudioListViewModel>();

            SimpleIoc.Default.Unregister<DataService>();
            SimpleIoc.Default.Unregister<UsbDeviceService>();
        }
    }
}
