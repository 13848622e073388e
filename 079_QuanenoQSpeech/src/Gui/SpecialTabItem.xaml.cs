using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// SpecialTabItem.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialTabItem : TabItem
    {
        /// <summary>
        /// Nothing in this class reads Source or Text; they only hold values for bindings from
        /// markup or styles.
        /// </summary>
        public static DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(SpecialTabItem), new PropertyMetadata(null));

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SpecialTabItem), new PropertyMetadata(null));

        public SpecialTabItem()
        {
            InitializeComponent();
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
