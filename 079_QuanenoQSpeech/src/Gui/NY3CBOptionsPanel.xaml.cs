/*
 * WPF user control whose layout and content live only in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3CBOptionsPanel.xaml
    /// </summary>
    public partial class NY3CBOptionsPanel : UserControl
    {
        public NY3CBOptionsPanel()
        {
            // Creates the XAML-declared elements, which are absent until it runs.
            InitializeComponent();
        }

    }
}
