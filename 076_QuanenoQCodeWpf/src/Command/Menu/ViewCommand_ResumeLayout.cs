/*
 * Puts the main window's layout back through MainWindow.ResumeLayout and then clears the owning
 * menu model's LogWindow flag.
 */
using System.Windows;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.Menu;
using Quaneno.QCode.Wpf.Editor;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    class ViewCommand_ResumeLayout : ViewCommand
    {

        private MenuViewModel Owner
        {
            get;
        }

        public ViewCommand_ResumeLayout(DataService service, DebugService debug, MenuViewModel owner) : base(service, debug)
        {
            this.Owner = owner;
        }
        /// <summary>
        /// The command is enabled only while a project is open and the debugger is not in Debug
        /// mode; a null Service also disables it.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return this.Service?.CurrentProject!= null && this.Debugger.Mode != DebugMode.Debug;
        }

        public override void Execute(object parameter)
        {
            // If the application's main window is not a MainWindow, the cast yields null and
            // nothing happens, so LogWindow keeps its value.
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if(window != null)
            {
                window.ResumeLayout();
                this.Owner.LogWindow = false;
            }
            
        }
    }
}
