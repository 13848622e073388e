/*
 * Builds a horizontal frequency ruler for a multi-binding. From the bound Size it returns a new
 * canvas of white tick lines and labels placed on a base-10 log scale. Major ticks come from the
 * ValueScales list, and finer minor ticks fill the gap between each pair of neighbouring major
 * values, with a spacing chosen from the lower value. Labels that would collide with the previous
 * kept label are dropped. Unusable input, or any exception inside Convert, yields the shared
 * transparent default canvas instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core
{
	[SuppressMessage(
			"Style",
			"IDE1006:命名样式",
			Justification = "必需如此，否则 XAML Binding 时无法找到正确的绑定源。"
			)
	]
	internal class GenerateSynthesizeFFTLogHRulerContent : AbstractCanvasContent
	{
		protected NonLinear_RulerProperties RulerProperties
		{
			get;
		}

		/// <summary>
		/// Last Size received by Convert; it is overwritten on every call, so the instance keeps
		/// state between bindings.
		/// </summary>
		protected Size Size
		{
			get;
			private set;
		}

		/// <summary>
		/// The base is told to expect two binding values. The default canvas is made transparent
		/// once here and is returned unchanged by every rejected call.
		/// </summary>
		public GenerateSynthesizeFFTLogHRulerContent
		(
			NonLinear_RulerProperties rulerProperties
		) : base(
				length: 2,
				defaultValue: new QuanenoCanvas()
			)
		{
			this.RulerProperties = rulerProperties;

			this.DefaultValue.SetValue
			(
				Panel.BackgroundProperty,
				Brushes.Transparent
			);
		}

		public override object Convert
		(
			object[] values,
			Type targetType,
			object parameter,
			CultureInfo culture
		)
		{
			try
			{
				// Besides the base's VerifyValues check, the first value must be a Size.
				if (!this.VerifyValues(values) || values[0].GetType() != typeof(Size))
				{
					return this.DefaultValue;
				}

				this.Size = (Size)values[0];

				// Rounding to four decimals makes near-zero float noise count as zero. A zero
				// height, or a width no greater than TotalOffset, leaves no room for ticks.
				if
				(
					this.Size.IsEmpty
					|| Math.Round(this.Size.Height, 4, MidpointRounding.AwayFromZero) <= 0.0
					|| Math.Round(this.RulerProperties.TotalOffset - this.Size.Width, 4, MidpointRounding.AwayFromZero) >= 0.0
				)
				{
					return this.DefaultValue;
				}
				else
				{
					QuanenoCanvas synthesize = new QuanenoCanvas();

					synthesize.SetValue
					(
						Panel.BackgroundProperty,
						Brushes.Transparent
					);

					synthesize.SetValue
					(
						RenderOptions.EdgeModeProperty,
						EdgeMode.Aliased
					);

					// right is the last x a tick may occupy. range is the width used by the log
					// mapping, which runs from StartOffset to StartOffset plus range.
					double right = this.Size.Width - this.RulerProperties.EndOffset;
					double range = this.Size.Width - this.RulerProperties.TotalOffset;
					// preScale holds the previous major value for minor-tick filling.
					// previousOffset is the right edge plus gap of the last drawn label; it starts
					// below any real x so the first label always fits.
					int preScale = int.MinValue;
					double previousOffset = double.MinValue;

					foreach (int scale in this.RulerProperties.ValueScales.Value)
					{
						// Maps scale to log10(scale/10)/log10(Maximum/10) of the range. With
						// Maximum 20000, scale 10 sits at StartOffset, scale 20000 at StartOffset
						// plus range, and 200 lands about 39% along.
						double offset = Math.Log10(scale / 10.0) / Math.Log10(this.RulerProperties.Maximum / 10.0) * range + RulerProperties.StartOffset;

						// Ticks outside StartOffset..right, within four-decimal tolerance, are
						// skipped, but preScale is still updated below.
						if
						(
							Math.Round(offset - this.RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0.0
							&& Math.Round(right - offset, 4, MidpointRounding.AwayFromZero) >= 0.0
						)
						{
							Line scaleLine = new Line();

							scaleLine.SetValue
							(
								Shape.StrokeProperty,
								Brushes.White
							);

							scaleLine.SetValue
							(
								Shape.StrokeThicknessProperty,
								1.0
							);

							scaleLine.SetValue
							(
								Line.Y1Property,
								0.0
							);

							scaleLine.SetValue
							(
								Line.Y2Property,
								this.RulerProperties.ScaleLength
							);

							scaleLine.SetValue
							(
								Line.X1Property,
								offset
							);

							scaleLine.SetValue
							(
								Line.X2Property,
								offset
							);

							scaleLine.SetValue
							(
								RenderOptions.EdgeModeProperty,
								EdgeMode.Aliased
							);

							synthesize.Children.Add(scaleLine);
							// The Minimum value is labelled "(Hz)" as the unit instead of its
							// number. Values from 1000 up use integer thousands, so 2500 shows as
							// "2k".
							TextBlock scaleValue = new TextBlock()
							{
								Text = scale is
									int number
									&& number == this.RulerProperties.Minimum
								? "(Hz)"
								: scale < 1000
								? $"{scale}"
								: $"{scale / 1000}k",
								Foreground = new SolidColorBrush(Colors.White)
							};

							// Measures the label at size 12 with the shared typeface and the
							// TextBlock's DPI, so that it can be centred on its tick.
							FormattedText formattedValue = new FormattedText
							(
								scaleValue.Text,
								CultureInfo.CurrentUICulture,
								FlowDirection.LeftToRight,
								Settings.FontTypeface,
								12.0,
								Brushes.White,
								VisualTreeHelper.GetDpi(scaleValue).PixelsPerDip
							);

							double left = offset - formattedValue.Width / 2.0;
							scaleValue.SetValue
							(
								Canvas.LeftProperty,
								left
							);

							scaleValue.SetValue
							(
								Canvas.TopProperty,
								this.RulerProperties.ScaleLength + 1.0
							);

							// A label is added only when its left edge is strictly right of
							// previousOffset, which is the previous label's right edge plus 2 px.
							// Otherwise the tick stays unlabelled.
							if (left > previousOffset)
							{
								synthesize.Children.Add(scaleValue);
								previousOffset = left + 2.0 + formattedValue.Width;
							}
						}

						// Minor ticks fill the gap after the previous major value, with a step
						// taken from that value: at least 4000 gives 2000, at least 1000 gives
						// 1000, at least 100 gives 100, and at least 20 gives 10. For example,
						// preScale 100 and scale 1000 give ticks at 200 through 900.
						if (scale != this.RulerProperties.Minimum)
						{
							int subscaleStep = int.MaxValue;

							if (preScale >= 4000)
							{
								subscaleStep = 2000;
							}
							else if (preScale >= 1000)
							{
								subscaleStep = 1000;
							}
							else if (preScale >= 100)
							{
								subscaleStep = 100;
							}
							else if (preScale >= 20)
							{
								subscaleStep = 10;
							}

							double subscale = preScale + subscaleStep;

							while (subscale < scale)
							{
								// Uses the same log mapping as the major ticks.
								offset = Math.Log10(subscale / 10.0) / Math.Log10(this.RulerProperties.Maximum / 10.0) * range + RulerProperties.StartOffset;

								if
								(
									Math.Round(offset - this.RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0.0
									&& Math.Round(right - offset, 4, MidpointRounding.AwayFromZero) >= 0.0
								)
								{
									// Minor ticks are drawn SubScaleLength long from the top edge
									// and get no label.
									Line subscaleLine = new Line();

									subscaleLine.SetValue
									(
										Shape.StrokeProperty,
										Brushes.White
									);

									subscaleLine.SetValue
									(
										Shape.StrokeThicknessProperty,
										1.0
									);

									subscaleLine.SetValue
									(
										Line.Y1Property,
										0.0
									);

									subscaleLine.SetValue
									(
										Line.Y2Property,
										this.RulerProperties.SubScaleLength
									);

									subscaleLine.SetValue
									(
										Line.X1Property,
										offset
									);

									subscaleLine.SetValue
									(
										Line.X2Property,
										offset
									);

									subscaleLine.SetValue
									(
										RenderOptions.EdgeModeProperty,
										EdgeMode.Aliased
									);

									synthesize.Children.Add(subscaleLine);
								}

								subscale += subscaleStep;
							}
						}

						preScale = scale;
					}

					// A fresh canvas is built on each conversion.
					return synthesize;
				}
			}
			catch
			{
				return this.DefaultValue;
			}
		}
	}
}
