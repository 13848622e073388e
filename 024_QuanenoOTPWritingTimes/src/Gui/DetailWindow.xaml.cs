using System.Windows.Data;

using Quaneno.Gui.Wpf;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// Shows the details of the records selected in the query grid.
    /// </summary>
    public partial class DetailWindow : MainWindowBase
    {
        /// <summary>
        /// The language document of the owner.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; internal set; }

        public DetailWindow()
        {
            InitializeComponent();
        }
    }
}
