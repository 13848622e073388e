using System.Windows.Data;

using Quaneno.Gui.Wpf;
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// Dialog to change the password of the signed-in client, from the login (a password to reset)
    /// or from the menu.
    /// </summary>
    public partial class ChangePasswordWindow : MainWindowBase
    {
        private ContextMenuItem _confirmContextMenuItem;

        private ContextMenuItem _cancelContextMenuItem;

        /// <summary>
        /// The language document of the owner; null when opened from the login.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; internal set; }

        public ChangePasswordWindow(XmlDataProvider xmlLanguageDataProvider)
        {
            XmlLanguageDataProvider = xmlLanguageDataProvider;
            InitializeComponent();
        }

        /// <summary>
        /// The command of the OK button.
        /// </summary>
        public ContextMenuItem ConfirmContextMenuItem
        {
            get => _confirmContextMenuItem;
            set
            {
                _confirmContextMenuItem = value;
                ConfirmButton.DataContext = value;
            }
        }

        /// <summary>
        /// The command of the Cancel button.
        /// </summary>
        public ContextMenuItem CancelContextMenuItem
        {
            get => _cancelContextMenuItem;
            set
            {
                _cancelContextMenuItem = value;
                CancelButton.DataContext = value;
            }
        }
    }
}
