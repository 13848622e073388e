/*
 * Code-behind for the memory window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Memory
{
    /// <summary>Its layout is MemoryWindow.xaml.</summary>
    public partial class MemoryWindow : Window
    {
        public MemoryWindow()
        {
            InitializeComponent();
        }
    }
}
