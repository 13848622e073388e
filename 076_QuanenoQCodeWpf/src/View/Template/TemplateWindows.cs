using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.Template
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class TemplateWindow : Window
    {
        public TemplateWindow()
        {
            Title = "Template";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain control only carries the chip's template model its caller sets as DataContext.</summary>
    public partial class TemplatePanel : UserControl
    {
    }
}
