using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// Login of an agent: the client name and password must match the ones the tool config holds.
    /// Only a matching login closes the dialog with a true result and the Agents account.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        private RelayCommand<Window> _okBtnCommand;

        public string ToolTitle { get; set; }

        public string ClientName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public AccountTypes AccountType { get; private set; } = AccountTypes.EndUser;

        public ICommand OkButtonCommand => _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkClick));

        /// <summary>
        /// The checks run in order and the first failure is shown: no client name, no password,
        /// wrong client name, wrong password.
        /// </summary>
        private void OkClick(Window e)
        {
            if (e == null) return;

            ToolConfigFile toolConfig = new ToolConfigService().Load() ?? new ToolConfigFile();
            int messageKey;
            if (string.IsNullOrEmpty(ClientName))
            {
                messageKey = 9;
            }
            else if (string.IsNullOrEmpty(Password))
            {
                messageKey = 10;
            }
            else if (ClientName != toolConfig.Id)
            {
                messageKey = 11;
            }
            else if (Password != toolConfig.Password)
            {
                messageKey = 12;
            }
            else
            {
                AccountType = AccountTypes.Agents;
                e.DialogResult = true;
                return;
            }

            new DialogService().ShowMessageBox(this, MessageDictionary.GetMessage(messageKey), ToolTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
