/*
 * WPF user control defined entirely by its XAML, adding no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3ABOptionsPanel.xaml
    /// </summary>
    public partial class NY3ABOptionsPanel : UserControl
    {
        public NY3ABOptionsPanel()
        {
            // Builds the XAML elements; skipping it leaves the control empty.
            InitializeComponent();
        }

    }
}
