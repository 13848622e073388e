/*
 * WPF user control whose content comes wholly from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3AAOptionsPanel.xaml
    /// </summary>
    public partial class NY3AAOptionsPanel : UserControl
    {
        public NY3AAOptionsPanel()
        {
            // Without this call, none of the XAML content appears.
            InitializeComponent();
        }

    }
}
