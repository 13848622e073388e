/*
 * Dialog window whose icon comes from an embedded resource and which refuses to close while
 * disabled.
 */
using Quaneno.QSound.Properties;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// BatchConvertWindow.xaml の相互作用ロジック
    /// </summary>
    internal partial class BatchConvertWindow : Window
    {
        public BatchConvertWindow()
        {
            InitializeComponent();
            var ms = new MemoryStream();
            Properties.Resources.Q_Sound.Save(ms);
            // The stream is rewound after saving so BitmapFrame.Create decodes the icon from its
            // start.
            ms.Seek(0, SeekOrigin.Begin);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(ms);
        }

        private void SettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled whenever IsEnabled is false.
            e.Cancel = !IsEnabled;
        }
    }
}
