using System.Windows.Data;

using Quaneno.Gui.Wpf;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// Dialog for a new client of the signed-in account.
    /// </summary>
    public partial class AddClientWindow : MainWindowBase
    {
        /// <summary>
        /// The language document of the owner.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; internal set; }

        public AddClientWindow()
        {
            InitializeComponent();
        }
    }
}
