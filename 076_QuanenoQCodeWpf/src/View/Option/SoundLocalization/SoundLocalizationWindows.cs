/*
 * Code-behind for one dialog window whose constructor does nothing but load its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundLocalization
{
    /// <summary>Its layout is SoundLocalizationWindow.xaml.</summary>
    public partial class SoundLocalizationWindow : Window
    {
        public SoundLocalizationWindow()
        {
            InitializeComponent();
        }
    }
}
