/*
 * Code-behind for the NX1 ADC input window, whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ADC
{
    /// <summary>Its layout is ADCInputWindow_NX1.xaml.</summary>
    public partial class ADCInputWindow_NX1 : Window
    {
        public ADCInputWindow_NX1()
        {
            InitializeComponent();
        }
    }
}
