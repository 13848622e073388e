/*
 * Resets the main window's layout, and the command is enabled only while the service holds data.
 */
using Quaneno.QFan.Wpf.Model;
using System;
using System.Windows;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class ViewCommand_DefaultLayout : ViewCommand
    {
        public ViewCommand_DefaultLayout( DataService service )
            : base( service )
        {
        }

        public override bool CanExecute( object parameter )
        {
            return Service?.IsNullData == false;
        }

        public override void Run(DataItem item, Exception e)
        {
            // If the main window is not a QFanWindow, the cast yields null and nothing happens.
            var wnd = Application.Current.MainWindow as QFanWindow;
            wnd?.ResetLayout();
        }
    }
}
