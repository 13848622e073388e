/*
 * Builds a linear horizontal ruler for a multi-binding. From the bound Size it lays out major
 * ticks every Incremental units from Minimum to Maximum and labels each with its integer value. It
 * inserts five evenly spaced minor ticks between neighbouring majors when they are at least 10 px
 * apart. Labels that would overlap the previously kept label are skipped. Invalid or too-small
 * input, or any exception, returns the shared transparent default canvas.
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
	internal class GenerateSynthesizeGammaHRulerContent : AbstractCanvasContent
	{
		protected Linear_RulerProperties RulerProperties
		{
			get;
		}

		/// <summary>
		/// Last Size seen by Convert, replaced on each call.
		/// </summary>
		protected Size Size
		{
			get;
			private set;
		}

		public GenerateSynthesizeGammaHRulerContent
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

				// Four-decimal rounding treats float noise as zero. A zero height, or a width not
				// exceeding TotalOffset, leaves nothing to draw.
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

					double right = this.Size.Width - this.RulerProperties.EndOffset;
					// step is pixels per unit. With width 520, TotalOffset 20 and Range 100, step
					// is 5, so Minimum + 10 sits 50 px right of StartOffset.
					double step = (this.Size.Width - this.RulerProperties.TotalOffset) / RulerProperties.Range;
					// previousOffset tracks the right edge plus 2 px of the last kept label.
					// previousScale holds the prior major value, which sets the minor-tick
					// spacing.
					double previousOffset = double.MinValue;
					int previousScale = int.MinValue;

					// Incremental must be positive for this loop to end.
					for (int scale = this.RulerProperties.Minimum; scale <= this.RulerProperties.Maximum; scale += this.RulerProperties.Incremental)
					{
						double offset = step * (scale - this.RulerProperties.Minimum) + this.RulerProperties.StartOffset;

						// Ticks outside StartOffset..right, within four-decimal tolerance, are not
						// drawn.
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

							// The comparison is inclusive, so a label may start exactly where the
							// previous label's 2 px gap ends.
							if (left >= previousOffset)
							{
								synthesize.Children.Add(scaleValue);
								previousOffset = left + formattedValue.Width + 2.0;
							}
						}

						if (scale != this.RulerProperties.Minimum)
						{
							// When the pixel gap between this major tick and the previous one is
							// under 10, the minor ticks are skipped via continue. That continue
							// also skips the previousScale update at the end of the loop.
							if (step * (scale - this.RulerProperties.Minimum) - step * (previousScale - this.RulerProperties.Minimum) < 10.0)
							{
								continue;
							}

							// Integer division spreads five ticks across the gap. previousScale 0
							// and scale 10 give a step of 2 and ticks at 2, 4, 6, 8 and 10.
							int subscaleStep = (scale - previousScale) / 5;
							int subscale = previousScale + subscaleStep;

							for (int i = 0; i < 5; i++)
							{
								// subscale already includes one step, so i counts onward from the
								// first minor position.
								offset = this.RulerProperties.StartOffset + step * (subscale + i * subscaleStep - this.RulerProperties.Minimum);

								if
								(
									Math.Round(offset - this.RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0.0
									&& Math.Round(right - offset, 4, MidpointRounding.AwayFromZero) >= 0.0
								)
								{
									// Minor ticks use SubScaleLength and carry no label.
									Line subScaleLine = new Line();

									subScaleLine.SetValue
									(
										Shape.StrokeProperty,
										Brushes.White
									);

									subScaleLine.SetValue
									(
										Shape.StrokeThicknessProperty,
										1.0
									);

									subScaleLine.SetValue
									(
										Line.Y1Property,
										0.0
									);

									subScaleLine.SetValue
									(
										Line.Y2Property,
										this.RulerProperties.SubScaleLength
									);

									subScaleLine.SetValue
									(
										Line.X1Property,
										offset
									);

									subScaleLine.SetValue
									(
										Line.X2Property,
										offset
									);

									subScaleLine.SetValue
									(
										RenderOptions.EdgeModeProperty,
										EdgeMode.Aliased
									);

									synthesize.Children.Add(subScaleLine);
								}
							}
						}

						previousScale = scale;
					}

					// A new canvas is produced on each conversion.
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
