using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Random
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class RandomWindow : Window
    {
        public RandomWindow()
        {
            Title = "Random";
        }
    }
}
