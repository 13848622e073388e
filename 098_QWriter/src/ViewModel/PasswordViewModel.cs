/*
 * Gates a dialog on a password: the view binds Password, and OkCommand compares it with the
 * password passed to the constructor, ignoring case with ordinal rules. A match sets DialogResult
 * to true, while a mismatch shows an error and leaves DialogResult as it was.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Quaneno.QWriter.Core;

    public class PasswordViewModel : ViewModelBase
    {
        private readonly string _correctPassword;
        private bool? _dialogResult;
        private string _password;
        private RelayCommand _oKFileCommand;

        public PasswordViewModel(string correctPassword)
        {
            this._correctPassword = correctPassword;
        }

        /// <summary>
        /// There is no equality check here, so every assignment raises PropertyChanged, even a
        /// repeated true.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                this._dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        public string Password
        {
            get
            {
                return this._password;
            }

            set
            {
                if (this._password == value)
                {
                    return;
                }

                this._password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            // The comparison is ordinal and case-insensitive, so with "Abc" as the correct
            // password, "aBC" is accepted. string.Compare also treats two nulls as equal, so a
            // null correct password matches an untouched Password.
            if (string.Compare(this._correctPassword, this.Password, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.DialogResult = true;
                return;
            }

            MessageBoxService.ShowError(MessageTable.PasswordError);
        }
    }
}
