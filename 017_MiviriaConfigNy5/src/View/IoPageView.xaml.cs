namespace Miviria.Config.Ny5.View
{
    using System.Windows.Input;

    using Miviria.Config.Ny5.ViewModel;

    /// <summary>
    /// IoPageView user control for configuring the IO of the Chip Config.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class IoPageView
    {
        /// <summary>
        /// The set all function
        /// </summary>
        public static readonly ICommand SetAllFunc = new RoutedCommand();

        /// <summary>
        /// Initializes a new instance of the <see cref="IoPageView"/> class.
        /// </summary>
        public IoPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Always enabled; the Ctrl check is done on execute instead.
        /// </summary>
        private void SetAllFunc_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SetAllFunc_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only Ctrl plus the command applies the function to every pin; without Ctrl the
            // command is still marked handled and does nothing.
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                // The command parameter must be a Function value, and every item in Ios must be an
                // IoViewModel, or this throws.
                var func = (Function)e.Parameter;
                var vm = (IoPageViewModel)this.DataContext;

                foreach (var item in vm.Ios)
                {
                    var ioVm = item as IoViewModel;
                    ioVm.Function = func;
                }
            }

            e.Handled = true;
        }
    }
}
