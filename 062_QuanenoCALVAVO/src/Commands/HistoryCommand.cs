/*
 * Shows the revision history in a modal window owned by and centred on the main form.
 * Drag-and-drop on the main form stays off until the window closes.
 */
using System.IO;
using System.Text;
using System.Windows;

using Quaneno.Gui.Wpf;
using Quaneno.CALVAVO.Gui;
using Quaneno.CALVAVO.Properties;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// Revision history表示イベント
    /// </summary>
    internal class HistoryCommand : ICommands
    {
        /// <summary>
        /// 表示イベント
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                RevisionHistoryWpf history = new RevisionHistoryWpf
                {
                    Owner = FormSingleton.MainForm,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                //資源ファイルからHistory読込
                byte[] data = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");
                // Without the resource nothing is shown, and finally still turns drag-and-drop
                // back on.
                if (data == null) return;
                // Decoding and re-encoding as UTF-8 turns any invalid byte sequences into
                // replacement characters before the stream is loaded.
                char[] strs = Encoding.UTF8.GetChars(data);
                history.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(strs)));
                history.ShowDialog();
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
    }
}
