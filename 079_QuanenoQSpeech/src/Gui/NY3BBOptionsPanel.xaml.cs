/*
 * WPF user control whose content comes wholly from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3BBOptionsPanel.xaml
    /// </summary>
    public partial class NY3BBOptionsPanel : UserControl
    {
        public NY3BBOptionsPanel()
        {
            // Without this call, none of the XAML content appears.
            InitializeComponent();
        }

    }
}
