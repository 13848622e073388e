using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundEffect
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SoundEffectWindow_NX1 : Window
    {
        public SoundEffectWindow_NX1()
        {
            Title = "Sound Effect NX1";
        }
    }
}
