using System.Windows;

namespace Quaneno.QCode.Wpf.View.IO.InputResistor
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY4InputResistorWindow : Window
    {
        public NY4InputResistorWindow()
        {
            Title = "NY4Input Resistor";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7InputResistorWindow : Window
    {
        public NY7InputResistorWindow()
        {
            Title = "NY7Input Resistor";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1InputResistorWindow : Window
    {
        public NX1InputResistorWindow()
        {
            Title = "NX1InputResistor";
        }
    }
}
