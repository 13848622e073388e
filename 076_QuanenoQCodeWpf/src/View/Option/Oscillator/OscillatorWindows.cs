using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Oscillator
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class IxbeZoOscillatorWindow : Window
    {
        public IxbeZoOscillatorWindow()
        {
            Title = "Ixbe Zo Oscillator";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1EFOscillatorWindow : Window
    {
        public NX1EFOscillatorWindow()
        {
            Title = "NX1EFOscillator";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1OscillatorWindow : Window
    {
        public NX1OscillatorWindow()
        {
            Title = "NX1Oscillator";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY5OscillatorWindow : Window
    {
        public NY5OscillatorWindow()
        {
            Title = "NY5Oscillator";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY7OscillatorWindow : Window
    {
        public NY7OscillatorWindow()
        {
            Title = "NY7Oscillator";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NY9TOscillatorWindow : Window
    {
        public NY9TOscillatorWindow()
        {
            Title = "NY9TOscillator";
        }
    }
}
