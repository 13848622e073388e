using System.Windows.Documents;
using AutoUpdate.Model;
using AutoUpdate.View;
using AutoUpdate.ViewModel;

namespace AutoUpdate.Service
{
    /// <summary>
    /// Opens the updater's dialogs.
    /// </summary>
    internal class GuiService
    {
        /// <summary>
        /// Asks whether to install the new version; true when the user chose to update.
        /// </summary>
        public bool ShowUpdateWindowDialog(AppInfo ftpAppInfo, FlowDocument historyDocument)
        {
            var viewModel = new UpdateViewModel(ftpAppInfo, historyDocument);
            var window = new UpdateWindow { DataContext = viewModel };
            return window.ShowDialog() == true;
        }
    }
}
