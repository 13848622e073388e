/*
 * Builds a horizontal sample-index ruler from the bound Size. Ticks are placed linearly every
 * Incremental from Minimum, with a final tick forced exactly at Maximum, and only the Minimum and
 * Maximum ticks are labelled. A fixed "(S)" unit label sits left of the drawing origin, and the
 * end labels are pushed right so they never start over it. Bad or too-small input, or any
 * exception, returns the shared transparent default canvas.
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
	internal class GenerateSynthesizeNonLinearSampleHRulerContent : AbstractCanvasContent
	{
		protected Linear_RulerProperties RulerProperties
		{
			get;
		}

		/// <summary>
		/// Holds the last Size passed to Convert.
		/// </summary>
		protected Size Size
		{
			get;
			private set;
		}

		public GenerateSynthesizeNonLinearSampleHRulerContent
		(
			Linear_RulerProperties rulerProperties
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
				if (!this.VerifyValues(values) || values[0].GetType() != typeof(Size))
				{
					return this.DefaultValue;
				}

				this.Size = (Size)values[0];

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

					// A negative Canvas.Left places the unit text left of the canvas origin.
					TextBlock explain_Text = new TextBlock()
					{
						Text = "(S)",
						Foreground = new SolidColorBrush(Colors.White)
					};

					explain_Text.SetValue
					(
						Canvas.LeftProperty,
						-22.0
					);

					explain_Text.SetValue
					(
						Canvas.TopProperty,
						this.RulerProperties.ScaleLength + 1.0
					);

					synthesize.Children.Add(explain_Text);

					// Only the width of this measurement is used, to bound where the end labels
					// may start.
					FormattedText formattedExplain = new FormattedText
					(
						"(S)",
						CultureInfo.CurrentUICulture,
						FlowDirection.LeftToRight,
						Settings.FontTypeface,
						12.0,
						Brushes.White,
						VisualTreeHelper.GetDpi(explain_Text).PixelsPerDip
					);

					double right = this.Size.Width - this.RulerProperties.EndOffset;
					// step is pixels per unit. For example, width 1020, TotalOffset 20 and Range
					// 1000 give 1 px per sample.
					double step = (this.Size.Width - this.RulerProperties.TotalOffset) / RulerProperties.Range;
					// continued becomes false once the Maximum tick is handled. The loop condition
					// lets one pass overshoot Maximum so that the last value can be clamped to it.
					bool continued = true;

					for (int scale = this.RulerProperties.Minimum; scale <= this.RulerProperties.Maximum || (scale > this.RulerProperties.Maximum && continued); scale += this.RulerProperties.Incremental)
					{
						// Clamping example: Minimum 0, Maximum 1000 and Incremental 300 visit 0,
						// 300, 600 and 900, then 1200 becomes 1000. The next value, 1300, ends the
						// loop because continued is false.
						if (scale >= this.RulerProperties.Maximum)
						{
							continued = false;
							scale = this.RulerProperties.Maximum;
						}

						// Offsets are rounded to five decimals so that the distance check against
						// the Maximum's offset below compares like values.
						double offset = Math.Round(step * (scale - this.RulerProperties.Minimum) + this.RulerProperties.StartOffset, 5, MidpointRounding.AwayFromZero);

						// A regular tick is drawn if it is the clamped final tick, if another step
						// still fits before Maximum, or if it lies at least 20 px from the Maximum
						// tick. At 1 px per sample, 900 in the example passes at 100 px away,
						// while a tick at 990 would be dropped.
						if
						(
							continued == false
							|| scale + this.RulerProperties.Incremental <= this.RulerProperties.Maximum
							|| Math.Abs(Math.Round(step * (this.RulerProperties.Maximum - this.RulerProperties.Minimum) + this.RulerProperties.StartOffset, 5, MidpointRounding.AwayFromZero) - offset) >= 20.0
						)
						{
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

								// Only the two end ticks get numeric labels.
								if
								(
									scale == this.RulerProperties.Minimum
									|| scale == this.RulerProperties.Maximum
								)
								{
									TextBlock scaleValue = new TextBlock()
									{
										Text = $"{scale}",
										Foreground = new SolidColorBrush(Colors.White)
									};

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

									// Labels may not start left of -20 plus the "(S)" width, which
									// is just right of the unit text placed at -22.
									if (-20.0 + formattedExplain.Width > left)
									{
										left = -20.0 + formattedExplain.Width;
									}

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

									synthesize.Children.Add(scaleValue);
								}
							}
						}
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
