/*
 * WPF user control built from its XAML, with no code of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3BAOptionsPanel.xaml
    /// </summary>
    public partial class NY3BAOptionsPanel : UserControl
    {
        public NY3BAOptionsPanel()
        {
            // Loads the XAML; named elements exist only after this call.
            InitializeComponent();
        }

    }
}
