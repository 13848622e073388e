using System.Windows.Data;

using Quaneno.Gui.Wpf;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// Dialog to edit the client selected in the account grid.
    /// </summary>
    public partial class EditClientWindow : MainWindowBase
    {
        /// <summary>
        /// The language document of the owner.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; internal set; }

        public EditClientWindow()
        {
            InitializeComponent();
        }
    }
}
