using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.NX1
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ConfigureWindow : Window
    {
        public ConfigureWindow()
        {
            Title = "Configure";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class QIOWindow : Window
    {
        public QIOWindow()
        {
            Title = "QIO";
        }
    }
}
