using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RealtimePlay
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class NX1RealtimePlayWindow : Window
    {
        public NX1RealtimePlayWindow()
        {
            Title = "NX1Realtime Play";
        }
    }
}
