/*
 * Bindable holder for one frame-time setting: a title, a unit count, a FrameTime value and a text
 * brush, each raising change notification only when the new value differs from the stored one.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QFile;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.TouchKey
{
	class FrameTimeViewModel : ViewModelBase
	{
		int _singleUnit;
		public int SingleUnit
		{
			get { return _singleUnit; }
			set
			{
				if (_singleUnit != value)
				{
					_singleUnit = value;
					RaisePropertyChanged(nameof(SingleUnit));
				}
			}
		}

		string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				if (_title != value)
				{
					_title = value;
					RaisePropertyChanged(nameof(Title));
				}
			}
		}

		FrameTime _value;
		public FrameTime Value
		{
			get { return _value; }
			set
			{
				if (_value != value)
				{
					_value = value;
					RaisePropertyChanged(nameof(Value));
				}
			}
		}

		/// <summary>
		/// Starts as the system control text brush, so the text matches other controls until a
		/// caller sets another brush.
		/// </summary>
		Brush _foregroundColor = SystemColors.ControlTextBrush;
		public Brush ForegroundColor
		{
			get { return _foregroundColor; }
			set
			{
				if (_foregroundColor != value)
				{
					_foregroundColor = value;
					RaisePropertyChanged(nameof(ForegroundColor));
				}

			}
		}
	}
}
