using System.Windows;
using System.Windows.Input;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 選單項目: one menu or tool bar entry with its texts, shortcut and command.
    /// </summary>
    public class ContextMenuItem : NotifyData
    {
        private string _title;
        private string _toolTip;
        private string _toolBarToolTip;
        private bool _isEnabled;
        private Visibility _visibility;

        /// <summary>
        /// 標題.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 選單提示.
        /// </summary>
        public string ToolTip
        {
            get => _toolTip;
            set
            {
                _toolTip = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 工具條提示.
        /// </summary>
        public string ToolBarToolTip
        {
            get => _toolBarToolTip;
            set
            {
                _toolBarToolTip = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 快速鍵.
        /// </summary>
        public InputGesture InputGesture { get; set; }

        /// <summary>
        /// 命令.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// 顯示.
        /// </summary>
        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 啟用.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged();
            }
        }
    }
}
