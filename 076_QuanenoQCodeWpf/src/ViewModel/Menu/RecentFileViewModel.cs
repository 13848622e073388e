/*
 * Represents one recent-file entry in the menu, keeping the path shown to the user and the
 * services needed to open it. Its command builds a FileCommand_Open on each run and opens the
 * stored path with it, so a recent file opens through the same code as the Open menu command.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Wpf.Command.Menu;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;

using System.Diagnostics;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Menu
{
    public class RecentFileViewModel : ViewModelBase
    {
        private ICommand _openeFileCommand;

        /// <summary>
        /// Starts as an empty string; MenuViewModel sets it right after construction with an object
        /// initializer.
        /// </summary>
        private string _fileName = string.Empty;

        public RecentFileViewModel(FileService file, DataService data, DebugService debug, BuildService build)
        {
            FileService = file;
            DataService = data;
            Debug = debug;
            Builder = build;
        }

        private FileService FileService { get; }

        private DataService DataService { get; }

        private DebugService Debug { get; }

        private BuildService Builder { get; }

        public string FileName
        {
            get => _fileName;
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        public ICommand OpenFileCommand
        {
            get
            {
                return _openeFileCommand ?? (_openeFileCommand = new RelayCommand(() =>
                {
                    // A fresh command instance per execution; FileName is read at that moment, so
                    // the current path is used.
                    var instance = new FileCommand_Open(DataService, Debug, FileService, Builder);

                    instance.Open(FileName);
                }));
            }
        }
    }
}
