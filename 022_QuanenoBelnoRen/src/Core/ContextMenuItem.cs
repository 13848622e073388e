/*
 * Holds the bindable data for one menu entry: a title, a command, a key gesture, a checked flag
 * and one image per visual state. Setting Title, IsChecked or InputGesture raises PropertyChanged,
 * so a bound menu shows the new value. Setting Command or Images raises no notification, so a
 * binding does not see changes made after it first reads them.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using Quaneno.BelnoRen.Commands;
using System.Resources;
using System.Windows;
using Quaneno.BelnoRen.Core.Properties;

namespace Quaneno.BelnoRen.Core
{
    class ContextMenuItem : INotifyPropertyChanged
    {
        #region 屬性
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        public ICommand Command { get; set; }
        public System.Windows.Input.InputGesture _InputGesture;
        public InputGesture InputGesture
        {
            get { return _InputGesture; }
            set
            {
                _InputGesture = value;
                // The notification names InputGestureText rather than InputGesture, because the
                // bound text is derived from the gesture and has to be re-read when the gesture
                // changes.
                OnPropertyChanged("InputGestureText");
            }
        }

        /// <summary>
        /// Only a KeyGesture produces text, and the text is just the key name with no modifiers.
        /// For example, Key.F2 gives "F2", and a null or non-key gesture gives an empty string.
        /// </summary>
        public string InputGestureText
        {
            get
            {
                // 檢查
                if (InputGesture is KeyGesture keyGesture)
                {
                    return Convert.ToString(keyGesture.Key);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// Images per state; this is the dictionary shape QuanenoButton.ImageSource expects.
        /// </summary>
        public Dictionary<ImageStateType, BitmapImage> Images { get; set; }
        #endregion
        #region 事件
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
