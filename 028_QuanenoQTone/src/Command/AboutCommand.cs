/*
 * Shows the about dialog as a modal child of the Window passed as the command parameter, centered
 * on that window, and turns off the view model's AllowDrop for as long as the dialog is open.
 */
using System.Windows;

using Quaneno.Gui.Wpf;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class AboutCommand : ICommands
    {
        #region property

        protected ViewModel ViewModel
        {
            get;
            private set;
        }

        #endregion property

        #region ctor/dtor

        internal AboutCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #endregion ctor/dtor

        #region method

        public override void Execute(object parameter)
        {
            var window = parameter as Window;

            // Any parameter that is not a Window ends the command without touching AllowDrop.
            if (window == null)
            {
                return;
            }

            ViewModel.AllowDrop = false;

            var aboutDialog = new global::Quaneno.Gui.AboutDialogWpf
            {
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // ShowDialog blocks until the dialog closes, so drop is turned back on only after the
            // user dismisses it.
            aboutDialog.ShowDialog();

            ViewModel.AllowDrop = true;
        }

        #endregion method
    }
}
