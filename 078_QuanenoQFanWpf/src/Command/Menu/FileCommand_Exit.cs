/*
 * Menu command that closes the application's main window. It is always enabled, and its Run
 * ignores both the data item and the exception it is given.
 */
using System;
using System.Windows;

using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    class FileCommand_Exit : FileCommand
    {
        public FileCommand_Exit(DataService service, RecentFileService recent)
            : base(service, recent) { }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Run(DataItem item, Exception e)
        {
            Application.Current.MainWindow.Close();
        }
    }
}
