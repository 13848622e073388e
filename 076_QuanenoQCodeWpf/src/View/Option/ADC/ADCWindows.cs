using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ADC
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class ADCInputWindow_NX1 : Window
    {
        public ADCInputWindow_NX1()
        {
            Title = "ADCInput NX1";
        }
    }
}
