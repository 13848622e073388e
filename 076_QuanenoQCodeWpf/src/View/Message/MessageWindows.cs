using System.Windows;

namespace Quaneno.QCode.Wpf.View.Message
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class LimitedMessageWindow : Window
    {
        public LimitedMessageWindow()
        {
            Title = "Limited Message";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            Title = "Message";
        }
    }
}
