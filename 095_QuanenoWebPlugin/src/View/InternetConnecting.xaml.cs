using System.Windows;

namespace Quaneno.Web.Plugin.View
{
    /// <summary>
    /// Interaction logic for InternetConnecting.xaml: the wait window shown modally while a
    /// background request runs; the request's completion closes it.
    /// </summary>
    public partial class InternetConnecting : Window
    {
        public InternetConnecting(bool showUi)
        {
            InitializeComponent();
            ShowInTaskbar = showUi;
            // With showUi false the window is placed far off-screen, as InternetProgress does, so
            // it can run modally without being seen.
            if (!showUi)
            {
                Left = int.MinValue;
                WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }
    }
}
