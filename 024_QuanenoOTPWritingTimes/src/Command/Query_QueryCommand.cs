/*
 * Runs the file query described by the view model's time range. Once a modal WaitWindow has
 * rendered, Execute starts Project.Query.Execute on a worker thread set to the view model's
 * culture and polls the thread with DoEvents until it ends. It then closes the wait window and,
 * after ShowDialog returns, reports a failure code in a message box. CanExecute captures the owner
 * window and its QueryDataGrid once, and enables the command only when both exist and both time
 * bounds report success.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Query_QueryCommand : AbstractMenuItemCommand
    {
        internal Query_QueryCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.Query)
        {
        }

        internal Window? Window { get; private set; }

        internal DataGrid? DataGrid { get; private set; }

        public override void Execute(object? parameter)
        {
            WaitWindow waitWindow = new()
            {
                Owner = Window
            };
            waitWindow.ContentRendered += (object? sender, EventArgs args) =>
            {
                Thread thread = new(new ThreadStart(QueryExecute))
                {
                    CurrentUICulture = ViewModel.CultureInfo,
                    CurrentCulture = ViewModel.CultureInfo
                };
                thread.Start();
                while (thread.IsAlive)
                {
                    DoEvents();
                }
                waitWindow.Close();
            };
            _ = waitWindow.ShowDialog();
            // The stored outcome is complete here because the handler closes the wait window only
            // after the worker has finished.
            if (!_result!.Item1)
            {
                _ = MessageBoxFactory.MessageBoxShow(Window, _result.Item2);
            }
        }

        private Tuple<bool, ErrorCode>? _result;

        private void QueryExecute()
        {
            _result = ViewModel.Project.Query.Execute();
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<QueryDataGrid>(Window);

                // Success.Value on TimeFrom and TimeTo is checked on every call, so the command
                // follows edits to the time range.
                return SetEnabled(
                    (Window is not null) && 
                    (DataGrid is not null) && 
                    ViewModel.Project.Query.TimeFrom.Success.Value && 
                    ViewModel.Project.Query.TimeTo.Success.Value);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
