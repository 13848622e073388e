/*
 * Describes one menu or toolbar entry: its title, two tooltips, command and keyboard gesture. It
 * raises property-change notifications, so bound menus refresh when the texts are localized again.
 * The title is stored in the inherited option Value rather than in a field of its own.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.Audio.Gui.Collection;

namespace Quaneno.Audio.Gui.Core
{
    public class ContextMenuItem : BaseOption<String>
    {
        private String _toolTip;
        private String _toolBarToolTip;
        private ICommand _command;
        public InputGesture _inputGesture;
        public ContextMenuItem()
            : base(String.Empty,false,String.Empty)
        {
        }

        public String Title
        {
            get
            {
                return this.Value;
            }
            set
            {
                // The equality check avoids a notification, and a needless UI refresh, when the
                // same text is assigned again.
                if (this.Value == value) return;
                this.Value = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public String ToolTip
        {
            get
            {
                return this._toolTip;
            }
            set
            {
                if (this._toolTip == value) return;
                this._toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        public String ToolBarToolTip
        {
            get
            {
                return this._toolBarToolTip;
            }
            set
            {
                if (this._toolBarToolTip == value) return;
                this._toolBarToolTip = value;
                OnPropertyChanged(nameof(ToolBarToolTip));
            }
        }
        /// <summary>
        /// This is an auto-property without notification, so a change after binding does not reach
        /// controls already bound to it.
        /// </summary>
        public Visibility Visibility { get; set; }

        public ICommand Command
        {
            get
            {
                return _command;
            }
            set
            {
                if (_command == value) return;
                _command = value;
                OnPropertyChanged(nameof(Command));
            }
        }
        public Object CommandParameter { get; set; }

        public InputGesture InputGesture
        {
            get
            {
                return _inputGesture;
            }
            set
            {
                if (_inputGesture == value) return;
                _inputGesture = value;
                OnPropertyChanged(nameof(InputGesture));
            }
        }

        public String InputGestureText
        {
            get
            {
                // Only a KeyGesture yields text, and only its key name without modifiers: Ctrl+S
                // gives "S", while a mouse gesture or null gives an empty string.
                return !(InputGesture is KeyGesture)
                    ? String.Empty
                    : Convert.ToString(((KeyGesture)InputGesture).Key);
            }
        }
    }
}
