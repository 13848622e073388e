/*
 * A window with an int ProgressValue dependency property, which defaults to 0. With showUi false,
 * the window is kept out of the taskbar and placed far off-screen.
 */
using System.Windows;
using Quaneno.Web.Core;

namespace Quaneno.Web.Plugin.View
{
    /// <summary>
    /// Interaction logic for InternetProgress.xaml
    /// </summary>
    public partial class InternetProgress : Window
    {
        public static DependencyProperty ProgressValueProperty =
            DependencyProperty.Register("ProgressValue", typeof(int), typeof(InternetProgress), new PropertyMetadata(0));
        public InternetProgress(bool showUi)
        {
            InitializeComponent();
            ShowInTaskbar = showUi;
            if (!showUi)
            {
                // Manual startup placement keeps this extreme Left value, where a centering mode
                // would move the window back on-screen.
                Left = int.MinValue;
                WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }
        public int ProgressValue
        {
            get
            {
                return (int)GetValue(ProgressValueProperty);
            }
            set
            {
                SetValue(ProgressValueProperty, value);
            }
        }
    }
}
