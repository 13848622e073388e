/*
 * A calibration settings control exposes a header, a set of time choices, the chosen time, an
 * enable flag and software-reset flags as dependency properties. SelectedTime, EnableCalibrate and
 * SoftwareReset bind two-way by default, so changes made inside the control flow back to the bound
 * source. EnableCalibrate sets IsEnabled on the time and software-reset group boxes. It does this
 * from its change callback and also once in the constructor, after InitializeComponent has created
 * those elements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Quaneno.QCode.Wpf.View.TouchKey
{
	/// <summary>
	/// CalibrateTime.xaml 的互動邏輯
	/// </summary>
	public partial class CalibrateTime : UserControl
	{
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(string), typeof(CalibrateTime), new PropertyMetadata(null));
		public string Header
		{
			get => (string)GetValue(HeaderProperty);
			set => SetValue(HeaderProperty, value);
		}
		/// <summary>
		/// Times supplies the selectable values and defaults to null.
		/// </summary>
		public static readonly DependencyProperty TimesProperty = DependencyProperty.Register(nameof(Times), typeof(IEnumerable<double>), typeof(CalibrateTime), new PropertyMetadata(null));
		public IEnumerable<double> Times
		{
			get => (IEnumerable<double>)GetValue(TimesProperty);
			set => SetValue(TimesProperty, value);
		}
		/// <summary>
		/// The default is written as 0.0 because a dependency property's default must match the
		/// property type exactly; an int 0 would fail at registration.
		/// </summary>
		public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(nameof(SelectedTime), typeof(double), typeof(CalibrateTime), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public double SelectedTime
		{
			get => (double)GetValue(SelectedTimeProperty);
			set => SetValue(SelectedTimeProperty, value);
		}
		/// <summary>
		/// The callback fires only on a change of value, so it does not run for the initial default
		/// of false.
		/// </summary>
		public static readonly DependencyProperty EnableCalibrateProperty = DependencyProperty.Register(nameof(EnableCalibrate), typeof(bool), typeof(CalibrateTime), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, EnableCalibrateCallBack));
		private static void EnableCalibrateCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			bool enabled = (bool)e.NewValue;
			(d as CalibrateTime).OnEnableCalibrate(enabled);
		}
		public bool EnableCalibrate
		{
			get => (bool)GetValue(EnableCalibrateProperty);
			set => SetValue(EnableCalibrateProperty, value);
		}

		/// <summary>
		/// SoftwareResetProperty is registered at the end of the class; the accessors only read it
		/// at run time, after all static fields are initialized.
		/// </summary>
		public bool SoftwareReset
		{
			get => (bool)GetValue(SoftwareResetProperty);
			set => SetValue(SoftwareResetProperty, value);
		}

		private void OnEnableCalibrate(bool enable)
		{
			TimeGroupBox.IsEnabled = enable;
			SwResetGroupBox.IsEnabled = enable;
		}

		public CalibrateTime()
		{
			InitializeComponent();
			// This applies the initial enable state that the callback misses; with the default of
			// false, both group boxes start disabled.
			OnEnableCalibrate(EnableCalibrate);
		}
		/// <summary>
		/// Nothing in this file reads CanSoftwareReset, and it binds one-way by default.
		/// </summary>
		public static readonly DependencyProperty CanSoftwareResetProperty = DependencyProperty.Register(nameof(CanSoftwareReset), typeof(bool), typeof(CalibrateTime), new PropertyMetadata(false));
		public bool CanSoftwareReset
		{
			get { return (bool)GetValue(CanSoftwareResetProperty); }
			set { SetValue(CanSoftwareResetProperty, value); }
		}

		public static readonly DependencyProperty SoftwareResetProperty = DependencyProperty.Register(nameof(SoftwareReset), typeof(bool), typeof(CalibrateTime), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
	}
}
