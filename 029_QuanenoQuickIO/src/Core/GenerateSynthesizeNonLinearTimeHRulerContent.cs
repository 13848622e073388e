/*
 * Builds a horizontal time ruler along the bottom edge of the bound Size. Ticks are laid out
 * linearly in sample units from Minimum to Maximum, with a forced final tick at Maximum. The
 * Minimum and Maximum labels show their position divided by the bound sample rate, to three
 * decimals. It takes three binding values: the Size first and an int sample rate third. A "(T)"
 * unit label sits left of the origin, and the end labels are kept right of it. Bad input or any
 * exception returns the shared transparent default canvas.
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
	internal class GenerateSynthesizeNonLinearTimeHRulerContent : AbstractCanvasContent
	{
		protected Linear_RulerProperties RulerProperties
		{
			get;
		}

		protected Size Size
		{
			get;
			private set;
		}

		/// <summary>
		/// Last sample rate received; sample positions are divided by it to form label values.
		/// </summary>
		protected int SampleRate
		{
			get;
			private set;
		}

		/// <summary>
		/// length 3 tells the base to expect three binding values; this class reads only the first
		/// and the third.
		/// </summary>
		public GenerateSynthesizeNonLinearTimeHRulerContent
		(
			Linear_RulerProperties rulerProperties
		) : base
		(
			length: 3,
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
				// The second value is not type-checked here. The third must be a boxed int, so a
				// sample rate boxed as long or double is rejected.
				if
				(
					!this.VerifyValues(values)
					|| values[0].GetType() != typeof(Size)
					|| values[2].GetType() != typeof(int)
				)
				{
					return this.DefaultValue;
				}

				this.Size = (Size)values[0];
				this.SampleRate = (int)values[2];


				// A non-positive rate is rejected before any label division happens.
				if
				(
					this.Size.IsEmpty
					|| this.SampleRate <= 0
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

					// These are the same four-decimal size checks as the other rulers, made after
					// the canvas is created; on failure that canvas is discarded.
					if
					(
						Math.Round(this.Size.Height, 4, MidpointRounding.AwayFromZero) <= 0.0
						|| Math.Round(this.RulerProperties.TotalOffset - this.Size.Width, 4, MidpointRounding.AwayFromZero) >= 0.0
					)
					{
						return this.DefaultValue;
					}
					else
					{
						// The height of this measurement sets the vertical placement of all text,
						// and its width bounds where the end labels may start.
						FormattedText formattedExplain = new FormattedText
						(
							"(T)",
							CultureInfo.CurrentUICulture,
							FlowDirection.LeftToRight,
							Settings.FontTypeface,
							12.0,
							Brushes.White,
							VisualTreeHelper.GetDpi(synthesize).PixelsPerDip
						);

						TextBlock explain_Text = new TextBlock()
						{
							Text = "(T)",
							Foreground = new SolidColorBrush(Colors.White)
						};

						explain_Text.SetValue
						(
							Canvas.LeftProperty,
							-22.0
						);

						// Text sits just above the ticks, at Height minus ScaleLength minus 1
						// minus one line of text. With height 40, ScaleLength 8 and a 16 px line,
						// it starts at y 15.
						explain_Text.SetValue
						(
							Canvas.TopProperty,
							this.Size.Height
								- this.RulerProperties.ScaleLength
								- 1.0 - formattedExplain.Height
						);

						synthesize.Children.Add(explain_Text);

						double right = this.Size.Width - this.RulerProperties.EndOffset;
						double step = (this.Size.Width - this.RulerProperties.TotalOffset) / RulerProperties.Range;
						bool continued = true;

						// This is the same loop as the sample ruler: one pass may overshoot
						// Maximum, is clamped to it, and then continued ends the loop. Incremental
						// must be positive for the loop to finish.
						for (int scale= this.RulerProperties.Minimum; scale <= this.RulerProperties.Maximum || (scale > this.RulerProperties.Maximum && continued); scale+=this.RulerProperties.Incremental)
						{
							if (scale >= this.RulerProperties.Maximum)
							{
								continued = false;
								scale = this.RulerProperties.Maximum;
							}

							double offset = Math.Round(step * (scale - this.RulerProperties.Minimum) + this.RulerProperties.StartOffset, 5, MidpointRounding.AwayFromZero);

							// The last regular tick is dropped when it is under 20 px from the
							// Maximum tick, unless it is itself the clamped final tick.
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

									// Ticks rise from the bottom edge and span ScaleLength pixels.
									scaleLine.SetValue
									(
										Line.Y1Property,
										this.Size.Height - this.RulerProperties.ScaleLength
									);

									scaleLine.SetValue
									(
										Line.Y2Property,
										this.Size.Height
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

									if
									(
										scale == this.RulerProperties.Minimum
										|| scale == this.RulerProperties.Maximum
									)
									{
										// The label is the sample position divided by the sample
										// rate, shown with three decimals. For example, 22050 at
										// 44100 shows 0.500, using the current culture's
										// separator.
										TextBlock scaleValue = new TextBlock()
										{
											Text = $"{scale / (double)(this.SampleRate):0.000}",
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

										// Keeps the label from starting left of -20 plus the "(T)"
										// width, so it does not overlap the unit text placed at
										// -22.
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
											this.Size.Height
												- this.RulerProperties.ScaleLength
												- 1.0 - formattedExplain.Height
										);

										synthesize.Children.Add(scaleValue);
									}
								}
							}
						}
					}

					// A new canvas is built on each conversion.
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
