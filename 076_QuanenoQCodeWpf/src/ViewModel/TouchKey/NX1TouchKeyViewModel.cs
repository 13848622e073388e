/*
 * Holds the NX1 touch-key timing settings, each an integer limited to a fixed set of choices with
 * a default inside that set. Setters silently ignore values outside the set and raise no change,
 * and the list properties give the view the same choices to display.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QFile;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.TouchKey
{
	class NX1TouchKeyViewModel : ViewModelBase
	{
		int _Sleep = 50;
		public int Sleep
		{
			get { return _Sleep; }
			set
			{
				if (_Sleep != value)
				{
					// Only 50, 100 and 500 are accepted; any other value leaves the setting as it
					// was.
					switch (value)
					{
						case 50:
						case 100:
						case 500:
							_Sleep = value;
							RaisePropertyChanged(nameof(Sleep));
							break;
					}
				}

			}
		}


		Debounce _Debounce = Debounce.THREE;
		public Debounce Debounce
		{
			get { return _Debounce; }
			set
			{
				if (_Debounce != value)
				{
					_Debounce = value;
					RaisePropertyChanged(nameof(Debounce));
				}
			}
		}

		/// <summary>
		/// Built once with eight values; the other choice lists are built on first read, and the
		/// same list is returned afterwards.
		/// </summary>
		public IList<int> AutoCalibrateNormalTimes { get; } = new List<int>()
		{ 1,2,3,4,5,6,7,8 };

		int _AutoCalibrateNormalTime = 2;
		public int AutoCalibrateNormalTime
		{
			get { return _AutoCalibrateNormalTime; }
			set
			{
				// Checked against the choice list, so the list also serves as the validation rule.
				if (_AutoCalibrateNormalTime != value && AutoCalibrateNormalTimes.Contains(value))
				{
					_AutoCalibrateNormalTime = value;
					RaisePropertyChanged(nameof(AutoCalibrateNormalTime));
				}
			}
		}

		IList<int> _AutoCalibrateSleepTimes;
		public IList<int> AutoCalibrateSleepTimes
		{
			get
			{
				if (_AutoCalibrateSleepTimes == null)
				{ 
					//REG:8 - 60 
					_AutoCalibrateSleepTimes = new List<int>();
					// 53 values; the default of 16 lies inside them.
					for (int i = 8; i <= 60; i++)
						_AutoCalibrateSleepTimes.Add(i);
				}
				return _AutoCalibrateSleepTimes;
			}
		}

		int _AutoCalibrateSleepTime = 16;
		public int AutoCalibrateSleepTime
		{
			get { return _AutoCalibrateSleepTime; }
			set
			{
				if (_AutoCalibrateSleepTime != value && AutoCalibrateSleepTimes.Contains(value))
				{
					_AutoCalibrateSleepTime = value;
					RaisePropertyChanged(nameof(AutoCalibrateSleepTime));
				}
			}
		}

		IList<int> _EnforceCalibrateTimes;
		public IList<int> EnforceCalibrateTimes
		{
			get
			{
				if (_EnforceCalibrateTimes == null)
				{
					//REG:4 - 120 
					_EnforceCalibrateTimes = new List<int>();
					// 117 values; the default of 40 lies inside them.
					for (int i = 4; i <= 120; i++)
						_EnforceCalibrateTimes.Add(i);
				}
				return _EnforceCalibrateTimes;
			}
		}

		int _EnforceCalibrateTime = 40;
		public int EnforceCalibrateTime
		{
			get { return _EnforceCalibrateTime; }
			set
			{
				if (_EnforceCalibrateTime != value && EnforceCalibrateTimes.Contains(value))
				{
					_EnforceCalibrateTime = value;
					RaisePropertyChanged(nameof(EnforceCalibrateTime));
				}
			}
		}


		IList<int> _IdelToSleepTimes;
		public IList<int> IdelToSleepTimes
		{
			get
			{
				if (_IdelToSleepTimes == null)
				{
					//REG:1 - 16 
					_IdelToSleepTimes = new List<int>();
					// 16 values; the default of 8 lies inside them.
					for (int i = 1; i <= 16; i++)
						_IdelToSleepTimes.Add(i);
				}
				return _IdelToSleepTimes;
			}
		}

		int _IdelToSleepTime = 8;
		public int IdelToSleepTime
		{
			get { return _IdelToSleepTime; }
			set
			{
				if (_IdelToSleepTime != value && IdelToSleepTimes.Contains(value))
				{
					_IdelToSleepTime = value;
					RaisePropertyChanged(nameof(IdelToSleepTime));
				}
			}
		}

		/// <summary>
		/// Plain auto-properties: unlike the settings above, they accept any value and raise no
		/// change notification.
		/// </summary>
		public bool EnabledWakeUp { get; set; } = true;
		public bool EnabledAutoCalibrateSleepTime { get; set; } = true;
	}
}
