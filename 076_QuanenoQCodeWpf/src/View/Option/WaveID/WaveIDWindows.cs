using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.WaveID
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1WaveIdOptionWindow : Window
    {
        public NX1WaveIdOptionWindow()
        {
            Title = "NX1Wave Id Option";
        }
    }
}
