/*
 * Loads details for the files selected in the query grid and shows them. Execute runs
 * Project.Query.Detail on the selected records in a worker thread set to the view model's culture,
 * while a modal WaitWindow is open. After the wait window closes, a failure code goes to a message
 * box, and success opens a modal DetailWindow bound to the view model. CanExecute needs the owner
 * window, a query grid with a source and items, and at least one selected file.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Query_DetailCommand : AbstractMenuItemCommand
    {
        internal Query_DetailCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.Detail)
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
                Thread thread = new(new ThreadStart(QueryDetail))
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
            if (!_result!.Item1)
            {
                _ = MessageBoxFactory.MessageBoxShow(Window, _result.Item2);
            }
            else
            {
                DetailWindow detailWindow = new()
                {
                    Owner = Window,
                    DataContext = ViewModel
                };
                // The detail window takes the language provider from the owner only when the owner
                // is a DefaultForm; otherwise the property is left as the new window had it.
                if (Window is DefaultForm defaultForm)
                {
                    detailWindow.XmlLanguageDataProvider = defaultForm.XmlLanguageDataProvider;
                }
                _ = detailWindow.ShowDialog();
            }
        }

        private Tuple<bool, ErrorCode>? _result;

        private void QueryDetail()
        {
            // Where is deferred, so the selection is read when Detail enumerates the sequence on
            // the worker thread, not when the command started.
            _result = ViewModel.Project.Query.Detail(ViewModel.Project.Query.Files.Value!.Where(fileInfo => fileInfo.IsSelected));
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<QueryDataGrid>(Window);

                // Any exception here, for example a null Files.Value reaching Where, is caught
                // below and disables the command.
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
