/*
 * Draws a preview of one signal as a polyline on a canvas. The drawing is rebuilt whenever the
 * control is resized or its Points list is replaced. X values are spread across the usable width,
 * and Y values from 0 to 255 are mapped from the bottom edge to the top edge. When there are more
 * than twice as many points as pixel columns, the points are first folded into one minimum and one
 * maximum per column. This keeps each column's peaks while drawing far fewer vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Gui.Wpf.Dialog
{
    public class ImportCsvFilePreviewPanel : UserControl
    {
        public List<System.Drawing.Point> Points
        {
            get { return (List<System.Drawing.Point>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// The callback fires only when a different list is assigned. Adding to or removing from
        /// the current list in place does not redraw the preview.
        /// </summary>
        public static DependencyProperty PointsProperty = DependencyProperty.Register(nameof(Points), typeof(List<System.Drawing.Point>), typeof(ImportCsvFilePreviewPanel), new PropertyMetadata(new List<System.Drawing.Point>(), (sender, e) => AnyChange(sender, e)));
        
        private Canvas _content;
        /// <summary>
        /// Leaves two pixels above and below the trace so that lines at Y 0 or 255 are not cut off
        /// by the edge.
        /// </summary>
        private readonly Thickness ContentMargin = new Thickness(0,2,0,2);

        public ImportCsvFilePreviewPanel()
        {
            Grid grid = new Grid();
            // The inner grid copies this control's Background through a binding, so changing
            // Background later needs no redraw.
            grid.SetBinding(BackgroundProperty, new System.Windows.Data.Binding()
            {
                Source = this,
                Path = new PropertyPath(nameof(Background))
            });
            _content = new Canvas();
            _content.SetValue(BackgroundProperty, Brushes.Transparent);
            grid.Children.Add(_content);
            Content = grid;
            // Redraws on each resize, because every coordinate depends on ActualWidth and
            // ActualHeight.
            SizeChanged += (sender, e) =>
            {
                GenerateContent();
            };
        }

        private static void AnyChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImportCsvFilePreviewPanel bg = sender as ImportCsvFilePreviewPanel;
            bg?.GenerateContent();
        }

        private void GenerateContent()
        {
            // Old children are cleared first, so a too-small size below leaves the panel empty
            // instead of showing a stale trace.
            _content.Children.Clear();
            double width = ActualWidth - ContentMargin.Left - ContentMargin.Right;
            double height = ActualHeight - ContentMargin.Top - ContentMargin.Bottom;
            // Before the first layout pass ActualWidth and ActualHeight are 0, so nothing is drawn
            // until the control has a real size.
            if (new double[] { width, height }.Any(item => Math.Round(item, 4) <= 0) == true)
            {
                return;
            }
            PointCollection pc = new PointCollection();

            double scale = 255d;
            int steps = 0;
            // steps ends up as the largest X in the list, or 0 for an empty list. It is the X
            // value that maps to the right edge.
            foreach (System.Drawing.Point item in Points)
            {
                if (item.X > steps)
                {
                    steps = item.X;
                }
            }

            //為了加速描繪，需要避免一次描繪大筆資料，因此進行抽減畫點的動作
            List<System.Drawing.Point> pintPoints = new List<System.Drawing.Point>();
            // Example: width 200 with 1000 points at X 0 to 999 gives steps 999 and step 4.995.
            // Column 0 takes X 0 to 4, column 1 takes X up to 9.99, and about 201 columns are
            // produced.
            if (Points.Count > width * 2)
            {
                double step = steps / width;
                List<int> stepYs = new List<int>();
                int stepIndex = 0;
                int startIndex = 0;
                for (double i = 0; i <= steps; i += step)
                {
                    double stepMaxX = i + step;
                    if (stepMaxX >= steps)
                    {
                        stepMaxX = steps;
                    }
                    // The scan resumes at startIndex and stops at the first point beyond the
                    // column, which relies on Points being ordered by ascending X.
                    for (int j = startIndex; j < Points.Count; j++)
                    {
                        System.Drawing.Point point = Points[j];
                        if (point.X <= stepMaxX)
                        {
                            stepYs.Add(point.Y);
                        }
                        else
                        {
                            startIndex = j;
                            break;
                        }
                    }
                    if (stepYs.Count > 0)
                    {
                        stepYs.Sort();
                        int stepMinY = stepYs[0];
                        int stepMaxY = stepYs[stepYs.Count - 1];
                        System.Drawing.Point stepMinPoints = new System.Drawing.Point(stepIndex, stepMinY);
                        System.Drawing.Point stepMaxPoints = new System.Drawing.Point(stepIndex, stepMaxY);
                        pintPoints.Add(stepMinPoints);
                        // A flat column adds one vertex. Otherwise min and then max are added at
                        // the same X, drawing a vertical stroke that covers the column's whole
                        // range.
                        if (stepMinY != stepMaxY)
                        {
                            pintPoints.Add(stepMaxPoints);
                        }
                    }
                    else
                    {
                        // A column with no points repeats the previous Y so the line stays
                        // continuous. Empty leading columns add nothing.
                        if (pintPoints.Count > 0)
                        {
                            System.Drawing.Point sourcePoint = pintPoints[pintPoints.Count - 1];
                            System.Drawing.Point stepPoint = new System.Drawing.Point(stepIndex, sourcePoint.Y);
                            pintPoints.Add(stepPoint);
                        }
                    }
                    stepYs.Clear();
                    ++stepIndex;
                }
            }
            else
            {
                pintPoints = Points;
            }

            foreach (System.Drawing.Point item in pintPoints)
            {
                // Reduced points already carry a pixel column index as X, so only the unreduced
                // path scales X by width / steps.
                double pointX = item.X * (Points.Count > width * 2 ? 1 : (width / steps)) + ContentMargin.Left;
                // Example: with height 100, Y 51 gives 100 - 0.2 * 100 = 80, plus the top margin
                // of 2, so 82.
                double pointY = (height - (item.Y / scale) * height) + ContentMargin.Top;
                if (pointY < 0)
                {
                    pointY = 0;
                }
                else if (pointY > ActualHeight)
                {
                    pointY = ActualHeight;
                }
                Point pc1 = new Point(pointX, pointY);
                pc.Add(pc1);
            }

            Polyline polyline = new Polyline()
            {
                StrokeThickness = 1d,
                StrokeMiterLimit = 1d
            };
            // Stroke is bound to Foreground, so colour changes apply without regenerating the
            // points.
            polyline.SetBinding(Polyline.StrokeProperty, new System.Windows.Data.Binding()
            {
                Source = this,
                Path = new PropertyPath(nameof(Foreground))
            });
            if (pc.Count > 0)
            {
                // Aliased edges keep the one-pixel trace crisp instead of blurred by antialiasing.
                polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                polyline.SetValue(Polyline.PointsProperty, pc);
                _content.Children.Add(polyline);
            }
        }
    }
}
