/*
 * Code-behind for a user control; the constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// QueryPamel.xaml の相互作用ロジック
    /// </summary>
    public partial class QueryPamel : UserControl
    {
        public QueryPamel()
        {
            InitializeComponent();
        }
    }
}
