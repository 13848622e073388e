/*
 * Holds one bindable context menu or toolbar entry: its title, tooltips, command and keyboard
 * gesture. The title is stored in the inherited Value. Each notifying setter raises a change only
 * when the new value differs. Visibility and CommandParameter are plain auto-properties that raise
 * no notification.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Core
{
	/// <summary>
	/// ContextMenuItem
	/// </summary>
	public class ContextMenuItem : BaseOption<String>
	{
		private String _toolTip;
		private String _toolBarToolTip;
		private ICommand _command;
		public InputGesture _inputGesture;

		public ContextMenuItem()
			:base(String.Empty, false, string.Empty)
		{
		}

		public String Title
		{
			get { return Value; }
			set
			{
				if (Value != value)
				{
					Value = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public String ToolTip
		{
			get { return _toolTip; }
			set
			{
				if (_toolTip != value)
				{
					_toolTip = value;
					OnPropertyChanged("ToolTip");
				}
			}
		}

		public String ToolBarToolTip
		{
			get { return _toolBarToolTip; }
			set
			{
				if (_toolBarToolTip != value)
				{
					_toolBarToolTip = value;
					OnPropertyChanged("ToolBarToolTip");
				}
			}
		}

		public Visibility Visibility
		{
			get;
			set;
		}

		public ICommand Command
		{
			get { return _command; }
			set
			{
				if (_command != value)
				{
					_command = value;
					OnPropertyChanged("Command");
				}
			}
		}

		public Object CommandParameter
		{
			get;
			set;
		}

		public InputGesture InputGesture
		{
			get { return _inputGesture; }
			set
			{
				if (_inputGesture != value)
				{
					_inputGesture = value;
					OnPropertyChanged("InputGesture");
				}
			}
		}

		public String InputGestureText
		{
			// Shows only the key of a KeyGesture, without modifiers; any other or null gesture
			// gives an empty string. Setting InputGesture raises no change for this property.
			get
			{
				if (InputGesture is KeyGesture)
				{
					return Convert.ToString(((KeyGesture)InputGesture).Key);
				}
				return string.Empty;
			}
		}
	}
}
