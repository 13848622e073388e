using System.Windows;

namespace Quaneno.QCode.Wpf.View.TagGenerator
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class TagGeneratorWindow : Window
    {
        public TagGeneratorWindow()
        {
            Title = "Tag Generator";
        }
    }

    /// <summary>
    /// Small window that shows one line of text while a long task runs.
    /// </summary>
    public partial class TextWindow : Window
    {
        public TextWindow()
        {
            Title = "Text";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public string DisplayText
        {
            get => Content as string;
            set => Content = value;
        }
    }
}
