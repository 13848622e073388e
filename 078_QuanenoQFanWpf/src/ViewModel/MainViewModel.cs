/*
 * Window-level view model that builds the menu view model and handles the window's drop, closing
 * and loaded events through commands. It raises Title again whenever the project changes or a
 * project is loaded. It reads project state through the data service's GetData callback, and uses
 * the menu's open, new and exit commands to open files, start a project and confirm closing.
 */
namespace Quaneno.QFan.Wpf.ViewModel
{
    using GalaSoft.MvvmLight.Command;
    using Model;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Service;
    using System.IO;
    using Command.Menu;
    using Core;

    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        ICommand _DropCommand;
        ICommand _ClosingCommand;
        ICommand _LoadCommand;

        public MainViewModel(DataService service, BuildService builder, RecentFileService recentFile)
        {
            Service = service;
            RecentFile = recentFile;

            Menu = new ViewModel.QFanMenuViewModel(service, builder, recentFile);

            service.OnProjectChange += (title) => { RaisePropertyChanged("Title"); };
            service.OnLoad += (item) => { RaisePropertyChanged("Title"); };
        }

        public DataService Service { get; }
        RecentFileService RecentFile { get; }
        public QFanMenuViewModel Menu { get; }

        public bool ProjectChange
        {
            get
            {
                bool change = false;
                // Returns what the callback has set by the time GetData returns, and false if it
                // has not run.
                Service.GetData((item,exception) => { change = item.ProjectChange; });
                return change;
            }
        }

        public string Title
        {
            get
            {
                string path = string.Empty;
                // With no data loaded the title is only the product name.
                if (!Service.IsNullData)
                    Service.GetData((item, e) => {
                        if (!string.IsNullOrEmpty(item.FilePath))
                        {
                            path = item.FilePath ?? "";
                        }
                        if (item.ProjectChange)
                        {
                            // Example: FilePath "demo.qfp" with unsaved changes gives "Q-Fan 3.30
                            // - demo.qfp*". A new unsaved project with changes gives "Q-Fan 3.30 -
                            // *", because the path is then "*" and no longer empty.
                            path += "*";
                        }
                    });

                return string.IsNullOrEmpty(path) ? "Q-Fan 3.30" : ("Q-Fan 3.30 - " + path);
            }
        }

        public ICommand DropCommand
        {
            get
            {
                return _DropCommand ?? (_DropCommand = new RelayCommand<DragEventArgs>(Drop));
            }
        }

        private void Drop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // One open command is reused for every dropped file.
                var com = new FileCommand_Open(Service, RecentFile);

                Service.GetData((item, ex) =>
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Files are tried in drop order and files missing on disk are skipped. The
                    // project-change check runs before each open attempt, and the loop stops at
                    // the first file that opens successfully, marking the event handled.
                    foreach (string f in files)
                    {
                        if (File.Exists(f))
                        {
                            if (com.CheckProjectChange(item))
                            {
                                if (com.Open(f))
                                {
                                    e.Handled = true;
                                    break;
                                }
                            }
                        }
                    }
                });
            }
        }

        public ICommand ClosingCommand
        {
            get
            {
                return _ClosingCommand ?? (_ClosingCommand = new RelayCommand<CancelEventArgs>(Closing));
            }
        }

        private void Closing(CancelEventArgs e)
        {
            if (!Service.IsNullData)
            {
                // Closing is cancelled when the exit command's project-change check returns false.
                Service.GetData((item, ex) => { e.Cancel = !new FileCommand_Exit(Service, RecentFile).CheckProjectChange(item); });
            }

            // Settings are saved even when closing is cancelled.
            ApplicationSetting.Save();
        }

        public ICommand LoadCommand
        {
            get { return _LoadCommand ?? (_LoadCommand = new RelayCommand<RoutedEventArgs>(Load)); }
        }

        private void Load(RoutedEventArgs e)
        {
            if (e.Source is QFanWindow w)
            {
                // Opens the first startup parameter after trimming any surrounding quotes; the
                // cast holds because the menu builds Open as a FileCommand_Open. With no
                // parameters a new project is started.
                if (w.Parameters?.Length > 0)
                    ((Menu.Open as FileCommand_Open)).Open(w.Parameters[0].Trim('"'));
                else
                    Menu.New.Execute(null);
            }
        }
    }
}
