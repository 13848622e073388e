using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.WaveID
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1WaveIdOptionWindow : Window
    {
        public NX1WaveIdOptionWindow()
        {
            Title = "NX1Wave Id Option";
        }
    }
}
