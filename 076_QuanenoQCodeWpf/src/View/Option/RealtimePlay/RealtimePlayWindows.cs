using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RealtimePlay
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NX1RealtimePlayWindow : Window
    {
        public NX1RealtimePlayWindow()
        {
            Title = "NX1Realtime Play";
        }
    }
}
