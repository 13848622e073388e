using System.Windows;

namespace Quaneno.Gui.UpdateableResource.View
{
    /// <summary>
    /// LoginDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginDialog : Window
    {
        #region Constructor and destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public LoginDialog()
        {
            // InitializeComponent must run first; ClientTextBox is created from the XAML there and
            // is null until then.
            InitializeComponent();

            // Puts the cursor in the client field when the dialog opens.
            this.ClientTextBox.Focus();
        } // LoginDialog(...)
        #endregion // Constructor and destructor
    } // class LoginDialog
} // namespace Quaneno.Gui.UpdateableResource.View
