namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑: the settings dialog, on the window's view model.
    /// </summary>
    public partial class SettingWindow
    {
        public SettingWindow()
        {
            InitializeComponent();
        }
    }
}
