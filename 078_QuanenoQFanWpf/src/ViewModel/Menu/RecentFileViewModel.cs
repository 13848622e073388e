/*
 * Wraps one full path from the recent list: the menu header shows only the file name, and a
 * command built once in the constructor reopens that path through the data and recent-file
 * services.
 */
using System.IO;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Command.Menu;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.Menu
{
    /// <summary>
    /// One entry of the recent-files menu, able to reopen its file.
    /// </summary>
    public class RecentFileViewModel : ViewModelBase
    {
        public RecentFileViewModel(DataService service, RecentFileService recent, string fileName)
        {
            FileName = fileName;
            OpenCommand = new FileCommand_RecentFile(service, recent) { FileName = fileName };
        }

        public string FileName { get; }

        public string Header => Path.GetFileName(FileName);

        public ICommand OpenCommand { get; }
    }
}
