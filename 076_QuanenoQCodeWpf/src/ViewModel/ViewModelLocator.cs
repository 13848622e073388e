/*
 * Sets up MVVM Light's default SimpleIoc container with the application's services and view
 * models, then hands out the view models through read-only properties. The static constructor runs
 * once, before any instance or static member of this class is used, so every registration exists
 * before the first property read. SimpleIoc fills constructor parameters from registered types,
 * which is how MainViewModel receives its six services. Each type is built on its first
 * GetInstance and then shared, so every binding to a property gets the same object, and Cleanup
 * removes the same types again.
 */
using GalaSoft.MvvmLight.Ioc;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion;

namespace Quaneno.QCode.Wpf.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            // Every type a registered view model's constructor asks for must be registered here,
            // or GetInstance fails when it tries to build that view model.
            SimpleIoc.Default.Register<ChipService>();
            SimpleIoc.Default.Register<DataService>();
            SimpleIoc.Default.Register<FileService>();
            SimpleIoc.Default.Register<CommandService>();
            SimpleIoc.Default.Register<DebugService>();
            SimpleIoc.Default.Register<BuildService>();

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<StatusbarViewModel>();
            SimpleIoc.Default.Register<ParseMessageViewModel>();
            SimpleIoc.Default.Register<BuildMessageViewModel>();
            SimpleIoc.Default.Register<LogMessageViewModel>();
            SimpleIoc.Default.Register<MemoryInfoViewModel>();
            SimpleIoc.Default.Register<ResourceInfoViewModel>();
            SimpleIoc.Default.Register<WatchWindowViewModel>();
            SimpleIoc.Default.Register<RegisterViewModel>();
            SimpleIoc.Default.Register<PinMappingViewModel>();
        }

        /// <summary>
        /// Each read returns the single shared instance; the first read constructs it together with
        /// any services it needs.
        /// </summary>
        public MainViewModel Main => SimpleIoc.Default.GetInstance<MainViewModel>();

        public StatusbarViewModel Status => SimpleIoc.Default.GetInstance<StatusbarViewModel>();

        public ParseMessageViewModel ParseMessage => SimpleIoc.Default.GetInstance<ParseMessageViewModel>();

        public BuildMessageViewModel BuildMessage => SimpleIoc.Default.GetInstance<BuildMessageViewModel>();

        public LogMessageViewModel LogMessage => SimpleIoc.Default.GetInstance<LogMessageViewModel>();

        public PinMappingViewModel PinMapping => SimpleIoc.Default.GetInstance<PinMappingViewModel>();

        public MemoryInfoViewModel MemoryInfo => SimpleIoc.Default.GetInstance<MemoryInfoViewModel>();

        public ResourceInfoViewModel ResourceInfo => SimpleIoc.Default.GetInstance<ResourceInfoViewModel>();

        public WatchWindowViewModel WatchWindow => SimpleIoc.Default.GetInstance<WatchWindowViewModel>();

        public RegisterViewModel RegisterWindow => SimpleIoc.Default.GetInstance<RegisterViewModel>();


        /// <summary>
        /// Unregistering removes each type and its created instance from the container, so a later
        /// property read fails until the type is registered again; the static constructor does not
        /// run a second time.
        /// </summary>
        public static void Cleanup()
        {
            SimpleIoc.Default.Unregister<ChipService>();
            SimpleIoc.Default.Unregister<DataService>();
            SimpleIoc.Default.Unregister<FileService>();
            SimpleIoc.Default.Unregister<CommandService>();
            SimpleIoc.Default.Unregister<DebugService>();
            SimpleIoc.Default.Unregister<BuildService>();

            SimpleIoc.Default.Unregister<MainViewModel>();
            SimpleIoc.Default.Unregister<StatusbarViewModel>();
            SimpleIoc.Default.Unregister<ParseMessageViewModel>();
            SimpleIoc.Default.Unregister<BuildMessageViewModel>();
            SimpleIoc.Default.Unregister<LogMessageViewModel>();
            SimpleIoc.Default.Unregister<MemoryInfoViewModel>();
            SimpleIoc.Default.Unregister<ResourceInfoViewModel>();
            SimpleIoc.Default.Unregister<WatchWindowViewModel>();
            SimpleIoc.Default.Unregister<RegisterViewModel>();
            SimpleIoc.Default.Unregister<PinMappingViewModel>();
        }
    }
}
