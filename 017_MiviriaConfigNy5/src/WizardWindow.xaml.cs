namespace Miviria.Config.Ny5
{
    using System.Windows;

    using Miviria.Config.Core;
    using Miviria.Config.Ny5.ViewModel;

    using Quaneno.Core;

    /// <summary>
    /// Interaction logic for WizardWindow.xaml
    /// </summary>
    public partial class WizardWindow : Window, IWizardWindow
    {
        private WizardViewModel _vm;
        private IMaskRom _maskRom;
        private string _clientName;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardWindow"/> class.
        /// </summary>
        public WizardWindow()
        {
            this.InitializeComponent();

            // The view model is built on Loaded, so MaskRom and ClientName must be set before the
            // window loads to take effect.
            this.Loaded += (sender, args) =>
                {
                    this.HideMinimize();
                    this.CreateViewModel();
                };
        }

        private void CreateViewModel()
        {
            // Without a mask rom the first tnb body is used as the default.
            if (_maskRom == null)
            {
                // Index 0 requires the Tnb family to have at least one body.
                _vm = new WizardViewModel(MaskRomManager.GetBodies(ChipFamily.Tnb)[0]);
            }
            else
            {
                _vm = new WizardViewModel(_maskRom);
            }

            // Do not use the default client name, i.e Quaneno, when specified
            if (string.IsNullOrEmpty(_clientName))
            {
                _vm.ClientName = "Quaneno";
            }
            else
            {
                _vm.ClientName = _clientName;
            }

            this.DataContext = _vm;
        }

        /// <summary>
        /// Gets or sets the mask rom.
        /// </summary>
        /// <value>The mask rom.</value>
        public IMaskRom MaskRom
        {
            // Before loading this returns the value given; afterwards it returns the wizard's mask
            // rom, which may be a different chip the user picked.
            get
            {
                if (_vm == null)
                {
                    return _maskRom;
                }

                return _vm.MaskRom;
            }

            set
            {
                if (_maskRom != value)
                {
                    _maskRom = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the client.
        /// </summary>
        /// <value>The name of the client.</value>
        public string ClientName
        {
            get
            {
                // Before the view model exists this is empty, not the value that was set.
                if (_vm == null)
                {
                    return string.Empty;
                }

                return _vm.ClientName;
            }

            set
            {
                if (_clientName != value)
                {
                    _clientName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the start page.
        /// </summary>
        /// <value>The index of the start page.</value>
        public int StartPageIndex { get; set; }

        /// <summary>
        /// Setting DialogResult closes a modal window; true marks finish, false marks cancel.
        /// </summary>
        private void OnFinishButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
