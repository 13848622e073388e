using System.Windows;

namespace Quaneno.QCode.Wpf.View.TagGenerator
{
    /// <summary>Its layout is TagGeneratorWindow.xaml.</summary>
    public partial class TagGeneratorWindow : Window
    {
        public TagGeneratorWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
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
