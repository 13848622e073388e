using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundEffect
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SoundEffectWindow_NX1 : Window
    {
        public SoundEffectWindow_NX1()
        {
            Title = "Sound Effect NX1";
        }
    }
}
