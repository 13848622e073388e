using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// Login of an agent. No code in the tree says how an agent is checked, so every login is
    /// refused: the dialog never closes with a true result and the account stays EndUser.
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
        /// The first failure is shown: no client name, no password, else the refusal.
        /// </summary>
        private void OkClick(Window e)
        {
            if (e == null) return;

            int messageKey;
            if (string.IsNullOrEmpty(ClientName))
            {
                messageKey = 9;
            }
            else if (string.IsNullOrEmpty(Password))
            {
                messageKey = 10;
            }
            else
            {
                messageKey = 13;
            }

            new DialogService().ShowMessageBox(this, MessageDictionary.GetMessage(messageKey), ToolTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
