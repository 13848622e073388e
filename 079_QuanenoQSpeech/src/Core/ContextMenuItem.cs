/*
 * Describes one bindable menu or toolbar entry: title, two tooltips, enabled flag, command with
 * parameter and an input gesture. Title, tooltips and IsEnabled notify on change. InputGestureText
 * derives display text from the gesture each time it is read.
 */
using System.Windows;
using System.Windows.Input;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core {
    public class ContextMenuItem : NotifyData {
        public string Title {
            get { return _title; }
            set {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        public string ToolTip {
            get { return _toolTip; }
            set {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }
        public string ToolBarToolTip {
            get { return _toolBarToolTip; }
            set {
                _toolBarToolTip = value;
                OnPropertyChanged("ToolBarToolTip");
            }
        }
        /// <summary>
        /// Visibility, Command, CommandParameter and InputGesture are plain auto-properties that
        /// raise no notification, so bindings only pick up their values when they are first read.
        /// InputGestureText is not re-notified either.
        /// </summary>
        public Visibility Visibility { get; set; }
        public bool IsEnabled {
            get { return _isEnabled; }
            set {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public InputGesture InputGesture { get; set; }
        /// <summary>
        /// Only a KeyGesture produces text; null or any other gesture type gives an empty string.
        /// An empty DisplayString falls back to the Key's enum name, so Key.F5 shows as "F5"
        /// without modifiers.
        /// </summary>
        public string InputGestureText {
            get {
                var inputGestureText = InputGesture as KeyGesture;
                if (inputGestureText == null) {
                    return string.Empty;
                }
                return string.IsNullOrEmpty(inputGestureText.DisplayString) ? System.Convert.ToString(((KeyGesture) InputGesture).Key) : inputGestureText.DisplayString;
            }
        }
        private bool _isEnabled;
        private string _title;
        private string _toolTip;
        private string _toolBarToolTip;
    }
}
