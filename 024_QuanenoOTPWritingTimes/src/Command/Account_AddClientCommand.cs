/*
 * Opens the add-client dialog for the account section. CanExecute caches the Window passed as the
 * command parameter and the first AccountDataGrid inside it. It enables the command only when both
 * exist and the grid has an ItemsSource. Execute uses those cached values, so CanExecute must have
 * run first.
 */
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
  using System.Windows;
  using System.Windows.Controls;
  using Core;
  using Factory;

  internal class Account_AddClientCommand : AbstractMenuItemCommand
  {
    internal Account_AddClientCommand(ViewModel viewModel)
      : base(viewModel, MenuItemType.AccountAddClient)
    {
    }

    internal Window Window { get; private set; }

    internal DataGrid DataGrid { get; private set; }

    #region AbstractGuiCommand Member

    public override void Execute(object parameter)
    {
      // Runs before the dialog opens, because the dialog's DataContext is this same view model.
      this.ViewModel.Project.Account.NewClient();

      var addClientWindow = new AddClientWindow()
                            {
                              Owner = this.Window,
                              DataContext = this.ViewModel
                            };

      // The language provider is copied only when the owner is a DefaultForm; any other owner
      // leaves the dialog's provider unset.
      var defaultForm = this.Window as DefaultForm;
      if (defaultForm != null)
        addClientWindow.XmlLanguageDataProvider = defaultForm.XmlLanguageDataProvider;
      addClientWindow.ShowDialog();
    }

    public override bool CanExecute(object parameter)
    {
      try
      {
        // The window and grid are looked up once and then reused on later requeries.
        if (this.Window == null)
          this.Window = parameter as Window;

        if (this.DataGrid == null && this.Window != null)
          this.DataGrid = DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(this.Window);

        return SetEnabled(this.Window != null && this.DataGrid?.ItemsSource != null);
      }
      catch
      {
        return SetEnabled(false);
      }
    }

    #endregion
  }
}
