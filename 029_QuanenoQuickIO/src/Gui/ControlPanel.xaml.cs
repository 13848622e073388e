/*
 * Code-behind for a WPF user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;
using Quaneno.Quick_IO.Core;
using Quaneno.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    public partial class ControlPanel : UserControl
    {
        public ControlPanel() => InitializeComponent();
    }
}
