/*
 * WPF user control defined entirely by its XAML, adding no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3CAOptionsPanel.xaml
    /// </summary>
    public partial class NY3CAOptionsPanel : UserControl
    {
        public NY3CAOptionsPanel()
        {
            // Builds the XAML elements; skipping it leaves the control empty.
            InitializeComponent();
        }

    }
}
