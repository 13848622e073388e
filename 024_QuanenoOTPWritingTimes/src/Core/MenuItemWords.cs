/*
 * Static lookups keyed by MenuItemType that supply each menu entry's command, icon resource name,
 * tooltip, key gesture and visibility. GetCommand builds a new command around the given view model
 * on every call. GetResourceIconName gives the names that StringToSourceConverter loads icons by.
 * The tooltip lookups return an empty string and the gesture lookup returns null, for every type.
 * GetVisibility hides the Updates entry unless ToolInfoManager has a GlobalUpdates entry whose
 * executable sits in this assembly's directory.
 */
using System;
using System.Reflection;
using System.Windows;
using Quaneno.OTP_Writing_Times.Command;
using Quaneno.Tools;
using Binding=System.Windows.Data.Binding;
using IValueConverter=System.Windows.Data.IValueConverter;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Input;

  internal static class MenuItemWords
  {
    /// <summary>
    /// Each call returns a new instance, so calling twice for one type gives two separate commands
    /// sharing the same view model.
    /// </summary>
    public static ICommand GetCommand(MenuItemType type, ViewModel viewModel)
    {
      switch (type)
      {
        case MenuItemType.Login:
          return new Login_LoginCommand(viewModel);
        case MenuItemType.LoginCancel:
          return new Login_CancelCommand(viewModel);
        case MenuItemType.LoginChangePasswordConfirm:
          return new Login_ChangePassword_ConfirmCommand(viewModel);
        case MenuItemType.LoginChangePasswordCancel:
          return new Login_ChangePassword_CancelCommand(viewModel);
        case MenuItemType.MenuChangePasswordConfirm:
          return new Menu_ChangePassword_ConfirmCommand(viewModel);
        case MenuItemType.MenuChangePasswordCancel:
          return new Menu_ChangePassword_CancelCommand(viewModel);
        case MenuItemType.ChangePassword:
          return new Menu_ChangePasswordCommand(viewModel);
        case MenuItemType.About:
          return new Menu_AboutCommand(viewModel);
        case MenuItemType.Updates:
          return new Menu_UpdatesCommand(viewModel);
        case MenuItemType.History:
          return new Menu_HistoryCommand(viewModel);
        // All three language entries get a Menu_LanguageCommand built with the same argument, so
        // the type passed here does not reach the command.
        case MenuItemType.English:
          return new Menu_LanguageCommand(viewModel);
        case MenuItemType.TraditionalChinese:
          return new Menu_LanguageCommand(viewModel);
        case MenuItemType.SimplifiedChinese:
          return new Menu_LanguageCommand(viewModel);
        case MenuItemType.ExportCvsFile:
          return new Query_ExportCvsFileCommand(viewModel);
        case MenuItemType.Query:
          return new Query_QueryCommand(viewModel);
        case MenuItemType.QueryRemove:
          return new Query_RemoveCommand(viewModel);
        case MenuItemType.Detail:
          return new Query_DetailCommand(viewModel);
        case MenuItemType.Confirm:
          return new Query_ConfirmCommand(viewModel);
        case MenuItemType.Reload:
          return new Account_ReloadCommand(viewModel);
        case MenuItemType.AccountEditClient:
          return new Account_EditClientCommand(viewModel);
        case MenuItemType.AccountRemove:
          return new Account_RemoveCommand(viewModel);
        case MenuItemType.AccountAddClient:
          return new Account_AddClientCommand(viewModel);
        case MenuItemType.AccountAddClientConfirm:
          return new Account_AddClientConfirmCommand(viewModel);
        case MenuItemType.AccountAddClientCancel:
          return new Account_AddClientCancelCommand(viewModel);
        case MenuItemType.AccountEditClientConfirm:
          return new Account_EditClientConfirmCommand(viewModel);
        case MenuItemType.AccountEditClientCancel:
          return new Account_EditClientCancelCommand(viewModel);
        case MenuItemType.AccountViewClient:
          return new Account_ViewClientCommand(viewModel);
        case MenuItemType.AccountViewClientConfirm:
          return new Account_ViewClientCancelCommand(viewModel);
        case MenuItemType.AccountEditPassword:
          return new Account_EditPasswordCommand(viewModel);
        case MenuItemType.AccountEditPasswordConfirm:
          return new Account_EditPasswordConfirmCommand(viewModel);
        case MenuItemType.AccountEditPasswordCancel:
          return new Account_EditPasswordCancelCommand(viewModel);
        case MenuItemType.SelectBin:
          return new SetWriteTime_SelectBinCommand(viewModel);
        case MenuItemType.SaveAs:
          return new SetWriteTime_SaveAsCommand(viewModel);
        case MenuItemType.Submit:
          return new SetWriteTime_SubmitCommand(viewModel);
        case MenuItemType.Exit:
          return new Menu_ExitCommand(viewModel);
      }
      // Types not listed above return null, so callers must handle a missing command.
      return null;
    }

    internal static string GetToolTip(MenuItemType type)
    {
      // Returns the same empty string for every type, including types with no command.
      return string.Empty;
    }

    internal static string GetToolBarToolTip(MenuItemType type)
    {
      return string.Empty;
    }

    /// <summary>
    /// Only the eight types listed get a name; both remove entries share "Remove".
    /// </summary>
    internal static string GetResourceIconName(MenuItemType type)
    {
      switch (type)
      {
        case MenuItemType.Exit:
          return "Exit";
        case MenuItemType.History:
          return "History";
        case MenuItemType.About:
          return "Logo";
        case MenuItemType.ExportCvsFile:
          return "ExportCvsFile";
        case MenuItemType.SelectBin:
          return "OpenFile";
        case MenuItemType.SaveAs:
          return "SaveFile";
        case MenuItemType.QueryRemove:
          return "Remove";
        case MenuItemType.AccountRemove:
          return "Remove";
      }
      // Every other type gives an empty name, which StringToSourceConverter still passes to
      // GuiFactory.
      return string.Empty;
    }

    internal static KeyGesture GetInputGesture(MenuItemType type)
    {
      return null;
    }

    internal static Visibility GetVisibility(MenuItemType type)
    {
      if (type == MenuItemType.Updates)
      {
        var mLocation = new Uri(System.Reflection.Assembly.GetAssembly(typeof (MenuItemWords)).CodeBase);

        var path = System.IO.Path.GetDirectoryName(mLocation.LocalPath);

        IToolInfo toolInfo;
        // The directories are compared with ordinal string equality, so the same folder written
        // with different letter case counts as different and hides the entry.
        return ToolInfoManager.TryGetInfo(ToolId.GlobalUpdates, out toolInfo) &&
               System.IO.Path.GetDirectoryName(toolInfo.ExecutableName) == path
                 ? Visibility.Visible
                 : Visibility.Collapsed;
      }
      // Every type except Updates is always visible.
      return Visibility.Visible;
    }
  }
}
