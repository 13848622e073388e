/*
 * Draws horizontal grid lines across the bound Size: one navy line per Incremental from Minimum to
 * Maximum, plus a line halfway between each neighbouring pair, with higher values nearer the top.
 * The first binding value must be a Size whose height exceeds TotalOffset. Otherwise, or on any
 * exception, the shared transparent default canvas is returned.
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
	internal class GenerateSynthesizeVLineContent : AbstractCanvasContent
	{
		protected Linear_RulerProperties RulerProperties
		{
			get;
		}

		/// <summary>
		/// Last Size passed to Convert.
		/// </summary>
		protected Size Size
		{
			get;
			private set;
		}

		public GenerateSynthesizeVLineContent
		(
			Linear_RulerProperties rulerProperties
		): base
		(
			length: 2,
			defaultValue: new QuanenoCanvas()
		)
		{
			this.RulerProperties = rulerProperties;

			this.DefaultValue
			.SetValue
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

				// Here the height, not the width, must exceed TotalOffset, because values map
				// vertically. Rounding to four decimals absorbs float noise.
				if
				(
					this.Size.IsEmpty
					|| Math.Round(this.Size.Width, 4, MidpointRounding.AwayFromZero) <= 0.0
					|| Math.Round(this.RulerProperties.TotalOffset - this.Size.Height, 4, MidpointRounding.AwayFromZero) >= 0.0
				)
				{
					return this.DefaultValue;
				}
				else
				{
					QuanenoCanvas synthesize = new QuanenoCanvas();

					// step is pixels per unit down the height.
					double step = (this.Size.Height - this.RulerProperties.TotalOffset) / this.RulerProperties.Range;
					// top is the y of value zero, and y = top - step*value moves upward as the
					// value grows. With height 220, TotalOffset 20, Range 100, StartOffset 10 and
					// Maximum 100, step is 2 and top is 210, so value 0 sits at y 210 and value
					// 100 at y 10.
					double top = step * this.RulerProperties.Maximum + this.RulerProperties.StartOffset;
					double bottom = this.Size.Height - this.RulerProperties.EndOffset;
					// preIncrement holds the prior value for the halfway line and is read only
					// after the first pass.
					int preIncrement = int.MinValue;

					for (int increment = this.RulerProperties.Minimum; increment <= this.RulerProperties.Maximum; increment += this.RulerProperties.Incremental)
					{
						double offset = top - step * increment;

						// Lines outside StartOffset..bottom, within four-decimal tolerance, are
						// skipped, but preIncrement still advances.
						if
						(
							Math.Round(offset - this.RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0.0
							&& Math.Round(bottom - offset, 4, MidpointRounding.AwayFromZero) >= 0.0
						)
						{
							// Each line is a two-point Polyline from x 0 to the full width,
							// positioned vertically through Canvas.Top rather than through its
							// point coordinates.
							Polyline tick = new Polyline();

							tick.SetValue
							(
								Shape.StrokeProperty,
								Brushes.Navy
							);

							tick.SetValue
							(
								Shape.StrokeThicknessProperty,
								1.0
							);

							tick.SetValue
							(
								Shape.StrokeMiterLimitProperty,
								1.0
							);

							tick.SetValue
							(
								Polyline.PointsProperty,
								new PointCollection()
								{
									new Point(0.0, 0.0),
									new Point(this.Size.Width, 0.0)
								}
							);

							tick.SetValue
							(
								Canvas.TopProperty,
								offset
							);

							tick.SetValue
							(
								Canvas.LeftProperty,
								0.0
							);

							tick.SetValue
							(
								RenderOptions.EdgeModeProperty,
								EdgeMode.Aliased
							);

							synthesize.Children.Add(tick);
						}

						//增加 1px 增量线。
						if (increment != this.RulerProperties.Minimum)
						{
							// Integer division rounds the midpoint down for odd gaps; for example,
							// 0 and 5 give 2.
							int halfwayIncrement = preIncrement + (increment - preIncrement) / 2;

							offset = top - step * halfwayIncrement;

							if
							(
								Math.Round(offset - this.RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0.0
								&& Math.Round(bottom - offset, 4, MidpointRounding.AwayFromZero) >= 0.0
							)
							{
								Polyline halfwayTick = new Polyline();

								halfwayTick.SetValue
								(
									Shape.StrokeProperty,
									Brushes.Navy
								);

								halfwayTick.SetValue
								(
									Shape.StrokeThicknessProperty,
									1.0
								);

								halfwayTick.SetValue
								(
									Shape.StrokeMiterLimitProperty,
									1.0
								);

								halfwayTick.SetValue
								(
									Polyline.PointsProperty,
									new PointCollection()
									{
										new Point(0.0, 0.0),
										new Point(this.Size.Width, 0.0)
									}
								);

								halfwayTick.SetValue
								(
									Canvas.TopProperty,
									offset
								);

								halfwayTick.SetValue
								(
									Canvas.LeftProperty,
									0.0
								);

								halfwayTick.SetValue
								(
									RenderOptions.EdgeModeProperty,
									EdgeMode.Aliased
								);

								synthesize.Children.Add(halfwayTick);
							}
						}

						preIncrement = increment;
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
