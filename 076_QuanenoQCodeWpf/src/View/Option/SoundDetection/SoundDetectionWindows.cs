using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundDetection
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SoundDetectionWindow : Window
    {
        public SoundDetectionWindow()
        {
            Title = "Sound Detection";
        }
    }
}
