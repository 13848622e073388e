/*
 * ContextMenuItem holds a menu or toolbar entry with a title, tooltips, command and shortcut, for
 * data binding. Its caption lives in the inherited Value. Each property setter, except Visibility
 * and CommandParameter, compares the new value with the stored one and raises a property-changed
 * notification only when they differ.
 */
using System.Windows;
using System.Windows.Input;

namespace Quaneno.OTP_Writing_Times.Core
{
    /// <summary>
    /// コンテキストメニュー用クラス
    /// </summary>
    public class ContextMenuItem : BaseOption<string>
    {
        /// <summary>
        /// Backing fields for the notifying properties below; the title has no field of its own
        /// because it is kept in the base Value.
        /// </summary>
        private string _toolTip;
        private string _toolBarToolTip;
        private ICommand _command;
        public InputGesture _inputGesture;

        /// <summary>
        /// Starts with empty strings and false passed to the base, so a new item has an empty title
        /// until Title is set.
        /// </summary>
        public ContextMenuItem() : base(string.Empty, false, string.Empty) { }

        #region プロパティ

        /// <summary>
        /// 題名を取得、設定
        /// </summary>
        public string Title
        {
            // Title reads and writes the inherited Value, so the caption and the base option value
            // always stay the same string.
            get => Value;
            set
            {
                if (Value != value)
                {
                    Value = value;
                    // Notification is raised under the name Title, not Value, so bindings must
                    // target Title to see caption changes.
                    OnPropertyChanged(nameof(Title));
                }
            }
        }
        /// <summary>
        /// ツールチッププロパティ
        /// </summary>
        public string ToolTip
        {
            get => _toolTip;
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged(nameof(ToolTip));
                }
            }
        }
        /// <summary>
        /// ツールバー用ツールチッププロパティ
        /// </summary>
        public string ToolBarToolTip
        {
            get => _toolBarToolTip;
            set
            {
                if (_toolBarToolTip != value)
                {
                    _toolBarToolTip = value;
                    OnPropertyChanged(nameof(ToolBarToolTip));
                }
            }
        }
        /// <summary>
        /// 表示非表示を取得、設定
        /// </summary>
        public Visibility Visibility { get; set; }
        /// <summary>
        /// コマンドの取得、設定
        /// </summary>
        public ICommand Command
        {
            get => _command;
            set
            {
                // Compares by reference, so assigning the same command instance again raises
                // nothing.
                if (_command != value)
                {
                    _command = value;
                    OnPropertyChanged(nameof(Command));
                }
            }
        }
        /// <summary>
        /// パラメーターの取得、設定
        /// </summary>
        public object CommandParameter { get; set; }
        /// <summary>
        /// ショートカットキーの取得、設定
        /// </summary>
        public InputGesture InputGesture
        {
            get => _inputGesture;
            set
            {
                // A different gesture instance with the same keys still counts as a change,
                // because the comparison is by reference.
                if (_inputGesture != value)
                {
                    _inputGesture = value;
                    OnPropertyChanged(nameof(InputGesture));
                }
            }
        }
        /// <summary>
        /// ショートカットキーをテキスト型で取得
        /// </summary>
        public string InputGestureText => InputGesture is KeyGesture keyGesture ? $"{keyGesture.Key}" : string.Empty;
        #endregion
    }
}
