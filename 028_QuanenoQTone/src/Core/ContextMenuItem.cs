/*
 * Describes one menu entry for WPF binding: its display text, its tooltips, its enabled state, the
 * command with its parameter, and the shortcut. Title, ToolTip, ToolBarToolTip and IsEnabled raise
 * PropertyChanged when set, so a language switch or an enable change updates the UI live.
 * Visibility, Command, CommandParameter and InputGesture are plain auto-properties that raise
 * nothing, so changing them after binding does not refresh the view. InputGestureText derives the
 * shortcut label from InputGesture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Item to be added into a ContextMenu Instance.
    /// </summary>
    public class ContextMenuItem : NotifyData
    {
        /// <summary>
        /// 取得或設定此 Dictionary 的項目是否為啟用狀態
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// 表示項目內容
        /// </summary>
        private string _title;

        private string _toolTip;

        private string _toolBarToolTip;

        /// <summary>
        /// 項目內容
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public string ToolBarToolTip
        {
            get { return _toolBarToolTip; }
            set
            {
                _toolBarToolTip = value;
                OnPropertyChanged("ToolBarToolTip");
            }
        }

        public Visibility Visibility
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設定此 Dictionary 的項目是否為啟用狀態
        /// </summary>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                this._isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Client 自訂的 Method
        /// </summary>
        public ICommand Command
        {
            get;
            set;
        }

        /// <summary>
        /// 給 Client 自訂 Method 使用的參數
        /// </summary>
        public object CommandParameter
        {
            get;
            set;
        }

        /// <summary>
        /// 進入 CommandBinding 的快速鍵
        /// </summary>
        public InputGesture InputGesture
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only and raises no change notification. Only a KeyGesture yields text; any other
        /// gesture, or none, gives an empty string. A KeyGesture without a display string falls
        /// back to its key's name, so a gesture for Key.F5 with no display string shows "F5".
        /// </summary>
        public string InputGestureText
        {
            get
            {
                KeyGesture kg = this.InputGesture as KeyGesture;
                if (kg == null)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(kg.DisplayString))
                {
                    return Convert.ToString(kg.Key);
                }
                return kg.DisplayString;
            }
        }
    }
}
