using System.Windows;

namespace Quaneno.QCode.Wpf.View
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class AddWatchWindow : Window
    {
        public AddWatchWindow()
        {
            Title = "Add Watch";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class FindAndReplaceWindow : Window
    {
        public FindAndReplaceWindow()
        {
            Title = "Find And Replace";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class IxbezoConverterWindow : Window
    {
        public IxbezoConverterWindow()
        {
            Title = "Ixbezo Converter";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class LabeledFileWindow : Window
    {
        public LabeledFileWindow()
        {
            Title = "Labeled File";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class TableWindow : Window
    {
        public TableWindow()
        {
            Title = "Table";
        }
    }
}
