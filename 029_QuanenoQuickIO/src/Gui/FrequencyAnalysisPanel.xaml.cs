/*
 * Builds a spectrum plot in code: a four-by-four grid whose centre cell stacks a black background,
 * grid-line overlays and a polyline layer, with a frequency ruler below it and a dB ruler to its
 * right. DisplaySpectrum comes from a multi-binding on FrequencyAnalysis, Scan and Selected, and
 * the polyline converter draws it using the layer size, LinearView and SampleRate. Each ruler and
 * overlay copies its size into a BaseOption<Size> on SizeChanged and binds that together with a
 * shared ruler's ValueScales.Value, so a resize or a new tick list rebuilds it. Changing
 * SampleRate rewrites the tick lists, and pointer movement writes Hertz and Decibel.
 */
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Hertz and Decibel are outputs, written only by the mouse handlers. The pair -1 and 1 means
    /// there is no pointer reading, and it matches their registered defaults.
    /// </summary>
    public class FrequencyAnalysisPanel : NotifyUserControl
    {
        /// <summary>
        /// Log frequency ruler settings. OnPropertyChanged replaces its tick list, and the mouse
        /// handler reads its offsets and Maximum for the log pointer mapping.
        /// </summary>
        private readonly NonLinear_RulerProperties _synthesizeLogHRulerProperties;
        /// <summary>
        /// Linear frequency ruler settings. Its StartOffset and EndOffset also decide whether the
        /// pointer counts as inside the plot horizontally, in log view as well as linear view.
        /// </summary>
        private readonly NonLinear_RulerProperties _synthesizeLinearHRulerProperties;
        /// <summary>
        /// dB ruler settings. The same instance is handed to the ruler, the grid-line overlay and
        /// the polyline converter. The ruler's SizeChanged handler replaces its tick list.
        /// </summary>
        private readonly NonLinear_RulerProperties _synthesizeVRulerProperties;
        /// <summary>
        /// True selects the linear ruler and grid lines and the linear pointer mapping. False shows
        /// the log ones instead. It is also an input to the polyline converter.
        /// </summary>
        public static DependencyProperty LinearViewProperty = DependencyProperty.Register("LinearView", typeof(bool), typeof(FrequencyAnalysisPanel), new PropertyMetadata(true));
        public bool LinearView
        {
            get => (bool)GetValue(LinearViewProperty);
            set => SetValue(LinearViewProperty, value);
        }

        public static DependencyProperty HertzProperty = DependencyProperty.Register("Hertz", typeof(double), typeof(FrequencyAnalysisPanel), new PropertyMetadata(-1.0));
        public double Hertz
        {
            get => (double)GetValue(HertzProperty);
            set => SetValue(HertzProperty, value);
        }

        public static DependencyProperty DecibelProperty = DependencyProperty.Register("Decibel", typeof(double), typeof(FrequencyAnalysisPanel), new PropertyMetadata(1.0));
        public double Decibel
        {
            get => (double)GetValue(DecibelProperty);
            set => SetValue(DecibelProperty, value);
        }

        /// <summary>
        /// A default object given in PropertyMetadata is one instance shared by every panel that
        /// has not set its own value.
        /// </summary>
        public static DependencyProperty FrequencyAnalysisProperty = DependencyProperty.Register("FrequencyAnalysis", typeof(Spectrum), typeof(FrequencyAnalysisPanel), new PropertyMetadata(new Spectrum(null)));
        public Spectrum FrequencyAnalysis
        {
            get => (Spectrum)GetValue(FrequencyAnalysisProperty);
            set => SetValue(FrequencyAnalysisProperty, value);
        }

        /// <summary>
        /// Selected.StartAddress is bound separately below, so changing it on the current Selected
        /// object can refresh DisplaySpectrum when it raises change notification.
        /// </summary>
        public static DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(Selected), typeof(FrequencyAnalysisPanel), new PropertyMetadata(new Selected()));
        public Selected Selected
        {
            get => (Selected)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        /// <summary>
        /// The callback runs only when the value actually changes. While SampleRate stays at its
        /// default of 0, the hard-coded tick lists from the constructor remain in place.
        /// </summary>
        public static DependencyProperty SampleRateProperty = DependencyProperty.Register("SampleRate", typeof(int), typeof(FrequencyAnalysisPanel), new PropertyMetadata(0, OnPropertyChanged));
        public int SampleRate
        {
            get => (int)GetValue(SampleRateProperty);
            set => SetValue(SampleRateProperty, value);
        }

        /// <summary>
        /// Read only as one of the inputs to the DisplaySpectrum converter.
        /// </summary>
        public static DependencyProperty ScanProperty = DependencyProperty.Register("Scan", typeof(bool), typeof(FrequencyAnalysisPanel), new PropertyMetadata(false));
        public bool Scan
        {
            get => (bool)GetValue(ScanProperty);
            set => SetValue(ScanProperty, value);
        }

        /// <summary>
        /// The mouse handler treats Length - 1 as the number of equal bins between 0 Hz and
        /// SampleRate / 2. For example, 512 entries at 48000 Hz give bins of 24000 / 511 ≈ 46.97
        /// Hz. The 512-element default array is shared by all instances.
        /// </summary>
        internal static DependencyProperty DisplaySpectrumProperty = DependencyProperty.Register("DisplaySpectrum", typeof(float[]), typeof(FrequencyAnalysisPanel), new PropertyMetadata(new float[512]));
        public float[] DisplaySpectrum
        {
            get => (float[])GetValue(DisplaySpectrumProperty);
            set => SetValue(DisplaySpectrumProperty, value);
        }

        public FrequencyAnalysisPanel()
        {
            // One-way: the converter, which receives this panel, recomputes DisplaySpectrum
            // whenever any of the four bound values changes. The result is never pushed back.
            SetBinding(DisplaySpectrumProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateDisplaySpectrum(this),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("FrequencyAnalysis"),
                        Source = this,
                        Mode = BindingMode.OneWay,
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Scan"),
                        Source = this,
                        Mode = BindingMode.OneWay,
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Selected"),
                        Source = this,
                        Mode = BindingMode.OneWay,
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Selected.StartAddress"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    }
                }
            });

            Grid rootGrid = new Grid()
            {
                Background = Brushes.Gray
            };

            // Columns: an 8 px left margin, the star-sized plot column (1), a 2 px gap, and a 38
            // px column (3) for the dB ruler.
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(8.0, GridUnitType.Pixel)
            });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(2.0, GridUnitType.Pixel)
            });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(38.0, GridUnitType.Pixel)
            });

            // Rows: a 24 px top margin, the star-sized plot row (1), a 2 px gap, and a 25 px row
            // (3) for the frequency ruler.
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(24.0, GridUnitType.Pixel)
            });
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1.0, GridUnitType.Star)
            });
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(2.0, GridUnitType.Pixel)
            });
            rootGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(25.0, GridUnitType.Pixel)
            });

            //Linear_H Ruler
            BaseOption<Size> synthesizeLinearHRulerSize = new BaseOption<Size>(Size.Empty, true);
            // These ticks are a placeholder until a non-zero SampleRate arrives. OnPropertyChanged
            // then assigns a new collection to ValueScales.Value.
            _synthesizeLinearHRulerProperties = new NonLinear_RulerProperties
            {
                StartOffset = 6,
                EndOffset = 7,
                ValueScales =
                {
                    Value = new global::System.Collections.ObjectModel.ObservableCollection<int>
                    {
                        10,
                        500 , 1000, 1500 ,2000, 2500, 3000, 3500, 4000,
                    }
                }
            };
            UserControl synthesizeLinearHRulerContent = new UserControl();
            // Storing the new size in the BaseOption is what feeds the multi-binding below, so the
            // ruler is redrawn at its new size.
            synthesizeLinearHRulerContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizeLinearHRulerSize.Value = e.NewSize;
            });
            // Both inputs come through Value paths. Replacing the ValueScales.Value collection,
            // rather than editing it, is what triggers a rebuild here.
            synthesizeLinearHRulerContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFFTLinearHRulerContent(_synthesizeLinearHRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeLinearHRulerSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeLinearHRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    },
                }
            });
            // Sits under the plot in the same column, sharing its cell with the log ruler.
            synthesizeLinearHRulerContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeLinearHRulerContent.SetValue(Grid.RowProperty, 3);
            // BooleanToVisibilityConverter collapses this ruler when LinearView is false.
            synthesizeLinearHRulerContent.SetBinding(UserControl.VisibilityProperty, new Binding()
            {
                Converter = new BooleanToVisibilityConverter(),
                Source = this,
                Path = new PropertyPath("LinearView")
            });
            rootGrid.Children.Add(synthesizeLinearHRulerContent);
            //Linear_H Ruler

            //Log_H Ruler
            BaseOption<Size> synthesizeLogHRulerSize = new BaseOption<Size>(Size.Empty, true);
            // Initial log ticks. They equal what OnPropertyChanged produces for a Nyquist
            // frequency of 4000 Hz, up to 2000 Hz and then 4000 appended.
            _synthesizeLogHRulerProperties = new NonLinear_RulerProperties
            {
                StartOffset = 6,
                EndOffset = 7,
                ValueScales =
                {
                    Value = new global::System.Collections.ObjectModel.ObservableCollection<int>
                    {
                        10,
                        20,
                        40,
                        70 ,100, 200, 400, 700, 1000, 2000, 4000
                    }
                }
            };
            UserControl synthesizeLogHRulerContent = new UserControl();
            synthesizeLogHRulerContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizeLogHRulerSize.Value = e.NewSize;
            });
            synthesizeLogHRulerContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFFTLogHRulerContent(_synthesizeLogHRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeLogHRulerSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeLogHRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    },
                }
            });
            synthesizeLogHRulerContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeLogHRulerContent.SetValue(Grid.RowProperty, 3);
            // The reversed converter shows the log ruler only when LinearView is false, so exactly
            // one of the two rulers in this cell is visible.
            synthesizeLogHRulerContent.SetBinding(UserControl.VisibilityProperty, new Binding()
            {
                Converter = new QuanenoBooleanToVisibilityConverter() { IsReversed = true },
                Source = this,
                Path = new PropertyPath("LinearView")
            });
            rootGrid.Children.Add(synthesizeLogHRulerContent);
            //Log_H Ruler

            //V Ruler
            BaseOption<Size> synthesizeVRulerSize = new BaseOption<Size>(Size.Empty, true);
            // This nested collection initializer adds 0 and 100 to the existing Value collection
            // instead of assigning a new one. The two entries are replaced on the first resize,
            // because the tick count differs.
            _synthesizeVRulerProperties = new NonLinear_RulerProperties
            {
                StartOffset = 6,
                EndOffset = 7,
                ValueScales =
                {
                    Value =
                    {
                        0,
                        100
                    }
                }
            };
            UserControl synthesizeVRulerContent = new UserControl();
            // Rebuilds the dB ticks downward from 0 on every resize, as well as storing the size.
            synthesizeVRulerContent.SizeChanged += delegate (object sender, SizeChangedEventArgs e)
            {
                synthesizeVRulerSize.Value = e.NewSize;
                global::System.Collections.ObjectModel.ObservableCollection<int> data = new global::System.Collections.ObjectModel.ObservableCollection<int>();
                // Taller plots get finer steps. At a height of 640 or more the ticks are 0, -6 …
                // -132 (23 entries); below that they are 0, -12 … -132 (12 entries).
                int span = synthesizeVRulerSize.Value.Height >= 640 ? 6 : 12;
                for (int i = 0; i <= 132; i += span)
                {
                    data.Add(-1 * i);
                }
                // The collection is replaced only when the tick count changes, which happens when
                // the height crosses 640 or on the first resize. That avoids a rebuild triggered
                // by ValueScales on every size change, while the stored size still updates.
                if (_synthesizeVRulerProperties.ValueScales.Value.Count != data.Count)
                {
                    _synthesizeVRulerProperties.ValueScales.Value = data;
                }
            };
            // The "dB" string is passed to the converter along with the shared dB ruler settings.
            synthesizeVRulerContent.SetBinding(ContentControl.ContentProperty, new MultiBinding
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFrequencyAnalysisVRulerContent(_synthesizeVRulerProperties, "dB"),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeVRulerSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeVRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            // Right of the plot in the narrow 38 px column.
            synthesizeVRulerContent.SetValue(Grid.ColumnProperty, 3);
            synthesizeVRulerContent.SetValue(Grid.RowProperty, 1);
            rootGrid.Children.Add(synthesizeVRulerContent);
            //V Ruler

            //Analysis
            UserControl synthesizeFrequencyAnalysisContent = new UserControl()
            {
                Background = Brushes.Black
            };
            // Added before the overlays, so the lines and polyline, which share this cell and are
            // added later, draw on top of it.
            synthesizeFrequencyAnalysisContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeFrequencyAnalysisContent.SetValue(Grid.RowProperty, 1);
            rootGrid.Children.Add(synthesizeFrequencyAnalysisContent);
            //Analysis

            //Analysis V Line
            BaseOption<Size> synthesizeVLineContentSize = new BaseOption<Size>(Size.Empty, true);
            // Grid-line overlay driven by the dB ruler ticks. It is redrawn when its size or the
            // dB tick list changes.
            UserControl synthesizeVLineContent = new UserControl()
            {
                Background = Brushes.Transparent
            };
            synthesizeVLineContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizeVLineContentSize.Value = e.NewSize;
            });
            synthesizeVLineContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeVLineContent.SetValue(Grid.RowProperty, 1);
            synthesizeVLineContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFrequencyAnalysisVLineContent(_synthesizeVRulerProperties, new SolidColorBrush(GuiFactory.StringToColor("#FF353535"))),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeVLineContentSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeVRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            rootGrid.Children.Add(synthesizeVLineContent);
            //Analysis V Line

            //Linear_Analysis H Line
            BaseOption<Size> synthesizeLinearHLineContentSize = new BaseOption<Size>(Size.Empty, true);
            // Vertical-position lines for the linear frequency ticks. They are visible together
            // with the linear ruler.
            UserControl synthesizeLinearHLineContent = new UserControl()
            {
                Background = Brushes.Transparent
            };
            synthesizeLinearHLineContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizeLinearHLineContentSize.Value = e.NewSize;
            });
            synthesizeLinearHLineContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeLinearHLineContent.SetValue(Grid.RowProperty, 1);
            synthesizeLinearHLineContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFFTLinearHLineContent(_synthesizeLinearHRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeLinearHLineContentSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeLinearHRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            synthesizeLinearHLineContent.SetBinding(UserControl.VisibilityProperty, new Binding()
            {
                Converter = new BooleanToVisibilityConverter(),
                Source = this,
                Path = new PropertyPath("LinearView")
            });
            rootGrid.Children.Add(synthesizeLinearHLineContent);
            //Linear_Analysis H Line

            //Log_Analysis H Line
            BaseOption<Size> synthesizeLogHLineContentSize = new BaseOption<Size>(Size.Empty, true);
            // Counterpart of the linear lines for the log ticks. It is shown only when LinearView
            // is false.
            UserControl synthesizeLogHLineContent = new UserControl()
            {
                Background = Brushes.Transparent
            };
            synthesizeLogHLineContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizeLogHLineContentSize.Value = e.NewSize;
            });
            synthesizeLogHLineContent.SetValue(Grid.ColumnProperty, 1);
            synthesizeLogHLineContent.SetValue(Grid.RowProperty, 1);
            synthesizeLogHLineContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFFTLogrHLineContent(_synthesizeLogHRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizeLogHLineContentSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = _synthesizeLogHRulerProperties.ValueScales,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            synthesizeLogHLineContent.SetBinding(UserControl.VisibilityProperty, new Binding()
            {
                Converter = new QuanenoBooleanToVisibilityConverter() { IsReversed = true },
                Source = this,
                Path = new PropertyPath("LinearView")
            });
            rootGrid.Children.Add(synthesizeLogHLineContent);
            //Log_Analysis H Line

            //Analysis
            BaseOption<Size> synthesizePolylineContentSize = new BaseOption<Size>(Size.Empty, true);
            // Added last, so it is topmost and receives the mouse. A Transparent background,
            // unlike a null one, lets the whole area be hit-tested.
            UserControl synthesizePolylineContent = new UserControl()
            {
                Background = Brushes.Transparent,
            };
            synthesizePolylineContent.SizeChanged += new SizeChangedEventHandler((object sender, SizeChangedEventArgs e) =>
            {
                synthesizePolylineContentSize.Value = e.NewSize;
            });
            synthesizePolylineContent.SetValue(Grid.ColumnProperty, 1);
            synthesizePolylineContent.SetValue(Grid.RowProperty, 1);
            // Maps the pointer to a frequency and an interpolated level, or resets them when the
            // pointer is outside the inset plot area.
            synthesizePolylineContent.MouseMove += new MouseEventHandler((object sender, MouseEventArgs args) =>
            {
                System.Windows.Point position = args.GetPosition(synthesizePolylineContent);
                // The four checks require StartOffset ≤ X ≤ Width - EndOffset and the dB EndOffset
                // ≤ Y ≤ Height - dB StartOffset. Rounding to four decimals lets tiny
                // floating-point negatives through. For example, a gap of -0.00001 rounds to -0
                // and passes >= 0.
                if (System.Math.Round(position.X - _synthesizeLinearHRulerProperties.StartOffset, 4, System.MidpointRounding.AwayFromZero) >= 0)
                {
                    if (System.Math.Round(synthesizePolylineContentSize.Value.Width - _synthesizeLinearHRulerProperties.EndOffset - position.X, 4, System.MidpointRounding.AwayFromZero) >= 0)
                    {
                        if (System.Math.Round(position.Y - _synthesizeVRulerProperties.EndOffset, 4, System.MidpointRounding.AwayFromZero) >= 0)
                        {
                            if (System.Math.Round(synthesizePolylineContentSize.Value.Height - _synthesizeVRulerProperties.StartOffset - position.Y, 4, System.MidpointRounding.AwayFromZero) >= 0)
                            {
                                if (LinearView)
                                {
                                    // Linear mapping: the pointer's fraction across the usable
                                    // width (Width - TotalOffset) is scaled onto Minimum…Maximum.
                                    // For example, with a usable width of 500, X - StartOffset =
                                    // 250, Minimum 10 and Maximum 24000, the result is 0.5 × 23990
                                    // + 10 = 12005 Hz.
                                    Hertz = ((position.X - _synthesizeLinearHRulerProperties.StartOffset) / (synthesizePolylineContentSize.Value.Width - _synthesizeLinearHRulerProperties.TotalOffset) * (_synthesizeLinearHRulerProperties.Maximum - _synthesizeLinearHRulerProperties.Minimum)) + _synthesizeLinearHRulerProperties.Minimum;
                                }
                                else
                                {
                                    // Log mapping from 10 Hz: Hertz = 10 × 10^(fraction ×
                                    // log10(Maximum / 10)). For example, at fraction 0.5 with
                                    // Maximum 24000 it gives 10 × √2400 ≈ 490 Hz.
                                    Hertz = System.Math.Pow(10, ((position.X - _synthesizeLogHRulerProperties.StartOffset) * System.Math.Log10(_synthesizeLogHRulerProperties.Maximum / 10)) / (synthesizePolylineContentSize.Value.Width - _synthesizeLogHRulerProperties.TotalOffset)) * 10;
                                    // The bounds check already keeps the fraction at or above 0.
                                    // This clamp catches the rounding tolerance, where X sits a
                                    // hair left of the offset and Hertz lands just below 10.
                                    if (Hertz < 10) Hertz = 10;
                                }
                                // Walks each pair of adjacent points. There is no break, so a
                                // Hertz exactly on a boundary takes the later pair's value. If no
                                // pair matches, for example when SampleRate is 0, Decibel keeps
                                // its previous value.
                                for (int i = 0; i < DisplaySpectrum.Length - 1; i++)
                                {
                                    if (LinearView)
                                    {
                                        // Linear interpolation between points i and i+1. For
                                        // example, at SampleRate 48000 with 512 points, 100 Hz
                                        // falls in i = 2 (≈93.9–140.9 Hz).
                                        double startHertz = i * (SampleRate / 2.0) / (DisplaySpectrum.Length - 1);
                                        double endHertz = (i + 1) * (SampleRate / 2.0) / (DisplaySpectrum.Length - 1);
                                        if (startHertz <= Hertz && Hertz <= endHertz)
                                        {
                                            double slope = ((double)DisplaySpectrum[i + 1] - (double)DisplaySpectrum[i]) / (endHertz - startHertz);
                                            Decibel = (slope * (Hertz - startHertz)) + DisplaySpectrum[i];
                                        }
                                    }
                                    else
                                    {
                                        // Positions are compared as log10(f / 10). Point 0 starts
                                        // at log10(1) = 0, which is 10 Hz, because log10(0) would
                                        // be negative infinity.
                                        double startHertz = i == 0 ? System.Math.Log10(1) : System.Math.Log10(i * (SampleRate / 2.0) / (DisplaySpectrum.Length - 1) / 10.0);
                                        double endHertz = System.Math.Log10((i + 1) * (SampleRate / 2.0) / (DisplaySpectrum.Length - 1) / 10.0);
                                        double hertz = System.Math.Log10(Hertz / 10.0);
                                        if (startHertz <= hertz && hertz <= endHertz)
                                        {
                                            // For i > 0, prevLogDB equals DisplaySpectrum[i+1], so
                                            // slope is 0 and Decibel is just DisplaySpectrum[i+1].
                                            double prevLogDB = DisplaySpectrum[i + 1];
                                            if (i == 0)
                                            {
                                                // Only the first interval uses a slope: the linear
                                                // slope between points 0 and 1, multiplied by 10 and
                                                // added to DisplaySpectrum[1].
                                                double prevSlope = ((double)DisplaySpectrum[1] - (double)DisplaySpectrum[0]) / ((SampleRate / 2.0) / (DisplaySpectrum.Length - 1) - 0);
                                                prevLogDB = prevSlope * 10 + DisplaySpectrum[1];
                                            }
                                            double slope = ((double)DisplaySpectrum[i + 1] - prevLogDB) / (endHertz - startHertz);
                                            Decibel = (slope * (hertz - startHertz)) + DisplaySpectrum[i + 1];
                                        }
                                    }

                                }
                                // Skips the reset below; the reading just written stays.
                                return;
                            }
                        }
                    }
                }
                // Reached only when any bounds check fails.
                Hertz = -1;
                Decibel = 1;
            });
            // Clears the reading when the pointer leaves, since MouseMove stops firing outside the
            // layer.
            synthesizePolylineContent.MouseLeave += new MouseEventHandler((object sender, MouseEventArgs args) =>
            {
                Hertz = -1;
                Decibel = 1;
            });
            // Redraws the trace whenever the spectrum, the layer size, the view mode or the sample
            // rate changes. All three shared ruler settings are passed in, so the trace uses the
            // same offsets and ranges as the rulers and the pointer mapping.
            synthesizePolylineContent.SetBinding(ContentControl.ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeFrequencyAnalysisPolylineContent(_synthesizeLinearHRulerProperties, _synthesizeLogHRulerProperties, _synthesizeVRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path = new PropertyPath("DisplaySpectrum"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = synthesizePolylineContentSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("LinearView"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("SampleRate"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            rootGrid.Children.Add(synthesizePolylineContent);
            //Analysis

            Content = rootGrid;
        }

        /// <summary>
        /// Registered only for SampleRate. It derives the Nyquist frequency and assigns new tick
        /// collections to both frequency rulers, which also rebuilds every layer bound to them.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrequencyAnalysisPanel sender)
            {
                // Integer division: an odd rate rounds down, and 0 or 1 gives 0, which leaves both
                // lists empty.
                int nyquistFrequency = (int)e.NewValue / 2;
                int span = 1;
                // Tick step by Nyquist frequency. For example, 48000 Hz gives Nyquist 24000 and
                // span 2000, so the ticks are 10, 2000, 4000 … 22000, 24000. For 11–1000 the step
                // is a tenth, so Nyquist 500 gives 10, 50, 100 … 450, 500. At 10 or below, span
                // stays 1 and the list stays empty.
                if (nyquistFrequency > 1000000)
                {
                    span = 1000000;
                }
                else if (nyquistFrequency > 100000)
                {
                    span = 100000;
                }
                else if (nyquistFrequency > 10000)
                {
                    span = 2000;
                }
                else if (nyquistFrequency > 7000)
                {
                    span = 1000;
                }
                else if (nyquistFrequency >= 3000)
                {
                    span = 500;
                }
                else if (nyquistFrequency > 1000)
                {
                    span = 200;
                }
                else if (nyquistFrequency > 10)
                {
                    span = nyquistFrequency / 10;
                }
                global::System.Collections.ObjectModel.ObservableCollection<int> linearData = new global::System.Collections.ObjectModel.ObservableCollection<int>();
                // Values below 10 are skipped, so 0 never appears and the explicit 10 added
                // afterwards is the first tick.
                for (int i = 0; i < nyquistFrequency; i += span)
                {
                    if (i >= 10)
                    {
                        linearData.Add(i);
                    }
                }
                // The Count guard keeps First() from throwing on an empty list.
                if (linearData.Count > 0 && linearData.First() != 10)
                {
                    linearData.Insert(0, 10);
                }
                // The Nyquist value is appended only when there are at least two ticks. For
                // example, Nyquist 11 yields just {10}, and 11 is not added.
                if (linearData.Count > 1 && linearData.Last() != nyquistFrequency)
                {
                    linearData.Add(nyquistFrequency);
                }
                sender._synthesizeLinearHRulerProperties.ValueScales.Value = linearData;

                // Log ticks reuse span, starting at 10. The step grows as i passes each threshold.
                span = 10;
                global::System.Collections.ObjectModel.ObservableCollection<int> logData = new global::System.Collections.ObjectModel.ObservableCollection<int>();
                for (int i = 0; i < nyquistFrequency; i += span)
                {
                    if (i >= 10)
                    {
                        logData.Add(i);
                    }
                    // Once i passes 10000, 10000 is slotted in before the i just added, if it is
                    // not already present. For example, 8000 is followed by 16000, and the list
                    // becomes … 8000, 10000, 16000.
                    if (i > 10000)
                    {
                        if (logData.All(data => data != 10000))
                        {
                            logData.Insert(logData.Count - 1, 10000);
                        }
                    }
                    // j steps through 8000, 4000, 2000, 1000, 400, 200, 100, 40 and 20, and the
                    // first j not above i becomes the next step, with 400 turned into 300 and 40
                    // into 30. Below 20 the step stays 10. Trace: 10, 20, 40, 70, 100, 200, 400,
                    // 700, 1000, 2000, 4000, 8000, 16000, …
                    int j = 8000;
                    while (j >= 20)
                    {
                        if (i >= j)
                        {

                            span = j == 400 ? 300 : j == 40 ? 30 : j;
                            break;
                        }
                        else if (j == 1000)
                        {
                            j = 400;
                        }
                        else if (j == 100)
                        {
                            j = 40;
                        }
                        else
                        {
                            j /= 2;
                        }
                    }
                }
                // For Nyquist 24000 the final list is 10, 20, 40, 70, 100, 200, 400, 700, 1000,
                // 2000, 4000, 8000, 10000, 16000, 24000.
                if (logData.Count > 0 && logData.First() != 10)
                {
                    logData.Insert(0, 10);
                }
                if (logData.Count > 1 && logData.Last() != nyquistFrequency)
                {
                    logData.Add(nyquistFrequency);
                }
                sender._synthesizeLogHRulerProperties.ValueScales.Value = logData;
            }
        }
    }
}
