/*
 * Code-behind for one dialog window; the constructor only loads its XAML layout and defines no
 * handlers.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundEffect
{
    /// <summary>Its layout is SoundEffectWindow_NX1.xaml.</summary>
    public partial class SoundEffectWindow_NX1 : Window
    {
        public SoundEffectWindow_NX1()
        {
            InitializeComponent();
        }
    }
}
