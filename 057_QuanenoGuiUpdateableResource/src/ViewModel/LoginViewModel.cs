/*
 * View model behind the login dialog, which checks the entered client name and password against an
 * account table. Constructing it first sets the language from the thread's current UI culture,
 * which also loads the localized message dictionary, and then stores the account table. The OK
 * command receives the dialog window, validates its two inputs in a fixed order and shows a
 * localized message box on the first failure. Only on a full match does it keep the credentials
 * and set DialogResult to true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Globalization;

using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Service;
using Quaneno.Gui.UpdateableResource.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    /// <summary>
    /// ログイン情報を扱うViewModelクラス
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        #region (Underground)メンバ変数

        /// <summary>
        /// Created on the first read of OkButtonCommand and reused after that.
        /// </summary>
        private RelayCommand<Window> _okButtonCommand;

        private LanguageType _language;

        #endregion

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        private DialogService DialogService { get; } = new DialogService();

        /// <summary>
        /// 言語サービス
        /// </summary>
        private WpfLanguageService LanguageService { get; } = new WpfLanguageService();

        /// <summary>言語ファイル最上位パス</summary>
        public string LanguageFileDir { get; } = "/Quaneno.Gui.UpdateableResource;component/Language";

        /// <summary>メインウィンドウアプリケーション用リソース識別Key</summary>
        public string UILanguageHead { get; } = "NYUDRUI";

        /// <summary>メインウィンドウアプリケーション用リソース識別Key</summary>
        private string UIMessageLanguageHead { get; } = "NYUDRUIMessage";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="accounts">アカウント情報一覧</param>
        public LoginViewModel(Dictionary<string, string> accounts)
        {
            // Runs before Accounts is assigned, which is harmless because the language setup never
            // reads Accounts; the message dictionary is loaded before any command can run.
            Initialize();
            Accounts = accounts;
        }

        #region プロパティ

        /// <summary>アカウント情報一覧</summary>
        private Dictionary<string, string> Accounts { get; set; }

        /// <summary>メッセージリソース</summary>
        public ResourceDictionary MessageResourceDictionary { get; set; }

        /// <summary>
        /// 言語
        /// </summary>
        public LanguageType Language
        {
            get => _language;
            set
            {
                _language = value;
                // カルチャを、指定言語設定
                Thread.CurrentThread.CurrentCulture = new CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                // リソースの変更
                MessageResourceDictionary = LanguageService.GetResourceDictionary(value, LanguageFileDir, UIMessageLanguageHead);
                // Raised after MessageResourceDictionary has been replaced, because that property
                // raises no change notification of its own.
                RaisePropertyChanged("Language");
            }
        }

        /// <summary>
        /// ログインクライアント名
        /// </summary>
        public string ClientName { get; private set; }

        /// <summary>
        /// ログインパスワード
        /// </summary>
        public string Password { get; private set; }

        #endregion

        #region コマンド

        #region OKボタン

        /// <summary>
        /// OKボタン表示時のクリックイベント
        /// </summary>
        public System.Windows.Input.ICommand OkButtonCommand
        {
            get
            {
                if (_okButtonCommand == null)
                {
                    // No canExecute delegate is given, so the command is always enabled.
                    _okButtonCommand = new RelayCommand<Window>(OkButtonEvent);
                }
                return _okButtonCommand;
            }
        }

        /// <summary>
        /// OKボタン表示時のクリックイベント
        /// </summary>
        private void OkButtonEvent(Window e)
        {
            // コマンドの引数取りだし
            if (!(e is LoginDialog loginDialog))
            {
                // A null argument or any window other than LoginDialog does nothing, with no
                // message.
                return;
            }

            // ローカル変数取りだし
            var dialog = DialogService;
            var clientName = loginDialog.ClientTextBox.Text;
            var password = loginDialog.PasswordBox.Password;

            // Whitespace-only input counts as empty. The checks run in the order name, password,
            // account existence, password match, and the first failure shows its message and
            // returns.
            if (string.IsNullOrWhiteSpace(clientName))
            {
                // ダイアログ表示(クライアント名称未入力)
                var messageBoxText = MessageResourceDictionary["UDRUiM0201"].ToString();
                var caption = MessageResourceDictionary["UDRUiM0002"].ToString();
                dialog.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                // フォーカス設定
                loginDialog.ClientTextBox.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                // ダイアログ表示(パスワード未入力)
                var messageBoxText = MessageResourceDictionary["UDRUiM0202"].ToString();
                var caption = MessageResourceDictionary["UDRUiM0002"].ToString();
                dialog.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                // フォーカス設定
                loginDialog.PasswordBox.Focus();
                return;
            }

            // The lookup uses the untrimmed text and the comparer the dictionary was built with. A
            // null name cannot reach here, because the check above has already returned.
            if (!Accounts.ContainsKey(clientName))
            {
                // ダイアログ表示(指定クライアント名称なし)
                var messageBoxText = MessageResourceDictionary["UDRUiM0203"].ToString();
                var caption = MessageResourceDictionary["UDRUiM0001"].ToString();
                dialog.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // Ordinal comparison is exact and case-sensitive, so "Pass" does not match "pass". On
            // a mismatch only the password box is cleared, and the client name stays for another
            // try.
            if (string.CompareOrdinal(password, Accounts[clientName]) != 0)
            {
                // ダイアログ表示(パスワード不一致)
                var messageBoxText = MessageResourceDictionary["UDRUiM0204"].ToString();
                var caption = MessageResourceDictionary["UDRUiM0001"].ToString();
                dialog.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Stop);
                loginDialog.PasswordBox.Password = string.Empty;
                loginDialog.PasswordBox.Focus();
                return;
            }

            // Set only on success, so a failed attempt leaves earlier values unchanged.
            ClientName = clientName;
            Password = password;

            // ログインダイアログを終了
            loginDialog.DialogResult = true;
        }

        #endregion

        #endregion

        /// <summary>
        /// 言語設定を行ないます。
        /// </summary>
        /// <param name="value"></param>
        public void SetLanguage(string value)
        {
            // リソース情報設定処理
            var languageType = WpfLanguageService.ConvertLanguage(value);
            // Assigning through the Language setter also switches the thread cultures and reloads
            // the messages.
            Language = languageType;
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void Initialize()
        {
            // 言語設定値の初期化
            InitializeLanguage();
        }

        /// <summary>
        /// 言語の初期化
        /// </summary>
        private void InitializeLanguage()
        {
            // リソース情報設定処理
            var languageType = WpfLanguageService.ConvertLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            // The UI culture name, such as "ja-JP", is mapped to a LanguageType before the setter
            // applies it.
            Language = languageType;
        }
    }
}
