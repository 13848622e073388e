/*
 * Shows a WPF editor strip where animator points along a selected address range appear as polygons
 * that can be focused, added, dragged and deleted. The panel's dependency properties and its
 * measured content size feed a multi-binding. Its converter, GenerateAnimatorEditContent, rebuilds
 * a Canvas of AnimatorEditPolygon elements, and each one carries its AnimatorPoint in its Tag.
 * Mouse handlers on the panel's border map x positions to samples, keep Points sorted with no
 * duplicate samples, and move the focused point during a drag. A global mouse hook ends the drag
 * on button release and forces the canvas to be regenerated, while context menu commands remove
 * points.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;

#nullable enable

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// AnimatorEditPanel.
    /// </summary>
    internal class AnimatorEditPanel : UserControl
    {
        /// <summary>
        /// Passed unchanged to each generated polygon's CommonCountProperty. As one of the five
        /// multi-binding inputs, a change re-runs the converter. Defaults to 8.
        /// </summary>
        public static DependencyProperty CommonCountProperty = DependencyProperty.Register("CommonCount", typeof(int), typeof(AnimatorEditPanel), new PropertyMetadata(8));
        public int CommonCount
        {
            get { return (int) GetValue(CommonCountProperty); }
            set { SetValue(CommonCountProperty, value); }
        }

        /// <summary>
        /// Passed unchanged to each generated polygon's SegmentCountProperty and is also a
        /// multi-binding input. Defaults to 8.
        /// </summary>
        public static DependencyProperty SegmentCountProperty = DependencyProperty.Register("SegmentCount", typeof(int), typeof(AnimatorEditPanel), new PropertyMetadata(8));
        public int SegmentCount
        {
            get { return (int) GetValue(SegmentCountProperty); }
            set { SetValue(SegmentCountProperty, value); }
        }

        /// <summary>
        /// The add handler keeps this sorted, and the drag handler relies on that when it reads a
        /// point's neighbours by index. Only assigning a new collection re-runs the converter;
        /// adding or removing items inside it does not.
        /// </summary>
        public static DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(ObservableCollection<AnimatorPoint>), typeof(AnimatorEditPanel), new PropertyMetadata(new ObservableCollection<AnimatorPoint>()));
        public ObservableCollection<AnimatorPoint> Points
        {
            get { return (ObservableCollection<AnimatorPoint>) GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Supplies StartAddress, EndAddress and Length, which map between pixel x positions and
        /// samples in both the mouse handlers and the converter.
        /// </summary>
        public static DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(Selected), typeof(AnimatorEditPanel), new PropertyMetadata(new Selected()));
        public Selected Selected
        {
            get { return (Selected) GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }
        
        /// <summary>
        /// The point whose polygon was last clicked or added, and null after a delete. Polygons
        /// compare their Tag against it with Equals to decide focus and z-order.
        /// </summary>
        public static DependencyProperty FocusPointProperty = DependencyProperty.Register("FocusPoint", typeof(AnimatorPoint), typeof(AnimatorEditPanel), new PropertyMetadata(null));
        public AnimatorPoint? FocusPoint
        {
            get { return (AnimatorPoint?) GetValue(FocusPointProperty); }
            set { SetValue(FocusPointProperty, value); }
        }

        internal AnimatorEditPanel()
        {
            Border border = new Border();
            border.SetValue(Border.BorderBrushProperty, System.Windows.Media.Brushes.Black);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1d));
            border.SetValue(Border.BackgroundProperty, System.Windows.Media.Brushes.Transparent);
            
            UserControl userControl = new UserControl();
            // Holds the inner control's latest measured size so it can serve as the second
            // multi-binding input. It starts as Size.Empty, for which the converter builds
            // nothing.
            BaseOption<Size> contentSize = new BaseOption<Size>(Size.Empty, true);
            userControl.SizeChanged += delegate(object sender, SizeChangedEventArgs args)
            {
                contentSize.Value = args.NewSize;
            }; 
            // The order of these five bindings fixes each value's index in the converter's values
            // array, and the converter checks types by position.
            userControl.SetBinding(ContentControl.ContentProperty,
                new MultiBinding
                {
                    Converter = new GenerateAnimatorEditContent(this),
                    Mode = BindingMode.OneWay,
                    Bindings =
                    {
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = this,
                            Path = new PropertyPath("Points")
                        },
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = contentSize,
                            Path = new PropertyPath("Value")
                        },
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = this,
                            Path = new PropertyPath("Selected")
                        },
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = this,
                            Path = new PropertyPath("CommonCount")
                        },
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = this,
                            Path = new PropertyPath("SegmentCount")
                        }
                    }
                });
            border.Child = userControl;

            // Set when a drag starts so that the next MouseMove is skipped, leaving the point
            // where it was clicked for one event.
            bool mouseMovePass = false;
            Content = border;
            // A right click only moves focus and never starts a drag. If several polygons are
            // under the cursor, each is handled in turn and the last one ends up focused.
            border.MouseRightButtonDown += delegate(object sender, MouseButtonEventArgs args)
            {
                if (EditPoint == false && args.ClickCount == 1)
                {
                    List<AnimatorEditPolygon> polygons = DependencyFactory.GetChildOfTypes<AnimatorEditPolygon>(userControl);
                    foreach (AnimatorEditPolygon polygon in polygons.Where(polygon => polygon.IsMouseOver))
                    {
                        FocusPoint = polygon.Tag as AnimatorPoint;
                        foreach (AnimatorEditPolygon p in polygons)
                        {
                            p.IsFocus = p.Tag.Equals(FocusPoint);
                            p.SetValue(Panel.ZIndexProperty, p.Tag.Equals(FocusPoint) ? 1 : 0);
                        }
                    }
                }
            };
            // A left click on a polygon focuses it and starts a drag. A click on empty space adds
            // a new point there if its sample lies in the selection and is not already used.
            border.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs args)
            {
                if (EditPoint == false && args.ClickCount == 1)
                {
                    List<AnimatorEditPolygon> polygons = DependencyFactory.GetChildOfTypes<AnimatorEditPolygon>(userControl);
                    foreach (AnimatorEditPolygon polygon in polygons.Where(polygon => polygon.IsMouseOver))
                    {
                        FocusPoint = polygon.Tag as AnimatorPoint;
                        EditPoint = true;
                        foreach (AnimatorEditPolygon p in polygons)
                        {
                            // With Control held, the clicked polygon gains focus while the others
                            // keep their current state, so several can appear focused. Without it,
                            // focus and the raised z-index move to the clicked polygon alone.
                            if (Keyboard.Modifiers == ModifierKeys.Control)
                            {
                                if (p.Tag.Equals(FocusPoint))
                                {
                                    p.IsFocus = true;
                                    p.SetValue(Panel.ZIndexProperty, 1);
                                }
                            }
                            else
                            {
                                p.IsFocus = p.Tag.Equals(FocusPoint);
                                p.SetValue(Panel.ZIndexProperty, p.Tag.Equals(FocusPoint) ? 1 : 0);
                            }
                        }
                        mouseMovePass = true;
                        // The hook reports the button release even outside this control, and that
                        // release ends the drag in MouseHookOnOnMouseUp.
                        MouseHook.GlobalMouseUp += MouseHookOnOnMouseUp;
                        MouseHook.Enabled = true;
                        // Leaves after the first polygon under the cursor, so a click on a polygon
                        // never also adds a point.
                        return;
                    }
                    
                    var point = args.GetPosition(userControl);
                    // Inverse of the converter's placement. Example: with ActualWidth 228,
                    // Selected.Length 100 and StartAddress 0, x 114 gives (114 - 14) * 100 / 200 +
                    // 0 = 50. Ties round away from zero.
                    int sample = System.Convert.ToInt32(System.Math.Round((point.X - 14d) * Selected.Length / (userControl.ActualWidth - 28d) + Selected.StartAddress, System.MidpointRounding.AwayFromZero));
                    // Rejects samples outside the selection and any sample already held by a
                    // point, so no two points share a sample.
                    if (sample >= Selected.StartAddress && sample <= Selected.EndAddress && Points.All(point => point.Sample != sample))
                    {
                        FocusPoint = new AnimatorPoint(sample);
                        // Sorting before assignment keeps Points ordered. Assigning a new
                        // collection, rather than adding in place, is what makes the multi-binding
                        // rebuild the canvas.
                        List<AnimatorPoint> sortPoints = new List<AnimatorPoint>(Points) { FocusPoint };
                        sortPoints.Sort();
                        Points = new ObservableCollection<AnimatorPoint>(sortPoints);

                        // Fetched again because the rebuild replaced every polygon, so the earlier
                        // list does not contain the new point's polygon.
                        polygons = DependencyFactory.GetChildOfTypes<AnimatorEditPolygon>(userControl);
                        foreach (AnimatorEditPolygon p in polygons)
                        {
                            p.IsFocus = p.Tag.Equals(FocusPoint);
                            p.SetValue(Panel.ZIndexProperty, p.Tag.Equals(FocusPoint) ? 1 : 0);
                        }
                    }
                }
            };
            border.MouseMove += delegate(object sender, MouseEventArgs args)
            {
                // Dragging needs both the edit state set by a polygon click and the left button
                // still held down.
                if (EditPoint && args.LeftButton == MouseButtonState.Pressed)
                {
                    if (mouseMovePass)
                    {
                        mouseMovePass = false;
                        return;
                    }
                    // Only the focused point's polygon is moved. Every path out of the loop body
                    // is a break, so at most one polygon is handled per event.
                    foreach (AnimatorEditPolygon polygon in DependencyFactory.GetChildOfTypes<AnimatorEditPolygon>(userControl).Where(polygon => polygon.Tag.Equals(FocusPoint)))
                    {
                        // A point that was deleted or replaced since the drag started is no longer
                        // in Points, and the drag then does nothing.
                        int index = Points.IndexOf(FocusPoint);
                        if (index == -1)
                            break;
                        
                        var point = args.GetPosition(userControl);
                        int sample = System.Convert.ToInt32(System.Math.Round((point.X - 14d) * Selected.Length / (userControl.ActualWidth - 28d) + Selected.StartAddress, System.MidpointRounding.AwayFromZero));
                        
                        // The point may move only between its sorted neighbours, stopping one
                        // sample short of each, or out to the selection's ends where it has no
                        // neighbour. Example: neighbours at 40 and 60 allow samples 41 to 59.
                        int maxSample = Selected.EndAddress;
                        if (index != Points.Count - 1)
                        {
                            maxSample = Points[index + 1].Sample - 1;
                        }
                        
                        int minSample = Selected.StartAddress;
                        if (index != 0)
                        {
                            minSample = Points[index - 1].Sample + 1;
                        }
                        
                        // A position outside the allowed range is ignored rather than clamped, so
                        // the point stays at its last valid sample.
                        if (sample < minSample || sample > maxSample)
                            break;
                        
                        // Only the sample and this polygon's Left change here. The canvas is
                        // rebuilt from the new samples when the button is released.
                        FocusPoint.Sample = sample;
                        polygon.SetValue(Canvas.LeftProperty, System.Math.Round(point.X - 14, 0, System.MidpointRounding.AwayFromZero));
                        break;
                    }
                }
            };
        }
        
        /// <summary>
        /// Ends a drag started by the left-button handler. It finds the inner UserControl through
        /// the Border set as Content and forces its multi-binding to re-run the converter, so every
        /// polygon is placed from the updated samples. It then clears the edit state and detaches
        /// and disables the hook. Calls made while not editing do nothing.
        /// </summary>
        private void MouseHookOnOnMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            if (EditPoint)
            {
                Border? border = DependencyFactory.GetFirstChildOfTypes<Border>(this);
                UserControl? userControl = border == null ? null : DependencyFactory.GetFirstChildOfTypes<UserControl>(border);
                if (userControl != null)
                {
                    BindingExpressionBase? bindingExpression = BindingOperations.GetMultiBindingExpression(userControl, UserControl.ContentProperty);
                    bindingExpression?.UpdateTarget();
                }
                EditPoint = false;
                MouseHook.GlobalMouseUp -= MouseHookOnOnMouseUp;
                MouseHook.Enabled = false;
            }
        }

        /// <summary>
        /// True from a left click on a polygon until the global mouse-up. While it is true,
        /// mouse-down handlers neither change focus nor add points.
        /// </summary>
        protected bool EditPoint { get; private set; }
    }

    /// <summary>
    /// Builds the editor's Canvas from the panel's five bound values, with one polygon and one
    /// context menu per point. The values from the latest call are kept in the protected
    /// properties.
    /// </summary>
    internal class GenerateAnimatorEditContent : IMultiValueConverters<Canvas>
    {
        protected AnimatorEditPanel AnimatorEditPanel { get; }
        protected ObservableCollection<AnimatorPoint> Points { get; private set; }
        protected Size Size { get; private set; }
        protected Selected Selected { get; private set; }
        protected int CommonCount { get; private set; }
        protected int SegmentCount { get; private set; }

        /// <summary>
        /// The base receives the expected count of bound values, 5, which matches the panel's
        /// multi-binding.
        /// </summary>
        public GenerateAnimatorEditContent(AnimatorEditPanel animatorEditPanel) : base(5, new Canvas())
        {
            AnimatorEditPanel = animatorEditPanel;
        }

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Types are compared exactly, by position, in the order of the panel's bindings. A
                // mismatch, a failed VerifyValues, an empty size, or any exception thrown while
                // building all yield DefaultValue.
                if (!VerifyValues(values) || values[0].GetType() != typeof(ObservableCollection<AnimatorPoint>) || values[1].GetType() != typeof(Size) || values[2].GetType() != typeof(Selected) || values[3].GetType() != typeof(int) || values[4].GetType() != typeof(int))
                {
                    return DefaultValue;
                }
                Points = (ObservableCollection<AnimatorPoint>) values[0];
                Size = (Size) values[1];
                if (Size.IsEmpty)
                {
                    return DefaultValue;
                }
                Selected = (Selected) values[2];
                CommonCount = (int) values[3];
                SegmentCount = (int) values[4];

                Canvas canvas = new Canvas();
                foreach (AnimatorPoint point in Points)
                {
                    AnimatorEditPolygon polygon = new AnimatorEditPolygon();
                    polygon.SetValue(FrameworkElement.CursorProperty, System.Windows.Input.Cursors.Hand);
                    // Maps a sample to an x position. Example: with Size.Width 228,
                    // Selected.Length 100 and StartAddress 0, sample 50 gives 50 * 200 / 100 =
                    // 100, and Left becomes 101 after adding 1 and rounding.
                    double left = (point.Sample - Selected.StartAddress) * (Size.Width - 28d) / Selected.Length;
                    polygon.SetValue(Canvas.LeftProperty, System.Math.Round(left + 1, 0, System.MidpointRounding.AwayFromZero));
                    // Bound one-way, so the polygon's shape follows point.Coordinates.Value
                    // without a canvas rebuild.
                    polygon.SetBinding(AnimatorEditPolygon.CoordinatesProperty,
                        new Binding
                        {
                            Mode = BindingMode.OneWay,
                            Source = point.Coordinates,
                            Path = new PropertyPath("Value")
                        });
                    polygon.SetValue(AnimatorEditPolygon.CommonCountProperty, CommonCount);
                    polygon.SetValue(AnimatorEditPolygon.SegmentCountProperty, SegmentCount);
                    // The point stored in Tag is how the panel's mouse handlers link a polygon
                    // back to its point.
                    polygon.SetValue(FrameworkElement.TagProperty, point);
                    MenuItem editMenu = new MenuItem
                    {
                        Command = new AnimatorPointEditCommand(Points)
                    };
                    // Headers come from the XmlLanguageDataProvider application resource by XPath,
                    // so their text follows that provider's data.
                    editMenu.SetBinding(MenuItem.HeaderProperty, new Binding
                        {
                            Source = Application.Current.Resources["XmlLanguageDataProvider"],
                            XPath = "EditTitle"
                        });
                    // The delete command receives this polygon, the panel, and the point as its
                    // parameter, so it can hide the shape and clear focus directly.
                    MenuItem deleteMenu = new MenuItem
                    {
                        Command = new AnimatorPointDeleteCommand(Points, polygon, AnimatorEditPanel),
                        CommandParameter = point
                    };
                    deleteMenu.SetBinding(MenuItem.HeaderProperty, new Binding
                        {
                            Source = Application.Current.Resources["XmlLanguageDataProvider"],
                            XPath = "DeleteTitle"
                        });
                    polygon.SetValue(FrameworkElement.ContextMenuProperty, new ContextMenu
                    {
                        Items = { editMenu, deleteMenu }
                    });
                    canvas.Children.Add(polygon);
                }
                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }

        internal class AnimatorPointEditCommand : ICommands
        {
            protected ObservableCollection<AnimatorPoint> Points { get; private set; }
            public AnimatorPointEditCommand(ObservableCollection<AnimatorPoint> points)
            {
                Points = points;
            }
            
            public override void Execute(object parameter)
            {
            
            }
        }

        /// <summary>
        /// Deletes the point given as the command parameter and hides the polygon it was created
        /// with.
        /// </summary>
        internal class AnimatorPointDeleteCommand : ICommands
        {
            protected ObservableCollection<AnimatorPoint> Points { get; }
            protected AnimatorEditPolygon AnimatorEditPolygon { get; }
            protected AnimatorEditPanel AnimatorEditPanel { get; }
            public AnimatorPointDeleteCommand(ObservableCollection<AnimatorPoint> points, AnimatorEditPolygon animatorEditPolygon, AnimatorEditPanel animatorEditPanel)
            {
                Points = points;
                AnimatorEditPolygon = animatorEditPolygon;
                AnimatorEditPanel = animatorEditPanel;
            }

            public override void Execute(object parameter)
            {
                // A parameter that is not an AnimatorPoint, or a point that is no longer in
                // Points, is ignored.
                if (parameter is AnimatorPoint point)
                {
                    int index = Points.IndexOf(point);
                    if (index != -1)
                    {
                        // Removing an item changes the collection in place, which does not re-run
                        // the panel's multi-binding. The polygon is therefore collapsed here and
                        // the panel's FocusPoint is cleared.
                        Points.Remove(point);
                        
                        AnimatorEditPolygon.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                        AnimatorEditPanel.FocusPoint = null;
                    }
                }
            }
        }
    }
}
