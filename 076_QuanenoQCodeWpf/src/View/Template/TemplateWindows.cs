using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.Template
{
    /// <summary>The new-file window (TemplateWindow.xaml): the chip tree, the chip's templates, the project's name, client and folder, OK and Cancel.</summary>
    public partial class TemplateWindow : Window
    {
        public TemplateWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>A chip's template categories and templates (TemplatePanel.xaml), bound to the chip's template model its caller sets as DataContext.</summary>
    public partial class TemplatePanel : UserControl
    {
        public TemplatePanel()
        {
            InitializeComponent();
        }
    }
}
