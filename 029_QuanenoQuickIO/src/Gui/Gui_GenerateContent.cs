/*
 * WPF multi-value converters that turn bound values into brushes and generated visual trees for
 * editor panels. The brush converter maps HSL bytes to a media color and pushes that color into an
 * RGBColor while an HSLColor lock flag is raised. The polygon converter builds one hoverable
 * polygon per color point and fills a shared selection collection as the mouse enters and leaves.
 * For interior points it adds a delete command that removes the point and refreshes the panel's
 * two multi-bindings. The grid converters build a common-by-segment grid of bordered cells and
 * paint red the cells an animator point covers; the demo variant caches its grid between calls.
 * The ruler converter draws row separators, pin labels sharing one shrunk font size, and a
 * two-tone outline.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Converts three bound byte values, in hue, saturation, luminosity order, into a
    /// SolidColorBrush. Each successful call also writes the resulting RGB channels into RGBColor.
    /// Anything that fails falls back to the white brush passed to the base.
    /// </summary>
    internal class GenerateSynthesizeColorPickerDisplayBorder : IMultiValueConverters<SolidColorBrush>
    {
        /// <summary>
        /// Its IsLock flag is raised only for the span of the RGBColor update in Convert.
        /// </summary>
        protected HSLColor HSLColor { get; }
        /// <summary>
        /// Receives the RGB channels of every color this converter produces.
        /// </summary>
        protected RGBColor RGBColor { get; }
        public GenerateSynthesizeColorPickerDisplayBorder(RGBColor rgbColor, HSLColor lsbColor) : base(3, Brushes.White)
        {
            this.RGBColor = rgbColor;
            this.HSLColor = lsbColor;
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The check compares exact runtime types, so a boxed int holding a small number
                // still fails and yields the white default.
                if (!this.VerifyValues(values) || values[0].GetType() != typeof(byte) || values[1].GetType() != typeof(byte) || values[2].GetType() != typeof(byte))
                {
                    return this.DefaultValue;
                }
                HSLColor color = new HSLColor((byte)values[0], (byte)values[1], (byte)values[2]);
                // Hue is scaled by 239 and saturation and luminosity by 240 before conversion.
                // Traced: hue 239 gives 1.0, saturation 120 gives 0.5 and luminosity 240 gives
                // 1.0.
                System.Windows.Media.Color mediaColor = GuiCalculateUtil.HSLToRGB(color.Hue.Value / 239d, color.Saturation.Value / 240d, color.Luminosity.Value / 240d);
                // The lock flag brackets the Chnage call, so it is raised only while RGBColor
                // receives the new channels.
                this.HSLColor.IsLock = true;
                this.RGBColor.Chnage(mediaColor.R, mediaColor.G, mediaColor.B);
                this.HSLColor.IsLock = false;
                // A new brush is returned on every call; no brush is shared between calls.
                return new SolidColorBrush(mediaColor);
            }
            catch (Exception)
            {
                return this.DefaultValue;
            }
        }
    }
    /// <summary>
    /// Builds a canvas holding one polygon per color point. Each polygon is placed horizontally by
    /// its sample offset from the first point and colored through its own HSL multi-binding.
    /// Hovering adds the polygon to a shared selection and leaving removes it. Interior points also
    /// get a context menu that deletes them.
    /// </summary>
    internal class GenerateSynthesizeTakeTurnEditPolygonContent : AbstractCanvasContent
    {
        /// <summary>
        /// Shared with the caller. It holds the polygons currently under the mouse and is emptied
        /// on every rebuild, because the old polygons are discarded.
        /// </summary>
        protected BaseOption<System.Collections.ObjectModel.ObservableCollection<TakeTurnEditPolygon>> SelectPolygons { get; }
        protected TakeTurnEditPanel Panel { get; }
        /// <summary>
        /// The last accepted inputs. They are kept so the hover and position code reads the same
        /// collection the canvas was built from.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<ColorPoint> ColorPoints { get; private set; }
        protected Selected Selected { get; private set; }
        protected Size Size { get; private set; }
        public GenerateSynthesizeTakeTurnEditPolygonContent(BaseOption<System.Collections.ObjectModel.ObservableCollection<TakeTurnEditPolygon>> selectPolygons, TakeTurnEditPanel panel) : base(3, new QuanenoCanvas())
        {
            this.SelectPolygons = selectPolygons;
            this.Panel = panel;
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Exact type equality is required, so a subclass of ObservableCollection or a
                // boxed value of another type returns the default canvas.
                if (!this.VerifyValues(values) || values[0].GetType() != typeof(System.Collections.ObjectModel.ObservableCollection<ColorPoint>) || values[1].GetType() != typeof(Selected) || values[2].GetType() != typeof(Size))
                {
                    return this.DefaultValue;
                }
                this.ColorPoints = (System.Collections.ObjectModel.ObservableCollection<ColorPoint>)values[0];
                this.Selected = (Selected)values[1];
                this.Size = (Size)values[2];
                if (this.Size.IsEmpty)
                {
                    return this.DefaultValue;
                }
                QuanenoCanvas content = new QuanenoCanvas();
                this.SelectPolygons.Value.Clear();
                // Horizontal pixels per unit of sample, after keeping 13 pixels back from the
                // width. Example: width 213 and Selected.Length 100 give 2 pixels per unit.
                double pointWidth = (this.Size.Width - 13) / this.Selected.Length;
                foreach (ColorPoint point in this.ColorPoints)
                {
                    TakeTurnEditPolygon polygon = new TakeTurnEditPolygon();
                    polygon.SetValue(TakeTurnEditPolygon.CursorProperty, System.Windows.Input.Cursors.Hand);
                    polygon.SetValue(TakeTurnEditPolygon.TagProperty, point);
                    // The source is the GradualChange option's Value, and the path reads Value
                    // again from that object. The binding is one-way, so the polygon never writes
                    // back into the point.
                    polygon.SetBinding(TakeTurnEditPolygon.GradualChangeProperty, new Binding
                    {
                        Path = new PropertyPath("Value"),
                        Mode = BindingMode.OneWay,
                        Source = point.GradualChange.Value
                    });
                    // Each polygon gets its own converter instance with fresh RGBColor and
                    // HSLColor objects. The converter's RGB write-back therefore touches only
                    // objects private to this binding.
                    polygon.SetBinding(TakeTurnEditPolygon.BrushProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeColorPickerDisplayBorder(new RGBColor(0, 0, 0), new HSLColor(0, 0, 0)),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = point.HSLColor.Hue,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = point.HSLColor.Saturation,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = point.HSLColor.Luminosity,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    // Left edge = offset from the first point's sample times pointWidth, minus
                    // 0.5, rounded away from zero. Example: offset 10 at 2 px gives 19.5, which
                    // becomes 20. The first point itself gives -0.5, which becomes -1.
                    polygon.SetValue(Canvas.LeftProperty, Math.Round((point.Sample.Value - this.ColorPoints[0].Sample.Value) * pointWidth - 0.5, 0, MidpointRounding.AwayFromZero));
                    // The IndexOf guard keeps a polygon from entering the selection twice if enter
                    // fires repeatedly.
                    polygon.MouseEnter += (sender, args) =>
                    {
                        if (sender is TakeTurnEditPolygon takeTurnEditPolygon && this.SelectPolygons.Value.IndexOf(takeTurnEditPolygon) == -1)
                        {
                            this.SelectPolygons.Value.Add(takeTurnEditPolygon);
                        }
                    };
                    // Only polygons actually in the selection are removed, so a leave after a
                    // rebuild cleared the list does nothing.
                    polygon.MouseLeave += (sender, args) =>
                    {
                        if (sender is TakeTurnEditPolygon takeTurnEditPolygon && this.SelectPolygons.Value.IndexOf(takeTurnEditPolygon) != -1)
                        {
                            this.SelectPolygons.Value.Remove(takeTurnEditPolygon);
                        }
                    };
                    // Points whose sample equals the first or last point's sample get no menu and
                    // so cannot be deleted this way. This comparison is by value, so any point
                    // sharing an end sample is also excluded.
                    if (point.Sample.Value != this.ColorPoints[0].Sample.Value && point.Sample.Value != this.ColorPoints[this.ColorPoints.Count - 1].Sample.Value)
                    {
                        ContextMenu menu = new ContextMenu();
                        MenuItem item = new MenuItem();
                        // The header text comes from the application's XmlLanguageDataProvider
                        // resource at XPath DeleteTitle, so it follows the loaded language data.
                        item.SetBinding(MenuItem.HeaderProperty, new Binding
                        {
                            Source = System.Windows.Application.Current.Resources["XmlLanguageDataProvider"],
                            XPath = "DeleteTitle"
                        });
                        item.Command = new DeletePolygonCommand(point, this.ColorPoints, this.Panel);
                        menu.Items.Add(item);
                        polygon.ContextMenu = menu;
                    }
                    content.Children.Add(polygon);
                }
                return content;
            }
            catch
            {
                // Any exception during the build, including a bad cast, returns the shared default
                // canvas.
                return this.DefaultValue;
            }
        }
        /// <summary>
        /// Deletes one color point from the live collection, then asks the panel to re-read its
        /// background and polygon multi-bindings. This is how the removal becomes visible.
        /// </summary>
        internal class DeletePolygonCommand : Command.ICommands
        {
            protected ColorPoint ColorPoint { get; }
            protected System.Collections.ObjectModel.ObservableCollection<ColorPoint> ColorPoints { get; }
            protected TakeTurnEditPanel Panel { get; }
            public DeletePolygonCommand(ColorPoint colorPoint, System.Collections.ObjectModel.ObservableCollection<ColorPoint> colorPoints, TakeTurnEditPanel panel)
            {
                this.ColorPoint = colorPoint;
                this.ColorPoints = colorPoints;
                this.Panel = panel;
            }
            public override void Execute(object parameter)
            {
                // A point already removed is ignored, so running the command twice removes nothing
                // more and triggers no refresh.
                if (this.ColorPoints.IndexOf(this.ColorPoint) != -1)
                {
                    this.ColorPoints.Remove(this.ColorPoint);
                    // Both refreshes are skipped silently when the panel has no expression yet.
                    // The background is refreshed before the polygons.
                    this.Panel.BackgroundMultiBindingExpression?.UpdateTarget();
                    this.Panel.PolygonsMultiBindingExpression?.UpdateTarget();
                }
            }
        }
    }
    /// <summary>
    /// Builds an editable grid with one star-sized row per common and one column per segment. When
    /// the focused point belongs to the bound collection, the cells listed in its coordinates are
    /// painted red. Input order is common count, segment count, size, focus point and point
    /// collection.
    /// </summary>
    internal class GenerateAnimatorComSegEditContent : IMultiValueConverters<Grid>
    {
        protected int CommonCount { get; private set; }
        protected int SegmentCount { get; private set; }
        protected Size Size { get; private set; }
        protected AnimatorPoint FocusPoint { get; private set; }
        protected System.Collections.ObjectModel.ObservableCollection<AnimatorPoint> Points { get; private set; }
        /// <summary>
        /// The length passed to the base defaults to 6, although Convert reads only the first five
        /// values.
        /// </summary>
        public GenerateAnimatorComSegEditContent(int length = 6) : base(length, new Grid())
        {
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only the first three values are type-checked. The focus point and collection are
                // read with as, so a wrong type simply becomes null.
                if (!this.VerifyValues(values) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(Size))
                {
                    return this.DefaultValue;
                }
                this.CommonCount = (int)values[0];
                this.SegmentCount = (int)values[1];
                this.Size = (Size)values[2];
                this.FocusPoint = values[3] as AnimatorPoint;
                this.Points = values[4] as System.Collections.ObjectModel.ObservableCollection<AnimatorPoint>;
                if (this.Size == Size.Empty)
                {
                    return this.DefaultValue;
                }
                Grid content = new Grid();
                for (int i = 0; i < this.CommonCount; i++)
                {
                    content.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                }
                for (int i = 0; i < this.SegmentCount; i++)
                {
                    content.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                }
                for (int i = 0; i < this.CommonCount; i++)
                {
                    for (int j = 0; j < this.SegmentCount; j++)
                    {
                        Border border = new Border();
                        border.SetValue(Border.BorderBrushProperty, Brushes.Black);
                        // Cells draw only the edges their neighbors do not, so shared borders stay
                        // one pixel wide. In a 2x2 grid, cell (0,0) draws all sides and (0,1)
                        // omits its left. Cell (1,0) omits its top, and (1,1) draws only right and
                        // bottom.
                        if (i == 0 && j == 0)
                        {
                            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                        }
                        else if (j == 0)
                        {
                            border.SetValue(Border.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
                        }
                        else if (i == 0)
                        {
                            border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 1, 1, 1));
                        }
                        else
                        {
                            border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
                        }
                        border.SetValue(Grid.RowProperty, i);
                        border.SetValue(Grid.ColumnProperty, j);
                        // Highlighting happens only when the focus point is in Points. Otherwise
                        // the cells keep an unset background.
                        if (this.FocusPoint != null && this.Points != null && this.Points.IndexOf(this.FocusPoint) != -1)
                        {
                            border.SetValue(Border.SnapsToDevicePixelsProperty, false);
                            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
                            // Any runs at once, so the lambda sees the current i and j even though
                            // the loop variables are shared across iterations. The row maps to
                            // Common and the column to Segment.
                            if (this.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                            {
                                border.SetValue(Border.BackgroundProperty, Brushes.Red);
                            }
                        }
                        content.Children.Add(border);
                    }
                }
                return content;
            }
            catch
            {
                return this.DefaultValue;
            }
        }
    }
    /// <summary>
    /// Produces a preview grid for one animator point and reuses the same Grid instance across
    /// calls. The cells are rebuilt only when the common or segment count changes. The red cells
    /// are repainted only when the point's coordinates differ from the last snapshot taken.
    /// </summary>
    internal class GenerateAnimatorComSegDemoContent : IMultiValueConverters<Grid>
    {
        protected int CommonCount { get; private set; }
        protected int SegmentCount { get; private set; }
        protected Size Size { get; private set; }
        protected AnimatorPoint DemoPoint { get; private set; }
        /// <summary>
        /// Cache state: the counts the cached grid was built for, the grid itself, and a snapshot
        /// of the coordinates last painted. The counts start at zero, so the first call with
        /// nonzero counts always builds.
        /// </summary>
        protected int TempCommonCount { get; private set; }
        protected int TempSegmentCount { get; private set; }
        protected Grid TempGrid { get; private set; }
        protected System.Collections.ObjectModel.ObservableCollection<QFile.AnimatorCoordinate> Coordinates { get; private set; }
        public GenerateAnimatorComSegDemoContent() : base(4, new Grid())
        {
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Every value must match its exact type, which also means the point in values[0]
                // must be non-null to pass.
                if (!this.VerifyValues(values) || values[0].GetType() != typeof(AnimatorPoint) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(int) || values[3].GetType() != typeof(Size))
                {
                    return this.DefaultValue;
                }
                this.DemoPoint = values[0] as AnimatorPoint;
                this.CommonCount = (int)values[1];
                this.SegmentCount = (int)values[2];
                this.Size = (Size)values[3];
                if (this.Size == Size.Empty)
                {
                    return this.DefaultValue;
                }
                // On a count change, the grid is rebuilt from scratch. Setting Coordinates to null
                // forces the repaint below even if the point's coordinates are unchanged.
                if (this.CommonCount != this.TempCommonCount || this.SegmentCount != this.TempSegmentCount)
                {
                    this.TempCommonCount = this.CommonCount;
                    this.TempSegmentCount = this.SegmentCount;
                    this.TempGrid = new Grid();
                    this.Coordinates = null;
                    for (int i = 0; i < this.CommonCount; i++)
                    {
                        this.TempGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });
                    }
                    for (int i = 0; i < this.SegmentCount; i++)
                    {
                        this.TempGrid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                    }
                    for (int i = 0; i < this.CommonCount; i++)
                    {
                        for (int j = 0; j < this.SegmentCount; j++)
                        {
                            Border border = new Border();
                            border.SetValue(Border.BorderBrushProperty, Brushes.Black);
                            if (i == 0 && j == 0)
                            {
                                border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                            }
                            else if (j == 0)
                            {
                                border.SetValue(Border.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
                            }
                            else if (i == 0)
                            {
                                border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 1, 1, 1));
                            }
                            else
                            {
                                border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
                            }
                            border.SetValue(Grid.RowProperty, i);
                            border.SetValue(Grid.ColumnProperty, j);
                            border.SetValue(Border.SnapsToDevicePixelsProperty, false);
                            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
                            this.TempGrid.Children.Add(border);
                        }
                    }
                }
                if (this.DemoPoint == null)
                {
                    return this.TempGrid;
                }
                // The grid needs repainting when there is no snapshot or when the number of
                // coordinates differs.
                bool isChanged = this.Coordinates == null || this.Coordinates.Count != this.DemoPoint.Coordinates.Value.Count;
                if (!isChanged)
                {
                    // With equal counts, each current coordinate must match some snapshot entry on
                    // both Common and Segment. Example: snapshot {(0,1),(1,2)} against current
                    // {(0,1),(2,2)} has no match for (2,2), so the grid is repainted.
                    foreach (QFile.AnimatorCoordinate coordinate in this.DemoPoint.Coordinates.Value)
                    {
                        if (!this.Coordinates.Any(localCoordinate => coordinate.Common == localCoordinate.Common && coordinate.Segment == localCoordinate.Segment))
                        {
                            isChanged = true;
                        }
                    }
                }
                if (!isChanged)
                {
                    return this.TempGrid;
                }
                // Every border is first reset to transparent and then reddened if a coordinate
                // matches its Grid.Row and Grid.Column. This clears cells left over from the
                // previous point.
                foreach (Border border in this.TempGrid.Children.OfType<Border>())
                {
                    border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
                    if (this.DemoPoint.Coordinates.Value.Any(coordinate => coordinate.Common == (int)border.GetValue(Grid.RowProperty) && coordinate.Segment == (int)border.GetValue(Grid.ColumnProperty)))
                    {
                        border.SetValue(Border.BackgroundProperty, Brushes.Red);
                    }
                }
                if (this.DemoPoint != null)
                {
                    // A new collection is built, so adding or removing on the point's own
                    // coordinate collection leaves this snapshot as it was for the next
                    // comparison.
                    this.Coordinates = new System.Collections.ObjectModel.ObservableCollection<QFile.AnimatorCoordinate>();
                    foreach (QFile.AnimatorCoordinate coordinate in this.DemoPoint.Coordinates.Value)
                    {
                        this.Coordinates.Add(coordinate);
                    }
                }
                // The same Grid instance is returned; its borders have been recolored in place.
                return this.TempGrid;
            }
            catch
            {
                return this.DefaultValue;
            }
        }
    }
    /// <summary>
    /// Draws the vertical pin ruler beside the common rows. It adds a separator line between rows
    /// and centers a number label in each row. All labels share the smallest font that fits, and
    /// the ruler is framed by a white top-left and black bottom-right outline.
    /// </summary>
    internal class GenerateAnimatorComSegHorizontalRulerContent : IMultiValueConverters<Canvas>
    {
        protected int CommonCount { get; private set; }
        protected int SegmentCount { get; private set; }
        protected Size Size { get; private set; }
        protected int StartPin { get; private set; }
        public GenerateAnimatorComSegHorizontalRulerContent() : base(4, new QuanenoCanvas())
        {
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValues(values) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(Size) || values[3].GetType() != typeof(int))
                {
                    return this.DefaultValue;
                }
                this.CommonCount = (int)values[0];
                this.SegmentCount = (int)values[1];
                this.Size = (Size)values[2];
                this.StartPin = (int)values[3];
                if (this.Size.IsEmpty)
                {
                    return this.DefaultValue;
                }
                QuanenoCanvas content = new QuanenoCanvas();
                // Row height leaves one pixel for the outline. Example: height 101 with 4 commons
                // gives 25 per row.
                double segmentHeight = (this.Size.Height - 1) / this.CommonCount;
                // The loop starts at 1, so there is no separator above the first row. Each line
                // sits at i times the row height plus 1, which is 26, 51 and 76 in the example.
                for (int i = 1; i < this.CommonCount; i++)
                {
                    Polyline polyline = new Polyline();
                    polyline.SetValue(Polyline.StrokeProperty, Brushes.White);
                    polyline.SetValue(Polyline.StrokeThicknessProperty, 1.0);
                    polyline.SetValue(Polyline.PointsProperty, new PointCollection
                    {
                        new Point(0, i * segmentHeight + 1),
                        new Point(this.Size.Width, i * segmentHeight + 1)
                    });
                    polyline.SetValue(Canvas.TopProperty, 0.0);
                    polyline.SetValue(Canvas.LeftProperty, 0.0);
                    polyline.SetValue(Polyline.SnapsToDevicePixelsProperty, false);
                    content.Children.Add(polyline);
                }
                System.Collections.Generic.List<double> fontSizeCollection = new System.Collections.Generic.List<double>();
                for (int i = 0; i < this.CommonCount; i++)
                {
                    // The label is StartPin plus the row index plus the segment count. With
                    // StartPin 1 and 8 segments, row 0 reads "9" and row 1 reads "10".
                    string rowLabel = $"{this.StartPin + i + this.SegmentCount}";
                    double fontSize = 12;
                    System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(rowLabel, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Settings.FontTypeface, fontSize, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(content).PixelsPerDip);
                    // The font shrinks by 0.1 from 12 until the text height plus 2 fits in the
                    // row. The loop also stops once the size drops below 2, so very short rows
                    // still end with a small positive size.
                    while (segmentHeight < formattedText.Height + 2 && fontSize >= 2)
                    {
                        fontSize -= 0.1;
                        formattedText = new System.Windows.Media.FormattedText(rowLabel, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Settings.FontTypeface, fontSize, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(content).PixelsPerDip);
                    }
                    fontSizeCollection.Add(fontSize);
                }
                // The minimum is taken so every row uses one size. With zero commons the list is
                // empty, Min throws, and the catch returns the default canvas.
                double minFontSize = fontSizeCollection.Min();
                for (int i = 0; i < this.CommonCount; i++)
                {
                    TextBlock text = new TextBlock();
                    text.SetValue(TextBlock.TextProperty, $"{this.StartPin + i + this.SegmentCount}");
                    text.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
                    System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, Settings.FontTypeface, minFontSize, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(text).PixelsPerDip);
                    text.SetValue(TextBlock.FontSizeProperty, minFontSize);
                    // The label is measured again at the shared size, then centered horizontally
                    // in the ruler and vertically within its own row.
                    text.SetValue(Canvas.LeftProperty, (this.Size.Width - formattedText.Width) / 2);
                    text.SetValue(Canvas.TopProperty, i * segmentHeight + (segmentHeight - formattedText.Height) / 2);
                    content.Children.Add(text);
                }
                // White strokes run along the top and left edges and black strokes along the
                // bottom and right, giving a raised look. Both outlines are added last, so they
                // draw over the separators and labels.
                Polyline top = new Polyline();
                top.SetValue(Polyline.StrokeProperty, Brushes.White);
                top.SetValue(Polyline.StrokeThicknessProperty, 1.0);
                top.SetValue(Polyline.PointsProperty, new PointCollection
                {
                    new Point(this.Size.Width, 1),
                    new Point(0, 1),
                    new Point(0, this.Size.Height - 1)
                });
                top.SetValue(Canvas.TopProperty, 0.0);
                top.SetValue(Canvas.LeftProperty, 0.0);
                top.SetValue(Polyline.SnapsToDevicePixelsProperty, false);
                content.Children.Add(top);
                Polyline bottom = new Polyline();
                bottom.SetValue(Polyline.StrokeProperty, Brushes.Black);
                bottom.SetValue(Polyline.StrokeThicknessProperty, 1.0);
                bottom.SetValue(Polyline.PointsProperty, new PointCollection
                    {
                        new Point(0, this.Size.Height - 1),
                        new Point(this.Size.Width, this.Size.Height - 1),
                        new Point(this.Size.Width, 0)
                    });
                bottom.SetValue(Canvas.TopProperty, 0.0);
                bottom.SetValue(Canvas.LeftProperty, 0.0);
                bottom.SetValue(Polyline.SnapsToDevicePixelsProperty, false);
                content.Children.Add(bottom);
                return content;
            }
            catch
            {
                return this.DefaultValue;
            }
        }
    }
}
