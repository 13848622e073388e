/*
 * Draws an editable envelope curve: a black plot with grid lines, a value ruler on its right, a
 * position ruler below it, and the nodes of EnvelopeNodes shown as draggable ellipses joined by a
 * polyline. Each node is mapped to pixels by the same scale formulas the rulers and grid lines
 * use, and GetNode maps pixels back to rounded, clamped node values. Any change to the node
 * collection rebuilds the ellipses and EnvelopePoints. A left click on empty plot inserts a node
 * in abscissa order, a right click removes an inner node, and a left press on a node starts a
 * drag. During a drag only the ellipse and EnvelopePoints move; the node itself is rewritten when
 * a low-level mouse hook reports the left button's release, and the hook is then removed.
 */
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PointCollectionConverter = Quaneno.Quick_IO.Core.PointCollectionConverter;
using PointsObservableCollection = Quaneno.Quick_IO.Core.PointsObservableCollection;

namespace Quaneno.Gui.Wpf
{
    public class EnvelopeEditor : NotifyUserControl
    {
        #region Variable
        /// <summary>
        /// Ruler canvases and plot canvas; each one is cleared and rebuilt whole by its Generate
        /// method rather than patched.
        /// </summary>
        private readonly Canvas _synthesizeEditorHRulerContent;
        private readonly Canvas _synthesizeEditorVRulerContent;
        private readonly Canvas _editAreaSelectedRectanglesContent;

        /// <summary>
        /// Diameter of a node ellipse. An ellipse's left is nodeX - Width / 2 + 1, so Left + Width
        /// / 2 - 1 recovers nodeX; this offset pair recurs wherever ellipses and pixels are
        /// converted.
        /// </summary>
        private readonly Size _ellipseSize = new Size(9, 9);
        /// <summary>
        /// Used only to measure label text with FormattedText when placing labels; the TextBlocks
        /// themselves set no font family.
        /// </summary>
        private readonly Typeface fontTypeface = new Typeface("微軟正黑體");
        private readonly Double _fontSize = 12;

        /// <summary>
        /// Ellipses the pointer is over, added on MouseEnter and removed on MouseLeave; when it is
        /// not empty, a press acts on its first item.
        /// </summary>
        private readonly ObservableCollection<Ellipse> _mouseEnterEllipse = new ObservableCollection<Ellipse>();
        /// <summary>
        /// Last sizes reported by SizeChanged for the rulers and the plot; every pixel mapping
        /// reads these, so they stay zero until the first layout pass.
        /// </summary>
        private Size _synthesizeEditorHRulerSize;
        private Size _synthesizeEditorVRulerSize;
        private Size _areaSelectedRectanglesSize;

        private readonly Brush _lineBrush = Brushes.Blue;
        private readonly Brush _rulerLineBrush = Brushes.LightBlue;
        private readonly Brush _backgroundBrush = Brushes.Black;
        private readonly Brush _ellipseSelectBrush = Brushes.Red;
        private readonly Brush _ellipseBrush = Brushes.White;
        /// <summary>
        /// Coordinate label for a hovered or dragged node; it is recreated each time
        /// GenerateEditAreaSelectedRectanglesControl gets past its size check.
        /// </summary>
        private TextBlock _textBlock;
        /// <summary>
        /// The constructor sets the editor pair to the same instances as the synthesize pair, so
        /// formulas that mix the two read the same offsets and ranges.
        /// </summary>
        private readonly RulerProperties
            _synthesizeEditorHRulerProperties,
            _synthesizeEditorVRulerProperties,
            _editorHRulerProperties,
            _editorVRulerProperties;
        private ItemsControl itemsControl;
        /// <summary>
        /// True from a left press on a node until the hooked button release; _currentEllipse is the
        /// ellipse being dragged during that span.
        /// </summary>
        private bool _editing;
        private Ellipse _currentEllipse;
        #endregion

        #region Member
        #region Dependency
        /// <summary>
        /// Source for the ItemsControl on the plot. An ellipse's index in this list is used as the
        /// index into EnvelopeNodes and EnvelopePoints.
        /// </summary>
        internal static DependencyProperty EnvelopeEllipsesProperty =
            DependencyProperty.Register("EnvelopeEllipses",
                typeof(ObservableCollection<Ellipse>),
                typeof(EnvelopeEditor),
                new PropertyMetadata(new ObservableCollection<Ellipse>()));

        internal ObservableCollection<Ellipse> EnvelopeEllipses
        {
            get => (ObservableCollection<Ellipse>)GetValue(EnvelopeEllipsesProperty);
            set => SetValue(EnvelopeEllipsesProperty, value);
        }

        /// <summary>
        /// Polyline vertices in pixels, one per drawn ellipse and at the same index. The polyline
        /// binds to this property, so code assigns a fresh collection after edits to make the
        /// property value itself change.
        /// </summary>
        internal static DependencyProperty EnvelopePointsProperty =
           DependencyProperty.Register("EnvelopePoints",
               typeof(PointsObservableCollection),
               typeof(EnvelopeEditor),
               new PropertyMetadata(new PointsObservableCollection()));

        internal PointsObservableCollection EnvelopePoints
        {
            get => (PointsObservableCollection)GetValue(EnvelopePointsProperty);
            set => SetValue(EnvelopePointsProperty, value);
        }
        #endregion

        /// <summary>
        /// Both registered callbacks route changes made through the dependency system, such as
        /// bindings, into the CLR setters below.
        /// </summary>
        public static DependencyProperty EnvelopeNodesProperty =
            DependencyProperty.Register("EnvelopeNodes",
                typeof(ObservableCollection<CurveNode>),
                typeof(EnvelopeEditor),
                new PropertyMetadata(new ObservableCollection<CurveNode>(), new PropertyChangedCallback(AnyPropertyCahnge)));

        /// <summary>
        /// When true, presses neither start drags nor insert or remove nodes, and the hand cursor
        /// is not shown over nodes.
        /// </summary>
        public static DependencyProperty EditLimitProperty =
            DependencyProperty.Register("EditLimit", 
                typeof(Boolean), 
                typeof(EnvelopeEditor), 
                new PropertyMetadata(false, new PropertyChangedCallback(AnyPropertyCahnge)));

        #region Property
        public Boolean EditLimit
        {
            get => (Boolean)GetValue(EditLimitProperty);
            set => SetValue(EditLimitProperty, value);
        }

        /// <summary>
        /// The editing code keeps nodes ordered by Abscissa: inserts go right after the last
        /// smaller node, and a drag cannot move a node onto or past a neighbour.
        /// </summary>
        public ObservableCollection<CurveNode> EnvelopeNodes
        {
            get => (ObservableCollection<CurveNode>)GetValue(EnvelopeNodesProperty);
            set
            {
                SetValue(EnvelopeNodesProperty, value);
                // Any add, remove or replace in the assigned collection redraws the ellipses and
                // points. Each assignment adds one more handler to the collection it receives.
                value.CollectionChanged += delegate
                {
                    GenerateEditTailAreaPencilModeCanvas();
                };
                // Redraws at once so the view matches the new collection before any of its changes
                // arrive.
                GenerateEditTailAreaPencilModeCanvas();
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Bindings set the dependency property without calling the CLR setters, so this callback
        /// assigns the new value back through them to run the subscription and redraw in
        /// EnvelopeNodes. Setting an equal value again raises no further change, so the round trip
        /// does not loop.
        /// </summary>
        private static void AnyPropertyCahnge(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EnvelopeEditor mainwindow)
            {
                if (e.Property == EnvelopeNodesProperty)
                    mainwindow.EnvelopeNodes = e.NewValue as ObservableCollection<CurveNode>;
                if (e.Property == EditLimitProperty)
                    mainwindow.EditLimit = (Boolean)e.NewValue;
            }
        }
        /// <summary>
        /// Handles single clicks only, and only while EditLimit is false: a left press on a node
        /// starts a drag, a left press elsewhere inserts a node, and a right press on a node
        /// removes it.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ClickCount == 1 &&
                e.ChangedButton == MouseButton.Left &&
                _mouseEnterEllipse.Count > 0 &&
                EditLimit == false)
            {
                // Subscribing to the hook here means a release anywhere on screen, even outside
                // this control, ends the drag in MouseHookMouseUp.
                _editing = true;
                _currentEllipse = _mouseEnterEllipse[0];
                MouseHook.OnMouseUp += MouseHookMouseUp;
            }
            else if (e.ClickCount == 1 &&
                e.ChangedButton == MouseButton.Left &&
                _mouseEnterEllipse.Count <= 0 &&
                EditLimit == false)
            {
                // The position relative to this control is used directly as a plot pixel; the plot
                // occupies the grid's top-left cell.
                double x = e.GetPosition(this).X;
                double y = e.GetPosition(this).Y;

                // GetNode clamps, so a click beyond the plot's value edges yields a node at the
                // nearest range limit.
                CurveNode node = GetNode(new Point(x, y));
                int index = -1;
                // Scans from the last node back to the first node with a smaller Abscissa and
                // inserts right after it. Example: nodes at 0, 100 and 255 with a click mapping to
                // 50 stop at index 0, giving index 1. A node with an equal Abscissa met during the
                // scan cancels the insert; if no node is smaller, index stays -1 and nothing is
                // added.
                for (int i = EnvelopeNodes.Count - 1; i >= 0; i--)
                {
                    if (EnvelopeNodes[i].Abscissa == node.Abscissa)
                        return;
                    if (EnvelopeNodes[i].Abscissa < node.Abscissa)
                    {
                        index = i + 1;
                        break;
                    }
                }
                // Insert fires CollectionChanged, which redraws the ellipses and the polyline.
                if (index != -1)
                    EnvelopeNodes.Insert(index, node);
            }
            else if (e.ClickCount == 1 &&
                e.ChangedButton == MouseButton.Right &&
                _mouseEnterEllipse.Count > 0 &&
                EditLimit == false)
            {
                // The ellipse index is used as the node index. The first and last nodes are never
                // removed, so the envelope always keeps both ends.
                int currentEllipse = EnvelopeEllipses.IndexOf(_mouseEnterEllipse[0]);
                if (currentEllipse != -1 && currentEllipse != 0 && currentEllipse != (EnvelopeEllipses.Count - 1))
                    EnvelopeNodes.RemoveAt(currentEllipse);
            }
        }
        /// <summary>
        /// Sets the cursor for hover and drag, and while dragging moves the ellipse, its polyline
        /// point and the coordinate label without touching EnvelopeNodes.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The cursor override applies to the whole application, so it is cleared whenever the
            // pointer is neither dragging nor over an editable node.
            if (_editing || (_mouseEnterEllipse.Count > 0 && EditLimit == false))
                Mouse.OverrideCursor = Cursors.Hand;
            else
                Mouse.OverrideCursor = null;

            if (_editing && _currentEllipse != null)
            {
                int currentEllipseIndex = EnvelopeEllipses.IndexOf(_currentEllipse);
                if (currentEllipseIndex != -1)
                {
                    // Shifts the pointer by half the ellipse size minus one, the same offset that
                    // turns an ellipse's left and top into its node pixel; placing the ellipse
                    // later undoes it, so the ellipse's top-left corner follows the pointer.
                    double x = e.GetPosition(this).X + _ellipseSize.Width / 2 - 1;
                    double y = e.GetPosition(this).Y + _ellipseSize.Height / 2 - 1;

                    // Pixel span from value zero to the ruler Maximum; with StartOffset added it
                    // gives the y of value zero, because y grows downward while values grow
                    // upward.
                    double targetHeight = (_areaSelectedRectanglesSize.Height -
                                           _editorVRulerProperties.TotalOffset -
                                           _editorVRulerProperties.StartOffset) /
                                           (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) *
                                           _editorVRulerProperties.Maximum;
                    // targetX and targetY use the same inverse mapping as GetNode but without
                    // clamping, so they can fall outside the ruler range and show when the pointer
                    // has left it.
                    double targetX = Math.Round(
                            ((x - _synthesizeEditorHRulerProperties.StartOffset) /
                            ((_areaSelectedRectanglesSize.Width -
                            _editorHRulerProperties.TotalOffset -
                            _editorHRulerProperties.StartOffset) /
                            (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum))),
                            MidpointRounding.AwayFromZero);
                    double targetY = Math.Round(
                        ((-y + targetHeight + _editorVRulerProperties.StartOffset) / (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset - _editorVRulerProperties.StartOffset) * (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum)),
                        MidpointRounding.AwayFromZero);

                    // An out-of-range position snaps x to the pixel of the nearest range limit, so
                    // the ellipse stops at the plot's value edge instead of following the pointer
                    // out.
                    if (targetX < _editorHRulerProperties.Minimum)
                        x = (_areaSelectedRectanglesSize.Width -
                            _editorHRulerProperties.TotalOffset -
                            _editorHRulerProperties.StartOffset) /
                            (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum) *
                            _editorHRulerProperties.Minimum +
                            _synthesizeEditorHRulerProperties.StartOffset;
                    if (targetX > _editorHRulerProperties.Maximum)
                        x = (_areaSelectedRectanglesSize.Width -
                            _editorHRulerProperties.TotalOffset -
                            _editorHRulerProperties.StartOffset) /
                            (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum) *
                            _editorHRulerProperties.Maximum +
                            _synthesizeEditorHRulerProperties.StartOffset;

                    // Same snapping for y, using the flipped vertical mapping: the Minimum pixel
                    // is the lowest and the Maximum pixel the highest on screen.
                    if (targetY < _editorVRulerProperties.Minimum)
                        y = targetHeight -
                            (_areaSelectedRectanglesSize.Height -
                            _editorVRulerProperties.TotalOffset -
                            _editorVRulerProperties.StartOffset) /
                            (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) *
                            _editorVRulerProperties.Minimum +
                            _editorVRulerProperties.StartOffset;
                    if (targetY > _editorVRulerProperties.Maximum)
                        y = targetHeight -
                            (_areaSelectedRectanglesSize.Height -
                            _editorVRulerProperties.TotalOffset -
                            _editorVRulerProperties.StartOffset) /
                            (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) *
                            _editorVRulerProperties.Maximum +
                            _editorVRulerProperties.StartOffset;

                    // A node may not reach or pass its neighbours. If the previous Abscissa is at
                    // least targetX, or the next is at most targetX, x reverts to the ellipse's
                    // current node pixel so only the vertical move applies. Example: neighbours at
                    // 40 and 60 allow targetX from 41 to 59.
                    if (currentEllipseIndex != 0 && EnvelopeNodes.Count > (currentEllipseIndex - 1))
                        if (EnvelopeNodes[currentEllipseIndex - 1].Abscissa >= targetX)
                            x = Canvas.GetLeft(_currentEllipse) + _ellipseSize.Width / 2 - 1;
                    if (currentEllipseIndex != EnvelopeNodes.Count - 1 && EnvelopeNodes.Count > (currentEllipseIndex + 1))
                        if (EnvelopeNodes[currentEllipseIndex + 1].Abscissa <= targetX)
                            x = Canvas.GetLeft(_currentEllipse) + _ellipseSize.Width / 2 - 1;

                    // The label shows the clamped node values a drop here would produce, computed
                    // by GetNode from the adjusted x and y.
                    _textBlock.Visibility = Visibility.Visible;
                    _currentEllipse.Fill = _ellipseSelectBrush;
                    CurveNode currentNode = GetNode(new Point(x, y));
                    _textBlock.Text = string.Format(" ({0}, {1}) ", currentNode.Abscissa, currentNode.Ordinate);
                    FormattedText formattedText = new FormattedText(_textBlock.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, fontTypeface,
                        _fontSize, Brushes.Black, VisualTreeHelper.GetDpi(_textBlock).PixelsPerDip);
                    _textBlock.Height = formattedText.Height;
                    
                    // The label goes to the right of the point when it fits within the plot width
                    // and to the left otherwise; it goes above the point when there is room and
                    // below otherwise.
                    if (x + _ellipseSize.Width >= 0f)
                    {
                        if (x + _ellipseSize.Width + formattedText.Width <= _editAreaSelectedRectanglesContent.ActualWidth)
                            Canvas.SetLeft(_textBlock, x + _ellipseSize.Width);
                        else
                            Canvas.SetLeft(_textBlock, x - formattedText.Width - _ellipseSize.Width);
                    }
                    else
                        Canvas.SetLeft(_textBlock, x - formattedText.Width - _ellipseSize.Width);
                    if(y - formattedText.Height - _ellipseSize.Height >= 0)
                        Canvas.SetTop(_textBlock, y - formattedText.Height - _ellipseSize.Height);
                    else
                        Canvas.SetTop(_textBlock,  y + _ellipseSize.Height);

                    // The first and last nodes keep their horizontal position; only y follows the
                    // pointer.
                    if (currentEllipseIndex == 0 || EnvelopeEllipses.Count - 1 == currentEllipseIndex)
                        x = Canvas.GetLeft(_currentEllipse) + _ellipseSize.Width / 2 - 1;

                    // The point at the ellipse's index is replaced by a remove and an insert,
                    // since a Point stored in the collection cannot be changed in place.
                    if (currentEllipseIndex == 0 || EnvelopeEllipses.Count - 1 == currentEllipseIndex)
                    {
                        var ox = Canvas.GetLeft(_currentEllipse);
                        Canvas.SetTop(_currentEllipse, y - _ellipseSize.Height / 2 + 1);
                        EnvelopePoints.RemoveAt(currentEllipseIndex);
                        EnvelopePoints.Insert(currentEllipseIndex, new Point(ox, y + 1));
                    }
                    else
                    {
                        Canvas.SetLeft(_currentEllipse, x - _ellipseSize.Width / 2 + 1);
                        Canvas.SetTop(_currentEllipse, y - _ellipseSize.Height / 2 + 1);
                        EnvelopePoints.RemoveAt(currentEllipseIndex);
                        EnvelopePoints.Insert(currentEllipseIndex, new Point(x + 1, y + 1));
                    }
                    // Assigning a new collection changes the dependency property value, so the
                    // one-way binding refreshes the polyline's points.
                    EnvelopePoints = new PointsObservableCollection(EnvelopePoints.ToList());
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a two-by-two grid: the plot top-left, the value ruler in a 40-pixel column to its
        /// right, and the position ruler in a 24-pixel row below. Sharing a column or row with the
        /// plot gives each ruler the plot's width or height, so its ticks line up with the grid
        /// lines.
        /// </summary>
        public EnvelopeEditor()
        {
            // Whenever the hovered set changes, the label follows the dragged node while editing,
            // else the first hovered node, and it is hidden when nothing is hovered.
            _mouseEnterEllipse.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                if (_editing == true)
                {
                    ShowCoordinate(_currentEllipse);
                }
                else
                {
                    if (_mouseEnterEllipse.Count > 0)
                    {
                        ShowCoordinate(_mouseEnterEllipse[0]);

                    }
                    else
                    {
                        _textBlock.Visibility = Visibility.Hidden;
                    }
                }
            };

            // Value ruler: horizontal grid lines and labels at these values. StartOffset shifts
            // every tick down from the top, and ticks within EndOffset of the bottom are skipped.
            _synthesizeEditorVRulerProperties = new RulerProperties()
            {
                StartOffset = 6,
                EndOffset = 7,
                ValueScales =
                {
                    127,
                    119,
                    111,
                    103,
                    95,
                    87,
                    79,
                    71,
                    63,
                    55,
                    47,
                    39,
                    31,
                    23,
                    15,
                    7,
                    0
                }
            };
            _synthesizeEditorVRulerContent = new Canvas()
            {
                Background = _rulerLineBrush
            };

            // Position ruler: vertical grid lines and labels at these values; ScaleLength sets how
            // far each tick hangs down.
            _synthesizeEditorHRulerProperties = new RulerProperties()
            {
                StartOffset = 6,
                EndOffset = 7,
                ScaleLength = 6,
                ValueScales =
                {
                    0,
                    16,
                    31,
                    47,
                    63,
                    79,
                    95,
                    111,
                    127,
                    143,
                    159,
                    175,
                    191,
                    207,
                    223,
                    239,
                    255
                }
            };
            _synthesizeEditorHRulerContent = new Canvas()
            {
                Background = _rulerLineBrush
            };

            Grid synthesizeEditorContent = new Grid();
            synthesizeEditorContent.ColumnDefinitions.Add(new ColumnDefinition());
            synthesizeEditorContent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40) });
            synthesizeEditorContent.RowDefinitions.Add(new RowDefinition());
            synthesizeEditorContent.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(24) });

            UserControl vUserControl = new UserControl
            {
                Content = _synthesizeEditorVRulerContent
            };
            vUserControl.SizeChanged += OnVRulerUserSizeChanged;
            vUserControl.SetValue(Grid.RowProperty, 0);
            vUserControl.SetValue(Grid.ColumnProperty, 1);
            synthesizeEditorContent.Children.Add(vUserControl);

            UserControl hUserControl = new UserControl()
            {
                Content = _synthesizeEditorHRulerContent
            };
            hUserControl.SizeChanged += OnHRulerUserSizeChanged;
            hUserControl.SetValue(Grid.RowProperty, 1);
            hUserControl.SetValue(Grid.ColumnProperty, 0);
            synthesizeEditorContent.Children.Add(hUserControl);

            // The plot and the rulers share one scale because the editor properties refer to the
            // same objects as the synthesize ones.
            _editorVRulerProperties = _synthesizeEditorVRulerProperties;
            _editorHRulerProperties = _synthesizeEditorHRulerProperties;

            // EnvelopePoints and EnvelopeEllipses must exist before EnvelopeNodes is assigned,
            // because its setter redraws at once and clears both.
            EnvelopePoints = new PointsObservableCollection();
            // Changes to this collection are reported through OnPropertyChanged as a change of
            // EnvelopePoints.
            EnvelopePoints.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                OnPropertyChanged("EnvelopePoints");
            };

            EnvelopeEllipses = new ObservableCollection<Ellipse>();

            // Starts with two end nodes, abscissa 0 at value 127 and abscissa 255 at value 1; as
            // the first and last nodes they move only vertically and cannot be removed.
            EnvelopeNodes = new ObservableCollection<CurveNode>()
            {
                new CurveNode(0, 127, EnvelopeNodes),
                new CurveNode(255, 1, EnvelopeNodes)
            };
            EnvelopeNodes.CollectionChanged += delegate
            {
                GenerateEditTailAreaPencilModeCanvas();
            };

            // Black plot canvas; its SizeChanged rebuilds the grid lines, polyline, ellipse host
            // and label.
            _editAreaSelectedRectanglesContent = new Canvas()
            {
                Background = _backgroundBrush
            };
            UserControl editAreaSelectedRectanglesControl1 = new UserControl
            {
                Content = _editAreaSelectedRectanglesContent
            };
            editAreaSelectedRectanglesControl1.SetValue(Grid.RowProperty, 0);
            editAreaSelectedRectanglesControl1.SetValue(Grid.ColumnProperty, 0);
            editAreaSelectedRectanglesControl1.SizeChanged += OnEditAreaSelectedRectanglesChanged;
            synthesizeEditorContent.Children.Add(editAreaSelectedRectanglesControl1);

            // At construction all sizes are still zero, so each build returns at its size check;
            // the real content appears when SizeChanged reports the laid-out sizes.
            GenerateSynthesizeEditorVRulerContent();
            GenerateSynthesizeEditorHRulerContent();
            GenerateEditAreaSelectedRectanglesControl();

            Content = synthesizeEditorContent;
        }
        /// <summary>
        /// Highlights the given ellipse, resets the other hovered ellipses to the normal fill, and
        /// places the label with the node values at the ellipse's node pixel. The placement follows
        /// the same rules as the drag label, with x and y recovered from the ellipse's left and
        /// top.
        /// </summary>
        private void ShowCoordinate(Shape currentEllipse)
        {
            currentEllipse.Fill = _ellipseSelectBrush;

            foreach (var ellipse in _mouseEnterEllipse.Where(ellipse => ellipse.Equals(currentEllipse) == false))
            {
                ellipse.Fill = _ellipseBrush;
            }

            _textBlock.Visibility = Visibility.Visible;
            double x = Canvas.GetLeft(currentEllipse);
            double y = Canvas.GetTop(currentEllipse);
            CurveNode node = GetNode(new Point(x + _ellipseSize.Width / 2 - 1, y + _ellipseSize.Height / 2 - 1));
            _textBlock.Text = string.Format(" ({0}, {1}) ", node.Abscissa, node.Ordinate);

            FormattedText formattedText = new FormattedText(_textBlock.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, fontTypeface,
                _fontSize, Brushes.Black, VisualTreeHelper.GetDpi(_textBlock).PixelsPerDip);
            if (x + _ellipseSize.Width / 2 - 1 + _ellipseSize.Width >= 0f)
            {
                if ((x + _ellipseSize.Width / 2 - 1 + _ellipseSize.Width + formattedText.Width) <= _editAreaSelectedRectanglesContent.ActualWidth)
                    Canvas.SetLeft(_textBlock, x + _ellipseSize.Width / 2 - 1 + _ellipseSize.Width);
                else
                    Canvas.SetLeft(_textBlock, x + _ellipseSize.Width / 2 - 1 - formattedText.Width - _ellipseSize.Width);
            }
            else
                Canvas.SetLeft(_textBlock, x + _ellipseSize.Width / 2 - 1 - formattedText.Width - _ellipseSize.Width);
            if (y + _ellipseSize.Height / 2 - 1 - formattedText.Height - _ellipseSize.Height >= 0)
                Canvas.SetTop(_textBlock, y + _ellipseSize.Height / 2 - 1 - formattedText.Height - _ellipseSize.Height);
            else
                Canvas.SetTop(_textBlock, y + _ellipseSize.Height / 2 - 1 + _ellipseSize.Height);
        }

        /// <summary>
        /// Stores the new size first, because every mapping the rebuild uses reads
        /// _areaSelectedRectanglesSize.
        /// </summary>
        private void OnEditAreaSelectedRectanglesChanged(object sender, SizeChangedEventArgs e)
        {
            _areaSelectedRectanglesSize = e.NewSize;
            if (e.HeightChanged || e.WidthChanged)
                GenerateEditAreaSelectedRectanglesControl();
        }

        /// <summary>
        /// Rebuilds the whole plot: it clears the canvas, then adds vertical and horizontal grid
        /// lines, the polyline, the ellipse host and finally the label, which is last in child
        /// order and so drawn on top. It leaves the canvas empty when the plot is not larger than
        /// the ruler offsets.
        /// </summary>
        private void GenerateEditAreaSelectedRectanglesControl()
        {
            _editAreaSelectedRectanglesContent.Children.Clear();
            if ((_areaSelectedRectanglesSize.Width <= _editorHRulerProperties.TotalOffset) ||
                    (_areaSelectedRectanglesSize.Height <= 0f) ||
                    (_areaSelectedRectanglesSize.Width <= 0.0) ||
                    (_areaSelectedRectanglesSize.Height <= _editorVRulerProperties.TotalOffset))
                return;

            foreach (int value in _editorHRulerProperties.ValueScales)
            {
                // Worked example: if Width - TotalOffset - StartOffset comes to 510 and Maximum -
                // Minimum is 255, each unit is 2 pixels, so value 16 sits at 32 + 6 = 38.
                double lineX = ((_areaSelectedRectanglesSize.Width - _editorHRulerProperties.TotalOffset) - _editorHRulerProperties.StartOffset) / (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum) * value + _synthesizeEditorHRulerProperties.StartOffset;
                // Lines left of StartOffset or within EndOffset of the right edge are skipped.
                if ((_synthesizeEditorHRulerProperties.StartOffset <= lineX) && (lineX < (_areaSelectedRectanglesSize.Width - _synthesizeEditorHRulerProperties.EndOffset)))
                {
                    Line newChild = new Line
                    {
                        Stroke = SystemColors.ControlDarkDarkBrush,
                        StrokeThickness = 1.0,
                        X1 = lineX,
                        Y1 = 0.0,
                        X2 = lineX,
                        Y2 = _areaSelectedRectanglesSize.Height,
                        SnapsToDevicePixels = true
                    };
                    newChild.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _editAreaSelectedRectanglesContent.Children.Add(newChild);
                }
            }

            // height is the pixel span from value zero to Maximum; subtracting a value's span from
            // it flips the axis so that larger values draw higher.
            double height = (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset - _editorVRulerProperties.StartOffset) / (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) * _editorVRulerProperties.Maximum;
            foreach (int value in _editorVRulerProperties.ValueScales)
            {
                double lineY = (height) - (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset - _editorVRulerProperties.StartOffset) / (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) * value + _editorVRulerProperties.StartOffset;
                if ((_editorVRulerProperties.StartOffset <= lineY) && (lineY < (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.EndOffset)))
                {
                    Line newChild2 = new Line
                    {
                        Stroke = SystemColors.ControlDarkDarkBrush,
                        StrokeThickness = 1.0,
                        X1 = 0.0,
                        Y1 = lineY,
                        X2 = _areaSelectedRectanglesSize.Width,
                        Y2 = lineY,
                        SnapsToDevicePixels = true
                    };
                    newChild2.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _editAreaSelectedRectanglesContent.Children.Add(newChild2);
                }
            }

            // The polyline is bound rather than filled, so later reassignments of EnvelopePoints
            // reach it without rebuilding the canvas; the converter turns the point collection
            // into the polyline's points.
            Polyline polyline = new Polyline() { Stroke = _lineBrush, StrokeThickness = 1.0 };
            polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            polyline.SetBinding(Polyline.PointsProperty, new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(EnvelopeEditor) },
                Path = new PropertyPath(nameof(EnvelopePoints)),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new PointCollectionConverter()
            });

            // Recomputes ellipses and points for the new size.
            GenerateEditTailAreaPencilModeCanvas();
            _editAreaSelectedRectanglesContent.Children.Add(polyline);

            // Ellipses are UI elements, so the ItemsControl shows each one as its own container
            // inside a Canvas panel, where its Canvas.Left and Canvas.Top place it.
            itemsControl = new ItemsControl
            {
                ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas))),
                ItemTemplate = new DataTemplate { DataType = typeof(Rectangle) }
            };
            itemsControl.SetBinding(ItemsControl.ItemsSourceProperty, new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(EnvelopeEditor) },
                Path = new PropertyPath(nameof(EnvelopeEllipses)),
                Mode = BindingMode.TwoWay
            });
            _editAreaSelectedRectanglesContent.Children.Add(itemsControl);

            // A new label is created on each rebuild, because the Clear above removed the previous
            // one from the canvas.
            _textBlock = new TextBlock()
            {
                Background = Brushes.White,
                Text = string.Empty,
                Visibility = Visibility.Hidden,
            };
            _editAreaSelectedRectanglesContent.Children.Add(_textBlock);
        }
        /// <summary>
        /// Value tick positions depend only on the ruler's height.
        /// </summary>
        private void OnVRulerUserSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _synthesizeEditorVRulerSize = e.NewSize;
            if (e.HeightChanged)
                GenerateSynthesizeEditorVRulerContent();
        }

        /// <summary>
        /// Position tick positions depend only on the ruler's width.
        /// </summary>
        private void OnHRulerUserSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _synthesizeEditorHRulerSize = e.NewSize;
            if (e.WidthChanged)
                GenerateSynthesizeEditorHRulerContent();
        }

        /// <summary>
        /// Draws a tick hanging ScaleLength down from the top at each scale value and centres its
        /// label under it at ScaleLength - 2. A label is added only when it fits fully inside the
        /// ruler width, whether or not its tick was drawn.
        /// </summary>
        private void GenerateSynthesizeEditorHRulerContent()
        {
            _synthesizeEditorHRulerContent.Children.Clear();
            if ((_synthesizeEditorHRulerSize.Width <= _synthesizeEditorHRulerProperties.TotalOffset) ||
                    (_synthesizeEditorHRulerSize.Height <= 0f))
                return;

            double scaleLength = _synthesizeEditorHRulerProperties.ScaleLength;
            foreach (int value in _synthesizeEditorHRulerProperties.ValueScales)
            {
                // Same mapping as the plot's vertical grid lines; because the ruler shares the
                // plot's column width, each tick sits under its grid line.
                double tickX = ((_synthesizeEditorHRulerSize.Width - _synthesizeEditorHRulerProperties.TotalOffset) - _synthesizeEditorHRulerProperties.StartOffset) / (_synthesizeEditorHRulerProperties.Maximum - _synthesizeEditorHRulerProperties.Minimum) * value + _synthesizeEditorHRulerProperties.StartOffset;
                if ((_synthesizeEditorHRulerProperties.StartOffset <= tickX) && (tickX < (_synthesizeEditorHRulerSize.Width - _synthesizeEditorHRulerProperties.EndOffset)))
                {
                    Line newChild = new Line
                    {
                        Stroke = Brushes.Black,
                        StrokeThickness = 1.0,
                        X1 = tickX,
                        Y1 = 0.0,
                        X2 = tickX,
                        Y2 = _synthesizeEditorHRulerProperties.ScaleLength,
                        SnapsToDevicePixels = true
                    };
                    newChild.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _synthesizeEditorHRulerContent.Children.Add(newChild);
                }

                TextBlock textBlock = new TextBlock()
                {
                    Text = value.ToString(CultureInfo.InvariantCulture),
                    Foreground = new SolidColorBrush(Colors.Black)
                };
                // Measures the label so it can be centred on the tick and checked against both
                // ruler edges.
                FormattedText formattedText = new FormattedText(textBlock.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, fontTypeface,
                    _fontSize, Brushes.Black, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

                if (!(((tickX - formattedText.Width / 2d) < 0.0) || (((tickX + formattedText.Width / 2d) > _synthesizeEditorHRulerSize.Width))))
                {
                    _synthesizeEditorHRulerContent.Children.Add(textBlock);
                    Canvas.SetLeft(textBlock, tickX - formattedText.Width / 2d);
                    Canvas.SetTop(textBlock, scaleLength - 2);
                }
            }
        }

        /// <summary>
        /// Draws ticks from the left edge to ScaleLength with labels 3 pixels to their right. Every
        /// label is centred on its tick using the height of the Maximum value's text, measured once
        /// before the loop.
        /// </summary>
        private void GenerateSynthesizeEditorVRulerContent()
        {
            _synthesizeEditorVRulerContent.Children.Clear();
            if ((_synthesizeEditorVRulerSize.Width <= 0.0) ||
                (_synthesizeEditorVRulerSize.Height <= _synthesizeEditorVRulerProperties.TotalOffset))
                return;

            FormattedText formattedText = new FormattedText(_synthesizeEditorVRulerProperties.Maximum.ToString(CultureInfo.InvariantCulture),
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                fontTypeface,
                _fontSize,
                Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            double height = ((_synthesizeEditorVRulerSize.Height - _synthesizeEditorVRulerProperties.TotalOffset) - _synthesizeEditorVRulerProperties.StartOffset) / (_synthesizeEditorVRulerProperties.Maximum - _synthesizeEditorVRulerProperties.Minimum) * _synthesizeEditorVRulerProperties.Maximum;
            foreach (int value in _synthesizeEditorVRulerProperties.ValueScales)
            {
                // Same flipped mapping as the plot's horizontal grid lines; the ruler shares the
                // plot's row height, so ticks line up with them.
                double tickY = (height) - ((_synthesizeEditorVRulerSize.Height - _synthesizeEditorVRulerProperties.TotalOffset) - _synthesizeEditorVRulerProperties.StartOffset) / (_synthesizeEditorVRulerProperties.Maximum - _synthesizeEditorVRulerProperties.Minimum) * value + _synthesizeEditorVRulerProperties.StartOffset;
                if ((_synthesizeEditorVRulerProperties.StartOffset <= tickY) && (tickY < (_synthesizeEditorVRulerSize.Height - _synthesizeEditorVRulerProperties.EndOffset)))
                {
                    Line newChild = new Line
                    {
                        Stroke = Brushes.Black,
                        StrokeThickness = 1.0,
                        X1 = 0.0,
                        Y1 = tickY,
                        X2 = _synthesizeEditorVRulerProperties.ScaleLength,
                        Y2 = tickY,
                        SnapsToDevicePixels = true,
                        
                    };

                    newChild.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _synthesizeEditorVRulerContent.Children.Add(newChild);
                    TextBlock textBlock = new TextBlock()
                    {
                        Text = value.ToString(CultureInfo.InvariantCulture),
                        Foreground = new SolidColorBrush(Colors.Black)
                    };
                    _synthesizeEditorVRulerContent.Children.Add(textBlock);

                    Canvas.SetLeft(textBlock, _synthesizeEditorVRulerProperties.ScaleLength + 3);
                    Canvas.SetTop(textBlock, tickY - formattedText.Height / 2 + 1);
                }
            }
        }

        /// <summary>
        /// Rebuilds EnvelopeEllipses and EnvelopePoints from EnvelopeNodes. A node whose pixel
        /// falls outside the plot bounds gets neither an ellipse nor a point, so the two lists
        /// always match each other by index but match EnvelopeNodes only while every node is
        /// inside.
        /// </summary>
        private void GenerateEditTailAreaPencilModeCanvas()
        {
            EnvelopePoints.Clear();
            EnvelopeEllipses.Clear();
            double height = (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset - _editorVRulerProperties.StartOffset) / (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) * _editorVRulerProperties.Maximum;
            foreach (CurveNode node in EnvelopeNodes)
            {
                // nodeX is the node's pixel x and nodeY its pixel y, from the same mapping the grid
                // lines use.
                double nodeX = ((_areaSelectedRectanglesSize.Width - _editorHRulerProperties.TotalOffset) - _editorHRulerProperties.StartOffset) / (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum) * node.Abscissa + _synthesizeEditorHRulerProperties.StartOffset;
                double nodeY = (height) - ((_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset) - _editorVRulerProperties.StartOffset) / (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) * node.Ordinate + _editorVRulerProperties.StartOffset;
                // A node is drawn only when both its pixels lie from StartOffset up to, but not
                // including, the far edge minus EndOffset.
                if ((_synthesizeEditorHRulerProperties.StartOffset <= nodeX) && (nodeX < (_areaSelectedRectanglesSize.Width - _synthesizeEditorHRulerProperties.EndOffset)) && (_editorVRulerProperties.StartOffset <= nodeY) && (nodeY < (_areaSelectedRectanglesSize.Height - _editorVRulerProperties.EndOffset)))
                {
                    // Tag keeps the node the ellipse was made from.
                    Ellipse item = new Ellipse()
                    {
                        Width = _ellipseSize.Width,
                        Height = _ellipseSize.Height,
                        Fill = _ellipseBrush,
                        StrokeThickness = 0.0,
                        Stroke = Brushes.Transparent,
                        Tag = node,
                    };
                    EnvelopeEllipses.Add(item);

                    // Hover tracking feeds _mouseEnterEllipse, whose change handler shows or hides
                    // the label; leaving also restores the normal fill.
                    item.MouseEnter += (object sender, MouseEventArgs args) =>
                    {
                        _mouseEnterEllipse.Add(item);
                    };
                    
                    item.MouseLeave += (object sender, MouseEventArgs args) =>
                    {
                        _mouseEnterEllipse.Remove(item);
                        item.Fill = _ellipseBrush;
                    };

                    // Left + Width / 2 equals nodeX + 1, the polyline point's x, and the same
                    // holds for top and y, so the curve passes through each ellipse's centre.
                    Canvas.SetLeft(item, (nodeX - _ellipseSize.Width / 2) + 1d);
                    Canvas.SetTop(item, (nodeY - _ellipseSize.Height / 2) + 1d);
                    EnvelopePoints.Add(new Point(nodeX + 1.0, nodeY + 1.0));
                }
            }
            // Replacing the collection changes the dependency property value, so the polyline
            // binding picks up all points at once.
            EnvelopePoints = new PointsObservableCollection(EnvelopePoints.ToList());
        }

        #region
        /// <summary>
        /// Called by the hook for every left-button release on the system, but acts only while a
        /// drag is in progress. The screen point is not used: the node is rebuilt from where the
        /// dragged ellipse was left, and the first and last nodes are forced to the ruler Minimum
        /// and Maximum.
        /// </summary>
        private void MouseHookMouseUp(object sender, Point p)
        {
            if (_editing == true)
            {
                _editing = false;

                int index = EnvelopeEllipses.IndexOf(_currentEllipse);
                if (index != -1)
                {
                    // Recovers the node pixel from the ellipse's left and top.
                    double x = Canvas.GetLeft(EnvelopeEllipses[index]) + _ellipseSize.Width / 2d - 1d;
                    double y = Canvas.GetTop(EnvelopeEllipses[index]) + _ellipseSize.Height / 2d - 1d;
                    CurveNode node = GetNode(new Point(x, y));
                    if (index == EnvelopeEllipses.Count - 1)
                        node.Abscissa = (int)_editorHRulerProperties.Maximum;
                    if (index == 0)
                        node.Abscissa = (int)_editorHRulerProperties.Minimum;
                    // RemoveAt and Insert each fire CollectionChanged and redraw, so afterwards
                    // the ellipses are new objects.
                    EnvelopeNodes.RemoveAt(index);
                    EnvelopeNodes.Insert(index, node);
                    GenerateEditTailAreaPencilModeCanvas();
                }
                // Clears the drag state and removes the hook, so no system-wide hook stays
                // installed between drags.
                _currentEllipse = null;
                _textBlock.Visibility = Visibility.Hidden;
                MouseHook.OnMouseUp -= MouseHookMouseUp;
            }
        }
        
        /// <summary>
        /// Converts a plot pixel to node values using the inverse of the mapping that places
        /// ellipses, rounds each away from zero, then clamps them to the ruler ranges.
        /// </summary>
        private CurveNode GetNode(Point point)
        {
            double height = ((_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset) - _editorVRulerProperties.StartOffset) / (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum) * _editorVRulerProperties.Maximum;
            // Pixel minus StartOffset, divided by pixels per unit. Example: if Width - TotalOffset
            // - StartOffset is 510 and the range spans 255, X = 107 gives 101 / 2 = 50.5, which
            // rounds to 51.
            int x = (int)Math.Round(((point.X - _synthesizeEditorHRulerProperties.StartOffset) / (((_areaSelectedRectanglesSize.Width - _editorHRulerProperties.TotalOffset) - _editorHRulerProperties.StartOffset) / (_editorHRulerProperties.Maximum - _editorHRulerProperties.Minimum))), MidpointRounding.AwayFromZero);
            // Distance above the value-zero pixel as a fraction of the usable height, times the
            // range. Example: with a usable height of 254, Minimum 0 and Maximum 127, height is
            // 254, so Y = 6 gives 127 and Y = 260 gives 0.
            int y = (int)Math.Round(((height + -point.Y + _editorVRulerProperties.StartOffset) / ((_areaSelectedRectanglesSize.Height - _editorVRulerProperties.TotalOffset) - _editorVRulerProperties.StartOffset) * (_editorVRulerProperties.Maximum - _editorVRulerProperties.Minimum)), MidpointRounding.AwayFromZero);
            // Clamping means a click or drop beyond the plot still yields a node inside both ruler
            // ranges.
            if (y < _editorVRulerProperties.Minimum)
                y = (int)_editorVRulerProperties.Minimum;

            if (y > _editorVRulerProperties.Maximum)
                y = (int)_editorVRulerProperties.Maximum;

            if (x < _editorHRulerProperties.Minimum)
                x = (int)_editorHRulerProperties.Minimum;

            if (x > _editorHRulerProperties.Maximum)
                x = (int)_editorHRulerProperties.Maximum;
            return new CurveNode(x, y, EnvelopeNodes);
        }

        /// <summary>
        /// Wraps a Windows low-level mouse hook (WH_MOUSE_LL) installed for all threads and shared
        /// by every editor, and turns left-button releases into MouseUp events. Low-level hook
        /// callbacks run on the thread that installed the hook, which here is the one running
        /// OnMouseDown.
        /// </summary>
        private static class MouseHook
        {
            private static int _mouseHookHandle;
            /// <summary>
            /// Holds the delegate given to native code so the garbage collector cannot reclaim it
            /// while the hook is installed.
            /// </summary>
            private static HookProc _mouseDelegate;
            private const int WH_MOUSE_LL = 14;
            private const int WM_LBUTTONUP = 0x0202;

            [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
            private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

            [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
            private static extern int UnhookWindowsHookEx(int idHook);

            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

            [DllImport("kernel32.dll")]
            private static extern IntPtr GetModuleHandle(string name);

            #region mouse async
            /// <summary>
            /// Adding a handler installs the hook if none is installed; removing any handler
            /// uninstalls it, whatever other handlers remain on MouseUp.
            /// </summary>
            public static event MouseUpEventHandler OnMouseUp
            {
                add
                {
                    Subscribe();
                    MouseUp += value;
                }
                remove
                {
                    MouseUp -= value;
                    Unsubscribe();
                }
            }

            private static event MouseUpEventHandler MouseUp;

            /// <summary>
            /// Clears the handle and delegate before checking the result, so a later Subscribe can
            /// install a fresh hook even after a failed unhook; the failure surfaces as a
            /// Win32Exception.
            /// </summary>
            private static void Unsubscribe()
            {
                if (_mouseHookHandle != 0)
                {
                    int result = UnhookWindowsHookEx(_mouseHookHandle);
                    _mouseHookHandle = 0;
                    _mouseDelegate = null;
                    if (result == 0)
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
            }

            /// <summary>
            /// Installs at most once while a handle is held, passing the handle of the process's
            /// main module as the hook's module; a zero handle means failure and throws.
            /// </summary>
            static void Subscribe()
            {
                if (_mouseHookHandle == 0)
                {
                    _mouseDelegate = MouseHookProc;
                    _mouseHookHandle = SetWindowsHookEx(WH_MOUSE_LL, _mouseDelegate, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                    if (_mouseHookHandle == 0)
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
            }

            /// <summary>
            /// A negative nCode is passed on untouched. Otherwise a WM_LBUTTONUP message raises
            /// MouseUp with the screen point read from MSLLHOOKSTRUCT. CallNextHookEx always runs,
            /// so other hooks in the chain still see every message.
            /// </summary>
            private static int MouseHookProc(int nCode, int wParam, IntPtr lParam)
            {
                if (nCode >= 0)
                {
                    MSLLHOOKSTRUCT hookStruct = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));

                    if (wParam == WM_LBUTTONUP)
                    {
                        MouseUp?.Invoke(null, new Point(hookStruct.pt.x, hookStruct.pt.y));
                    }
                }
                return CallNextHookEx(_mouseHookHandle, nCode, wParam, lParam);
            }



            /// <summary>
            /// Sequential layout mirrors the native POINT, so PtrToStructure reads x then y.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct POINT
            {
                public int x;
                public int y;
            }

            /// <summary>
            /// Sequential layout mirrors the native low-level mouse structure; only pt is read
            /// here.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct MSLLHOOKSTRUCT
            {
                public POINT pt;
                public uint mouseData;
                public uint flags;
                public uint time;
                public IntPtr dwExtraInfo;
            }

            /// <summary>
            /// Signature of the callback that SetWindowsHookEx calls for each mouse message.
            /// </summary>
            private delegate int HookProc(int nCode, int wParam, IntPtr lParam);
            #endregion
        }
        #endregion
        /// <summary>
        /// Handler signature for MouseHook.OnMouseUp; p holds the screen coordinates taken from the
        /// hook structure.
        /// </summary>
        public delegate void MouseUpEventHandler(object sender, Point p);
    }
    #endregion
}
