using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Voltage
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1VoltageWindow : Window
    {
        public NX1VoltageWindow()
        {
            Title = "NX1Voltage";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class VoltageWindow : Window
    {
        public VoltageWindow()
        {
            Title = "Voltage";
        }
    }
}
