using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.Option.ICBody
{
    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1EFGridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1GridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NY4GridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NY5GridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NY6GridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7GridControl : UserControl
    {
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout (XAML) is not in the sources: this plain control only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TGridControl : UserControl
    {
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ICBodyWindow : Window
    {
        public ICBodyWindow()
        {
            Title = "IC Body";
        }
    }
}
