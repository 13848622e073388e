using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.UART
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class NY6UARTWindow : Window
    {
        public NY6UARTWindow()
        {
            Title = "NY6UART";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class UARTWindow : Window
    {
        public UARTWindow()
        {
            Title = "UART";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class UARTWindow_NX1 : Window
    {
        public UARTWindow_NX1()
        {
            Title = "UART NX1";
        }
    }
}
