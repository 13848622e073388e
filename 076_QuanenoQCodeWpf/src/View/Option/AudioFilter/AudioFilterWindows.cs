/*
 * Code-behind for the audio filter window, whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.AudioFilter
{
    /// <summary>Its layout is AudioFilterWindow.xaml.</summary>
    public partial class AudioFilterWindow : Window
    {
        public AudioFilterWindow()
        {
            InitializeComponent();
        }
    }
}
