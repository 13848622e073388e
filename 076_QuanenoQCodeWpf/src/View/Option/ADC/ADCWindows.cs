using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ADC
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class ADCInputWindow_NX1 : Window
    {
        public ADCInputWindow_NX1()
        {
            Title = "ADCInput NX1";
        }
    }
}
