/*
 * Bindable description of a single menu entry: title, two tooltips, command, parameter, visibility
 * and keyboard gesture. The title is stored in the inherited option Value. The Title, ToolTip,
 * ToolBarToolTip, Command and InputGesture setters raise PropertyChanged only when the new value
 * differs from the stored one. InputGestureText derives the shortcut label shown next to the entry
 * from InputGesture.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Core
{
    public class ContextMenuItem : BaseOption<string>
    {
        private string _toolTip;
        private string _toolBarToolTip;
        private ICommand _command;
        public InputGesture _inputGesture;

        /// <summary>
        /// A new item starts with an empty title.
        /// </summary>
        public ContextMenuItem() : base(string.Empty, false, string.Empty)
        {

        }

        public string Title
        {
            // Title reads and writes the inherited Value. Its setter also raises a change for the
            // name "Title", so bindings to Title update.
            get => Value;
            set
            {
                if (Value != value)
                {
                    Value = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string ToolTip
        {
            get => _toolTip;
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        public string ToolBarToolTip
        {
            get => _toolBarToolTip;
            set
            {
                if (_toolBarToolTip != value)
                {
                    _toolBarToolTip = value;
                    OnPropertyChanged("ToolBarToolTip");
                }
            }
        }

        /// <summary>
        /// Visibility and CommandParameter are plain auto-properties with no change notification,
        /// so changing them after a binding has read them does not update the binding.
        /// </summary>
        public Visibility Visibility { get; set; }

        public ICommand Command
        {
            get => _command;
            set
            {
                if (_command != value)
                {
                    _command = value;
                    OnPropertyChanged("Command");
                }
            }
        }

        public object CommandParameter { get; set; }

        public InputGesture InputGesture
        {
            get => _inputGesture;
            set
            {
                if (_inputGesture != value)
                {
                    _inputGesture = value;
                    OnPropertyChanged("InputGesture");
                }
            }
        }

        /// <summary>
        /// Only a KeyGesture produces text: its DisplayString if that is set, otherwise the key's
        /// name. A gesture on Key.F5 with an empty display string gives "F5". A null gesture or
        /// another gesture type gives an empty string. No change notification is raised for this
        /// property when InputGesture changes.
        /// </summary>
        public String InputGestureText
        {
            get
            {
                if (InputGesture is KeyGesture key_gesture)
                {
                    if (string.IsNullOrEmpty(key_gesture.DisplayString))
                    {
                        return Convert.ToString(key_gesture.Key);
                    }
                    return key_gesture.DisplayString;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
