using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.Option.ICBody
{
    /// <summary>Grid of the IC body options of one chip family. Its layout is NX1EFGridControl.xaml.</summary>
    public partial class NX1EFGridControl : UserControl
    {
        public NX1EFGridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NX1GridControl.xaml.</summary>
    public partial class NX1GridControl : UserControl
    {
        public NX1GridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NY4GridControl.xaml.</summary>
    public partial class NY4GridControl : UserControl
    {
        public NY4GridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NY5GridControl.xaml.</summary>
    public partial class NY5GridControl : UserControl
    {
        public NY5GridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NY6GridControl.xaml.</summary>
    public partial class NY6GridControl : UserControl
    {
        public NY6GridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NY7GridControl.xaml.</summary>
    public partial class NY7GridControl : UserControl
    {
        public NY7GridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Grid of the IC body options of one chip family. Its layout is NY9TGridControl.xaml.</summary>
    public partial class NY9TGridControl : UserControl
    {
        public NY9TGridControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is ICBodyWindow.xaml.</summary>
    public partial class ICBodyWindow : Window
    {
        public ICBodyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
