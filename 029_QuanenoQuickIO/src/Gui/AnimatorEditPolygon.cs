/*
 * Draws the marker that stands for one animator point. The constructor builds the shapes once: the
 * outline, the focus triangle and an empty matrix canvas. Changing Coordinates, CommonCount or
 * SegmentCount rebuilds only the matrix cells through Redraw. IsFocus only shows or hides the
 * triangle.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.QFile;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Marker of one animator point on a fixed 28 by 40 canvas: a pentagon whose body shows the
    /// LED matrix of the point (CommonCount rows by SegmentCount columns, the lit coordinates
    /// filled), with a triangle near the tip while the point has the focus.
    /// </summary>
    internal class AnimatorEditPolygon : UserControl
    {
        /// <summary>
        /// The matrix starts one unit below BodyTop and one unit in from the left edge, so a 26 by
        /// 26 area fits inside the 28-unit-wide outline.
        /// </summary>
        private const double BodyTop = 12;
        private const double BodySize = 26;

        /// <summary>
        /// The callback runs only when a new collection is assigned; items added to or removed from
        /// the same collection do not trigger a redraw.
        /// </summary>
        public static DependencyProperty CoordinatesProperty = DependencyProperty.Register("Coordinates", typeof(ObservableCollection<AnimatorCoordinate>), typeof(AnimatorEditPolygon), new PropertyMetadata(null, Redraw));

        /// <summary>
        /// Both counts default to 8, so a new marker has an 8 by 8 grid.
        /// </summary>
        public static DependencyProperty CommonCountProperty = DependencyProperty.Register("CommonCount", typeof(int), typeof(AnimatorEditPolygon), new PropertyMetadata(8, Redraw));

        public static DependencyProperty SegmentCountProperty = DependencyProperty.Register("SegmentCount", typeof(int), typeof(AnimatorEditPolygon), new PropertyMetadata(8, Redraw));

        /// <summary>
        /// Hidden keeps the triangle's place in the layout, so the marker never changes size when
        /// the focus changes.
        /// </summary>
        public static DependencyProperty IsFocusProperty = DependencyProperty.Register("IsFocus", typeof(bool), typeof(AnimatorEditPolygon), new PropertyMetadata(false, (obj, args) => ((AnimatorEditPolygon)obj)._focus.Visibility = (bool)args.NewValue ? Visibility.Visible : Visibility.Hidden));

        public ObservableCollection<AnimatorCoordinate> Coordinates
        {
            get => (ObservableCollection<AnimatorCoordinate>)GetValue(CoordinatesProperty);
            set => SetValue(CoordinatesProperty, value);
        }

        public int CommonCount
        {
            get => (int)GetValue(CommonCountProperty);
            set => SetValue(CommonCountProperty, value);
        }

        public int SegmentCount
        {
            get => (int)GetValue(SegmentCountProperty);
            set => SetValue(SegmentCountProperty, value);
        }

        public bool IsFocus
        {
            get => (bool)GetValue(IsFocusProperty);
            set => SetValue(IsFocusProperty, value);
        }

        /// <summary>
        /// Created once and reused: each redraw clears this canvas and fills it again.
        /// </summary>
        private readonly Canvas _matrix = new Canvas();
        private readonly Polygon _focus = new Polygon();

        internal AnimatorEditPolygon()
        {
            var canvas = new Canvas { Width = 28, Height = 40 };

            // The tip is at (14, 0), the sloping edges meet the sides at y = 11, and the bottom
            // spans the full 28 by 40 box.
            var polygon = new Polygon
            {
                Points = new PointCollection { new Point(14, 0), new Point(0, 11), new Point(0, 40), new Point(28, 40), new Point(28, 11), new Point(14, 0) },
                Stroke = Brushes.Black,
                StrokeThickness = 1.0,
                Fill = new SolidColorBrush(GuiFactory.StringToColor("#FF9696FF"))
            };
            polygon.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            canvas.Children.Add(polygon);

            // The triangle sits just under the tip, from (14, 4) down to y = 10, inside the
            // sloping part of the outline.
            _focus.Points = new PointCollection { new Point(14, 4), new Point(9, 10), new Point(19, 10), new Point(14, 4) };
            _focus.Stroke = Brushes.Black;
            _focus.StrokeThickness = 1.0;
            _focus.Fill = Brushes.Red;
            _focus.Visibility = Visibility.Hidden;
            _focus.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            canvas.Children.Add(_focus);

            // This places the matrix at (1, 13), below where the sloping edges meet the sides.
            Canvas.SetLeft(_matrix, 1);
            Canvas.SetTop(_matrix, BodyTop + 1);
            canvas.Children.Add(_matrix);

            Content = canvas;
            // The control's own size matches the canvas so that layout reserves exactly the
            // marker's area.
            Width = 28;
            Height = 40;
        }

        private static void Redraw(DependencyObject obj, DependencyPropertyChangedEventArgs args) => ((AnimatorEditPolygon)obj).DrawMatrix();

        /// <summary>
        /// One cell per lit coordinate; coordinates outside the matrix are not drawn.
        /// </summary>
        private void DrawMatrix()
        {
            // Cells are cleared first, so a marker with null data or zero counts is left empty.
            _matrix.Children.Clear();
            // Counts of zero or less would give cells of infinite or negative size, so nothing is
            // drawn.
            if (Coordinates == null || CommonCount <= 0 || SegmentCount <= 0)
                return;

            // Cells split the 26-unit body evenly; for example, 8 segments give cells 3.25 wide,
            // and 4 commons give cells 6.5 high.
            var cellWidth = BodySize / SegmentCount;
            var cellHeight = BodySize / CommonCount;
            foreach (var coordinate in Coordinates)
            {
                // Coordinates outside the current grid are skipped, so data left over from a
                // larger grid does not spill outside the body.
                if (coordinate.Common < 0 || coordinate.Common >= CommonCount || coordinate.Segment < 0 || coordinate.Segment >= SegmentCount)
                    continue;
                var cell = new Rectangle { Width = cellWidth, Height = cellHeight, Fill = Brushes.Yellow };
                // Segment picks the column and Common picks the row; for example, segment 2 with a
                // width of 3.25 starts at 6.5.
                Canvas.SetLeft(cell, coordinate.Segment * cellWidth);
                Canvas.SetTop(cell, coordinate.Common * cellHeight);
                _matrix.Children.Add(cell);
            }
        }
    }
}
