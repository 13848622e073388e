/*
 * Code-behind for six dialogs: add watch, find and replace, the Ixbezo and NY5 converters, labeled
 * file and table. Each constructor only loads its XAML layout, and only the add-watch dialog
 * confirms in code, through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View
{
    /// <summary>Its layout is AddWatchWindow.xaml.</summary>
    public partial class AddWatchWindow : Window
    {
        public AddWatchWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes a window opened with ShowDialog and makes that call
        /// return true; closing it any other way makes ShowDialog return false.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is FindAndReplaceWindow.xaml.</summary>
    public partial class FindAndReplaceWindow : Window
    {
        public FindAndReplaceWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is IxbezoConverterWindow.xaml.</summary>
    public partial class IxbezoConverterWindow : Window
    {
        public IxbezoConverterWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is LabeledFileWindow.xaml.</summary>
    public partial class LabeledFileWindow : Window
    {
        public LabeledFileWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is TableWindow.xaml.</summary>
    public partial class TableWindow : Window
    {
        public TableWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NY5ConveterView.xaml.</summary>
    public partial class NY5ConveterView : Window
    {
        public NY5ConveterView()
        {
            InitializeComponent();
        }
    }
}
