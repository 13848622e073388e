using System.Windows;

namespace Quaneno.QCode.Wpf.View.Template
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class TemplateWindow : Window
    {
        public TemplateWindow()
        {
            Title = "Template";
        }
    }
}
