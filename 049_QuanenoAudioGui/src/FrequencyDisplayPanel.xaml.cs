/*
 * Builds a spectrum display entirely in code: a black plot area, a dB ruler on the right, and
 * either a linear or a logarithmic frequency ruler below, each with matching grid lines, plus the
 * spectrum polyline. Each visual piece is a UserControl whose Content comes from a MultiBinding
 * converter. The converter is fed by a size holder, which SizeChanged keeps current, and by
 * ruler-property objects shared between pieces, so a resize or ruler change redraws every piece
 * bound to it. Setting SampleRate rebuilds the tick lists of both frequency rulers. LinearView
 * picks which ruler/grid pair is visible, and MinimumVerticalRuler switches the dB range. Moving
 * the pointer over the plot sets Hertz and an interpolated Decibel; leaving it resets them to -1
 * and 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Audio.Gui.Command;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Gui.Wpf;

namespace Quaneno.Audio.Gui
{
	/// <summary>
	/// The whole visual tree is created in the constructor and assigned to Content; no markup is
	/// loaded.
	/// </summary>
	public class FrequencyDisplayPanel : NotifyUserControl
	{
		/// <summary>
		/// Tick values and offsets for the logarithmic frequency ruler, shared by its ruler, its
		/// grid lines and the polyline converter.
		/// </summary>
		private readonly NonLinear_RulerProperties _synthesizeLogHRulerProperties;
		private readonly NonLinear_RulerProperties _synthesizeLinearHRulerProperties;
		/// <summary>
		/// dB ruler settings shared by the vertical ruler, the horizontal grid lines and the
		/// polyline. Any DisplayValue change re-runs all three bindings.
		/// </summary>
		private readonly Linear_RulerProperties _synthesizeVRulerProperties;

		/// <summary>
		/// Changing this flag immediately resets the dB range through ChangeVRuler.
		/// </summary>
		public static DependencyProperty MinimumVerticalRulerProperty = DependencyProperty.Register(nameof(MinimumVerticalRuler), typeof(bool), typeof(FrequencyDisplayPanel), new PropertyMetadata(false, (o, args) => (o as FrequencyDisplayPanel)?.ChangeVRuler((bool)args.NewValue)));
		/// <summary>
		/// True shows the linear frequency ruler and grid, false the logarithmic pair; the polyline
		/// converter also receives this flag.
		/// </summary>
		public static DependencyProperty LinearViewProperty = DependencyProperty.Register(nameof(LinearView), typeof(bool), typeof(FrequencyDisplayPanel), new PropertyMetadata(true));
		/// <summary>
		/// -1 is the "pointer not over the plot" value; the mouse handlers write it back whenever
		/// no reading is available.
		/// </summary>
		public static DependencyProperty HertzProperty = DependencyProperty.Register(nameof(Hertz), typeof(double), typeof(FrequencyDisplayPanel), new PropertyMetadata(-1.0d));
		public static DependencyProperty DecibelProperty = DependencyProperty.Register(nameof(Decibel), typeof(double), typeof(FrequencyDisplayPanel), new PropertyMetadata(1.0d));
		/// <summary>
		/// Rebuilds the tick lists of both frequency rulers from the Nyquist frequency. Setting
		/// ValueScales.Value re-runs the ruler and grid-line bindings that observe it.
		/// </summary>
		public static DependencyProperty SampleRateProperty = DependencyProperty.Register(nameof(SampleRate), typeof(int), typeof(FrequencyDisplayPanel), new PropertyMetadata(0, (d, e) => {
			if (d is FrequencyDisplayPanel o)
			{
				// Half the sample rate is the highest frequency the spectrum covers. For example,
				// 48000 gives 24000.
				var maxValue = (int)e.NewValue / 2;

				// Picks a linear tick spacing from the top frequency. With 24000 the ">10000"
				// branch gives 2000. At 10 or below the spacing stays 1, but the loop then adds
				// nothing, so the list ends up empty.
				var interval = 1;

				if (maxValue > 1000000) interval = 1000000; //1M Hertz
				else if (maxValue > 100000) interval = 100000;  //100k Hertz
				else if (maxValue > 10000) interval = 2000; //10k Hertz
				else if (maxValue > 7000) interval = 1000; //7k Hertz
				else if (maxValue >= 3000) interval = 500; //3000 Hertz
				else if (maxValue > 1000) interval = 200; //1000 Hertz
				else if (maxValue > 10) interval = (maxValue / 10);

				// A fresh collection is built each time rather than cleaning the old one, so the
				// bound converters see a new Value.
				var valueScales = new System.Collections.ObjectModel.ObservableCollection<int>();
				for (int i = 0; i < maxValue; i += interval)
				{
					// Ticks below 10 Hz are skipped because both rulers start at 10 Hz.
					if (i < 10) continue;

					valueScales.Add(i);
				}

				// Forces 10 Hz as the first tick. For 24000 this gives 10, 2000, 4000, … 22000.
				if (valueScales.Count > 0 && valueScales[0] != 10) valueScales.Insert(0, 10);
				// Appends the exact top frequency when the stepping stopped short. For 24000, the
				// list ends …, 22000, 24000. A single-entry list gets no end tick.
				if (valueScales.Count > 1 && valueScales[valueScales.Count - 1] != maxValue) valueScales.Add(maxValue);

				o._synthesizeLinearHRulerProperties.ValueScales.Value = valueScales;

				// The log ruler starts stepping by 10 Hz; the inner loop below widens the step as
				// i grows.
				interval = 10;
				var logValueScales = new System.Collections.ObjectModel.ObservableCollection<int>();
				for (int i = 0; i < maxValue; i += interval)
				{
					if (i < 10) continue;

					logValueScales.Add(i);

					// When the first tick above 10000 is added, 10000 is slotted in just before
					// it. The All check keeps this insert to a single time.
					if (i > 10000) if (logValueScales.All(data => data != 10000)) logValueScales.Insert(logValueScales.Count - 1, 10000);

					// Walks thresholds 8000, 4000, 2000, 1000, 400, 200, 100, 40, 20 and takes the
					// first one that i has reached as the next step. Below 20 the step stays
					// unchanged. Traced from 10 this yields 10, 20, 40, 70, 100, 200, 400, 700,
					// 1000, 2000, 4000, 8000, then 10000 and 16000.
					for (int removeInterval = 8000; removeInterval >= 20; removeInterval = removeInterval == 1000 ? 400 : removeInterval == 100 ? 40 : removeInterval / 2)
					{
						if (i < removeInterval) continue;

						// At the 400 and 40 thresholds the step is 300 and 30. That is why 400 is
						// followed by 700 and 1000, and 40 by 70 and 100.
						if (removeInterval == 400) interval = 300;
						else if (removeInterval == 40) interval = 30;
						else interval = removeInterval;

						break;
					}
				}

				// Same first/last rules as the linear list. For 24000 the list gains 24000 after
				// 16000.
				if (logValueScales.Count > 0 && logValueScales[0] != 10) logValueScales.Insert(0, 10);
				if (logValueScales.Count > 1 && logValueScales[logValueScales.Count - 1] != maxValue) logValueScales.Add(maxValue);

				o._synthesizeLogHRulerProperties.ValueScales.Value = logValueScales;
			}
		}));
		public static DependencyProperty ScanProperty = DependencyProperty.Register(nameof(Scan), typeof(bool), typeof(FrequencyDisplayPanel), new PropertyMetadata(false));
		/// <summary>
		/// The default is a 1024-element array of zeros until a spectrum is assigned.
		/// </summary>
		internal static DependencyProperty DisplaySpectrumProperty = DependencyProperty.Register(nameof(DisplaySpectrum), typeof(double[]), typeof(FrequencyDisplayPanel), new PropertyMetadata(new double[1024]));

		public bool MinimumVerticalRuler
		{
			get => (bool)GetValue(MinimumVerticalRulerProperty);
			set => SetValue(MinimumVerticalRulerProperty, value);
		}

		public bool LinearView
		{
			get => (bool)GetValue(LinearViewProperty);
			set => SetValue(LinearViewProperty, value);
		}

		public double Hertz
		{
			get => (double)GetValue(HertzProperty);
			set => SetValue(HertzProperty, value);
		}

		public double Decibel
		{
			get => (double)GetValue(DecibelProperty);
			set => SetValue(DecibelProperty, value);
		}

		public int SampleRate
		{
			get => (int)GetValue(SampleRateProperty);
			set => SetValue(SampleRateProperty, value);
		}

		public bool Scan
		{
			get => (bool)GetValue(ScanProperty);
			set => SetValue(ScanProperty, value);
		}

		public double[] DisplaySpectrum
		{
			get => (double[])GetValue(DisplaySpectrumProperty);
			set => SetValue(DisplaySpectrumProperty, value);
		}

		/// <summary>
		/// Sets the dB ruler range and resets the view to its top. Called when the flag changes and
		/// on every resize of the vertical ruler.
		/// </summary>
		private void ChangeVRuler(bool minimumVerticalRuler)
		{
			// The compact range is -15..+15 dB in 3 dB steps (Range 30); the full range is
			// -108..+12 dB in 12 dB steps (Range 120).
			_synthesizeVRulerProperties.Maximum = minimumVerticalRuler ? 15 : 12;
			_synthesizeVRulerProperties.Minimum = minimumVerticalRuler ? -15 : -108;
			_synthesizeVRulerProperties.Range = _synthesizeVRulerProperties.Maximum - _synthesizeVRulerProperties.Minimum;
			_synthesizeVRulerProperties.Incremental = minimumVerticalRuler ? 3 : 12;

			// Assigning an unchanged DisplayValue would not change it, so OnDisplayValueChanged is
			// called instead. This way the bound ruler, grid and polyline still pick up the new
			// range.
			if (_synthesizeVRulerProperties.DisplayValue != _synthesizeVRulerProperties.Maximum) _synthesizeVRulerProperties.DisplayValue = _synthesizeVRulerProperties.Maximum;
			else _synthesizeVRulerProperties.OnDisplayValueChanged();
		}

		public FrequencyDisplayPanel()
		{
			#region 초기화
			// The layout has four columns (8 px margin, plot, 2 px gap, 38 px dB ruler) and four
			// rows (24 px top, plot, 2 px gap, 25 px frequency ruler).
			var grid = new Grid
			{
				Background = Brushes.Gray,
				ColumnDefinitions =
				{
					new ColumnDefinition{Width=new GridLength(8.0d)},
					new ColumnDefinition(),
					new ColumnDefinition{Width=new GridLength(2.0d)},
					new ColumnDefinition{Width=new GridLength(38.0d)},
				},
				RowDefinitions =
				{
					new RowDefinition{Height=new GridLength(24.0d)},
					new RowDefinition{Height=new GridLength(1,GridUnitType.Star)},
					new RowDefinition{Height=new GridLength(2.0d)},
					new RowDefinition{Height=new GridLength(25.0d)},
				},
			};

			// Holds the ruler control's current size. It starts at Size.Empty and is updated from
			// SizeChanged, and the content binding reads its Value.
			var synthesizeLinearHRulerSize = new BaseOption<Size>(Size.Empty, true);

			_synthesizeLinearHRulerProperties = new NonLinear_RulerProperties
			{
				StartOffset = 6,
				EndOffset = 7,
				ValueScales = { Value = new System.Collections.ObjectModel.ObservableCollection<int>() },
			};

			var synthesizeLinearHRuler = new UserControl();
			Grid.SetColumn(synthesizeLinearHRuler, 1);
			Grid.SetRow(synthesizeLinearHRuler, 3);
			// Feeding the size into the holder is what makes the ruler redraw after layout and
			// resizes.
			synthesizeLinearHRuler.SizeChanged += (sender, e) =>
			{
				synthesizeLinearHRulerSize.Value = e.NewSize;
			};
			// The ruler content is regenerated whenever its size or its tick list changes.
			synthesizeLinearHRuler.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFFTLinearHRulerContent(_synthesizeLinearHRulerProperties),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeLinearHRulerSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=_synthesizeLinearHRulerProperties.ValueScales,
						Mode=BindingMode.OneWay
					}
				}
			});
			// The linear ruler is visible only while LinearView is true.
			synthesizeLinearHRuler.SetBinding(VisibilityProperty, new Binding
			{
				Converter = new System.Windows.Controls.BooleanToVisibilityConverter(),
				Source = this,
				Path = new PropertyPath(nameof(LinearView)),
			});
			grid.Children.Add(synthesizeLinearHRuler);

			var synthesizeLogHRulerSize = new BaseOption<Size>(Size.Empty, true);

			_synthesizeLogHRulerProperties = new NonLinear_RulerProperties
			{
				StartOffset = 6,
				EndOffset = 7,
				ValueScales = { Value = new System.Collections.ObjectModel.ObservableCollection<int>() },
			};

			var synthesizeLogHRuler = new UserControl();
			Grid.SetColumn(synthesizeLogHRuler, 1);
			Grid.SetRow(synthesizeLogHRuler, 3);
			synthesizeLogHRuler.SizeChanged += (sender, e) =>
			{
				synthesizeLogHRulerSize.Value = e.NewSize;
			};
			synthesizeLogHRuler.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFFTLogHRulerContent(_synthesizeLogHRulerProperties),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeLogHRulerSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=_synthesizeLogHRulerProperties.ValueScales,
						Mode=BindingMode.OneWay
					}
				}
			});
			// A reversed converter makes the log ruler visible only when LinearView is false. It
			// shares grid cell (row 3, column 1) with the linear ruler.
			synthesizeLogHRuler.SetBinding(VisibilityProperty, new Binding
			{
				Converter = new QuanenoBooleanToVisibilityConverter{ IsReversed=true },
				Source = this,
				Path = new PropertyPath(nameof(LinearView)),
			});
			grid.Children.Add(synthesizeLogHRuler);

			var synthesizeVRulerSize = new BaseOption<Size>(Size.Empty, true);

			// These Minimum and Maximum values hold only until the first SizeChanged below calls
			// ChangeVRuler.
			_synthesizeVRulerProperties = new Linear_RulerProperties
			{
				StartOffset = 6,
				EndOffset = 7,
				Minimum = 0,
				Maximum = 100,
			};

			var result = new UserControl();
			Grid.SetColumn(result, 3);
			Grid.SetRow(result, 1);
			// Each resize also resets the dB range and scrolls DisplayValue back to Maximum.
			result.SizeChanged += (sender, e) =>
			{
				synthesizeVRulerSize.Value = e.NewSize;
				ChangeVRuler(MinimumVerticalRuler);
			};
			// The dB ruler redraws on resize or when DisplayValue changes, with "dB" given to the
			// converter as its unit text.
			result.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFrequencyAnalysisVRulerContent(_synthesizeVRulerProperties,"dB"),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeVRulerSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(Linear_RulerProperties.DisplayValue)),
						Source=_synthesizeVRulerProperties,
						Mode=BindingMode.OneWay
					}
				}
			});

			// Wheel, move, down and up events on the dB ruler are passed to commands built over
			// the ruler and its properties, each gated by CanExecute. Any DisplayValue change they
			// make redraws everything bound to it.
			var changeCommand = new FilterMouseWheelCommand(result,_synthesizeVRulerProperties);

			result.MouseWheel += (sender, e) =>
			{
				if (changeCommand.CanExecute(e)) changeCommand.Execute(e);
			};

			var changeCommand2 = new FilterMouseMoveCommand(result, _synthesizeVRulerProperties);
			
			result.MouseMove += (sender, e) =>
			{
				if (changeCommand2.CanExecute(e)) changeCommand2.Execute(e);
			};

			var changeCommand3 = new FilterMouseDownCommand(result, _synthesizeVRulerProperties);

			result.MouseDown += (sender, e) =>
			{
				if (changeCommand3.CanExecute(e)) changeCommand3.Execute(e);
			};

			var changeCommand4 = new FilterMouseUpCommand(result, _synthesizeVRulerProperties);

			result.MouseUp += (sender, e) =>
			{
				if (changeCommand4.CanExecute(e)) changeCommand4.Execute(e);
			};

			grid.Children.Add(result);

			// Added before the overlays in the same cell, so it paints underneath the grid lines
			// and spectrum.
			var background = new UserControl
			{
				Background=Brushes.Black,
			};
			Grid.SetColumn(background, 1);
			Grid.SetRow(background, 1);
			grid.Children.Add(background);

			var synthesizeVLineContentSize = new BaseOption<Size>(Size.Empty, true);

			// The horizontal dB grid lines follow the vertical ruler's range and DisplayValue.
			var synthesizeVLineContent = new UserControl
			{
				Background = Brushes.Transparent,
			};
			synthesizeVLineContent.SizeChanged += (sender, e) =>
			{
				synthesizeVLineContentSize.Value = e.NewSize;
			};
			Grid.SetColumn(synthesizeVLineContent, 1);
			Grid.SetRow(synthesizeVLineContent, 1);
			synthesizeVLineContent.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFrequencyAnalysisVLineContent(_synthesizeVRulerProperties, new SolidColorBrush(DependencyFactory.StringToColor("#FF353535"))),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeVLineContentSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(Linear_RulerProperties.DisplayValue)),
						Source=_synthesizeVRulerProperties,
						Mode=BindingMode.OneWay
					}
				}
			});
			grid.Children.Add(synthesizeVLineContent);

			var synthesizeLinearHLineContentSize = new BaseOption<Size>(Size.Empty, true);

			var synthesizeLinearHLineContent = new UserControl
			{
				Background = Brushes.Transparent,
			};
			synthesizeLinearHLineContent.SizeChanged += (sender, e) =>
			{
				synthesizeLinearHLineContentSize.Value = e.NewSize;
			};
			Grid.SetColumn(synthesizeLinearHLineContent, 1);
			Grid.SetRow(synthesizeLinearHLineContent, 1);
			// The vertical frequency grid lines share the tick list with the linear ruler, and
			// their visibility matches it.
			synthesizeLinearHLineContent.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFFTLinearHLineContent(_synthesizeLinearHRulerProperties),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeLinearHLineContentSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=_synthesizeLinearHRulerProperties.ValueScales,
						Mode=BindingMode.OneWay
					}
				}
			});
			synthesizeLinearHLineContent.SetBinding(VisibilityProperty, new Binding
			{
				Converter = new System.Windows.Controls.BooleanToVisibilityConverter(),
				Source = this,
				Path = new PropertyPath(nameof(LinearView)),
			});
			grid.Children.Add(synthesizeLinearHLineContent);

			var synthesizeLogHLineContentSize = new BaseOption<Size>(Size.Empty, true);

			var synthesizeLogHLineContent = new UserControl
			{
				Background = Brushes.Transparent,
			};
			synthesizeLogHLineContent.SizeChanged += (sender, e) =>
			{
				synthesizeLogHLineContentSize.Value = e.NewSize;
			};
			Grid.SetColumn(synthesizeLogHLineContent, 1);
			Grid.SetRow(synthesizeLogHLineContent, 1);
			synthesizeLogHLineContent.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFFTLogrHLineContent(_synthesizeLogHRulerProperties),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizeLogHLineContentSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=_synthesizeLogHRulerProperties.ValueScales,
						Mode=BindingMode.OneWay
					}
				}
			});
			synthesizeLogHLineContent.SetBinding(VisibilityProperty, new Binding
			{
				Converter = new QuanenoBooleanToVisibilityConverter{ IsReversed=true },
				Source = this,
				Path = new PropertyPath(nameof(LinearView)),
			});
			grid.Children.Add(synthesizeLogHLineContent);

			// The polyline layer is added last and has a Transparent background. It therefore sits
			// on top and receives mouse events over the whole plot area.
			var synthesizePolylineContentSize = new BaseOption<Size>(Size.Empty, true);

			var synthesizePolylineContent = new UserControl
			{
				Background = Brushes.Transparent,
			};
			synthesizePolylineContent.SizeChanged += (sender, e) =>
			{
				synthesizePolylineContentSize.Value = e.NewSize;
			};
			Grid.SetColumn(synthesizePolylineContent, 1);
			Grid.SetRow(synthesizePolylineContent, 1);
			// Turns the pointer position into a frequency, then reads the spectrum level at that
			// frequency.
			synthesizePolylineContent.MouseMove += (sender, args) =>
			{
				var pointer = args.GetPosition(synthesizePolylineContent);
				bool freqAnalysis = false;
				// The point must lie inside the plot minus the ruler offsets. Y uses the dB
				// ruler's EndOffset at the top and StartOffset at the bottom. Rounding to 4
				// decimals keeps pixel-edge noise from flipping the test.
				if (Math.Round(pointer.X - _synthesizeLinearHRulerProperties.StartOffset, 4) >= 0)
				{
					if (Math.Round((synthesizePolylineContentSize.Value.Width - _synthesizeLinearHRulerProperties.EndOffset) - pointer.X, 4) >= 0)
					{
						if (Math.Round(pointer.Y - _synthesizeVRulerProperties.EndOffset, 4) >= 0)
						{
							if (Math.Round((synthesizePolylineContentSize.Value.Height - _synthesizeVRulerProperties.StartOffset) - pointer.Y, 4) >= 0)
							{
								freqAnalysis = true;
								if (LinearView)
								{
									// Linear mapping from the plot width onto Minimum..Maximum.
									// For example, with 500 px usable width, 250 px in, and a
									// 10..24000 range, this gives 250/500·23990+10 = 12005 Hz.
									Hertz = ((pointer.X - _synthesizeLinearHRulerProperties.StartOffset) / (synthesizePolylineContentSize.Value.Width - _synthesizeLinearHRulerProperties.TotalOffset) * (_synthesizeLinearHRulerProperties.Maximum - _synthesizeLinearHRulerProperties.Minimum)) + _synthesizeLinearHRulerProperties.Minimum;
								}
								else
								{
									// Logarithmic mapping: the left edge is 10 Hz and the right
									// edge is Maximum. With Maximum 24000, halfway gives
									// 10·10^(0.5·log10 2400) ≈ 490 Hz.
									Hertz = Math.Pow(10,(((pointer.X - _synthesizeLogHRulerProperties.StartOffset) * Math.Log10(_synthesizeLogHRulerProperties.Maximum/10d)) / (synthesizePolylineContentSize.Value.Width - _synthesizeLogHRulerProperties.TotalOffset)))*10;
									// Rounding in the bounds test can let x sit a hair left of
									// StartOffset, which would give slightly under 10 Hz, so the
									// value is clamped.
									Hertz = Hertz < 10 ? 10 : Hertz;
								}
							}
						}
					}
				}

				// Writes back the same "no reading" values as the defaults and MouseLeave.
				if (freqAnalysis is false)
				{
					Hertz = -1.0f;
					Decibel = 1.0f;
					return;
				}
				
				// Spectrum entries are evenly spaced from 0 Hz (index 0) up to SampleRate/2 (last
				// index). The loop finds the segment containing Hertz. There is no break, so on a
				// shared boundary the later segment wins; if nothing matches, Decibel keeps its
				// previous value.
				for (int i = 0; i < DisplaySpectrum.Length - 1; i++)
				{
					if (LinearView)
					{
						// At 48000 Hz with 1024 entries, each segment spans 24000/1023 ≈ 23.46 Hz.
						// 100 Hz falls in segment 4 (93.84..117.30), and Decibel becomes D[4] +
						// (D[5]−D[4])·(100−93.84)/23.46.
						var startFrequency = (i * (SampleRate / 2d) / (DisplaySpectrum.Length - 1));
						var endFrequency = ((i + 1) * (SampleRate / 2d) / (DisplaySpectrum.Length - 1));

						if (startFrequency <= Hertz && Hertz <= endFrequency)
						{
							var slope = (DisplaySpectrum[i + 1] - DisplaySpectrum[i]) / (endFrequency - startFrequency);
							Decibel =  slope * (Hertz - startFrequency) + DisplaySpectrum[i];
						}
					}
					else
					{
						// In the log view, segment bounds are log10(f/10). Segment 0 starts at
						// log10(1) = 0, i.e. 10 Hz, instead of log10 of 0 Hz.
						var startFrequency = (i == 0 ? Math.Log10(1) : Math.Log10(i * (SampleRate / 2d) / (DisplaySpectrum.Length - 1) / 10));
						var endFrequency = Math.Log10((i + 1) * (SampleRate / 2d) / (DisplaySpectrum.Length - 1) / 10);
						var frequency = Math.Log10(Hertz/10);

						if (startFrequency <= frequency && frequency <= endFrequency)
						{
							var prevAmp = DisplaySpectrum[i];
							// For the first segment, the 0 Hz value is replaced by the level
							// extrapolated along the first bin's slope to 10 Hz. This gives the
							// interpolation a start point matching the 10 Hz lower bound.
							if (i == 0)
							{
								var slope2 = (DisplaySpectrum[1] - DisplaySpectrum[0]) / ((SampleRate / 2d) / (DisplaySpectrum.Length - 1) - 0.0d);
								prevAmp = slope2 * 10.0d + DisplaySpectrum[0];
							}
							// Interpolation runs along log-frequency, matching the log ruler. At
							// 48000/1024, 1000 Hz sits 0.628 of the way from bin 42 (985.3 Hz) to
							// bin 43 (1008.8 Hz).
							var slope = (DisplaySpectrum[(i + 1)] - prevAmp) / (endFrequency - startFrequency);


							Decibel = slope * (frequency - startFrequency) + prevAmp;
						}
					}
				}
			};
			// Leaving the plot clears the reading, since MouseMove no longer fires outside it.
			synthesizePolylineContent.MouseLeave += (sender, args) =>
			{
				Hertz = -1.0f;
				Decibel = 1.0f;
			};
			// The spectrum is redrawn on a new DisplaySpectrum, a resize, a view switch, a new
			// SampleRate or a DisplayValue change. The converter receives all three ruler settings
			// so it can place points on whichever frequency scale is active.
			synthesizePolylineContent.SetBinding(ContentProperty, new MultiBinding
			{
				Mode = BindingMode.OneWay,
				Converter = new GenerateSynthesizeFrequencyAnalysisPolylineContent(_synthesizeLinearHRulerProperties,_synthesizeLogHRulerProperties, _synthesizeVRulerProperties),
				Bindings =
				{
					new Binding{
						Path=new PropertyPath(nameof(DisplaySpectrum)),
						Source=this,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(BaseOption<double>.Value)),
						Source=synthesizePolylineContentSize,
						Mode=BindingMode.OneWay
					},
					new Binding
					{
						Path=new PropertyPath(nameof(LinearView)),
						Source=this,
						Mode=BindingMode.OneWay
					},
					new Binding{
						Path=new PropertyPath(nameof(SampleRate)),
						Source=this,
						Mode=BindingMode.OneWay
					},
					new Binding{
						Path=new PropertyPath(nameof(Linear_RulerProperties.DisplayValue)),
						Source=_synthesizeVRulerProperties,
						Mode=BindingMode.OneWay
					}
				}
			});
			grid.Children.Add(synthesizePolylineContent);

			Content = grid;
			#endregion
		}
	}
}
