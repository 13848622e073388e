/*
 * Removes the selected query records after the user confirms. Execute asks a yes/no question and
 * copies the grid's default collection view into _viewFiles. It then runs Project.Query.Remove
 * with that copy and the selected records on a worker thread set to the view model's culture,
 * while a modal WaitWindow is open. The message for the returned code is shown whether the removal
 * succeeded or not. CanExecute needs the owner window, a grid with a source and items, and at
 * least one selected record.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Query_RemoveCommand(ViewModel viewModel) : AbstractMenuItemCommand(viewModel, MenuItemType.QueryRemove)
    {
        internal Window? Window { get; private set; }

        internal DataGrid? DataGrid { get; private set; }

        public override void Execute(object? parameter)
        {
            // Any answer other than Yes ends Execute before anything is copied or started.
            if (MessageBoxFactory.MessageBoxShow(ErrorCode.W0000, MessageBoxButton.YesNo) is not MessageBoxResult.Yes)
            {
                return;
            }
            // OfType keeps only FileInfoViewModel items, and ToList fixes the snapshot before the
            // worker starts.
            _viewFiles = CollectionViewSource.GetDefaultView(DataGrid.ItemsSource).OfType<FileInfoViewModel>().ToList();
            WaitWindow waitWindow = new()
            {
                Owner = Window
            };
            waitWindow.ContentRendered += (object? sender, EventArgs args) =>
            {
                Thread thread = new(new ThreadStart(QueryRemove))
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
            // Shown after ShowDialog returns, by which time the worker has finished and set
            // _result.
            _ = MessageBoxFactory.MessageBoxShow(Window, _result.Item2);
        }

        private Tuple<bool, ErrorCode>? _result;

        private System.Collections.Generic.List<FileInfoViewModel>? _viewFiles;

        private void QueryRemove()
        {
            // Runs on the worker thread and uses the grid's current view, i.e. the filtered and
            // sorted list taken on the UI thread, and passes it with the selected records.
            _result = ViewModel.Project.Query.Remove(_viewFiles!, ViewModel.Project.Query.Files.Value!.Where(fileInfo => fileInfo.IsSelected));
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<QueryDataGrid>(Window);

                return SetEnabled(
                    (Window is not null) &&
                    ((DataGrid?.ItemsSource is not null) && (DataGrid.Items.Count != 0)) &&
                    (ViewModel.Project.Query.Files.Value!.Where(fileInfo => fileInfo.IsSelected).Count() > 0));
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
