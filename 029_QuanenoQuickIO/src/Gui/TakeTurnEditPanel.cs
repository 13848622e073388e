/*
 * A WPF editor for a list of colour stops (ColorPoint) laid along a sample range given by
 * Selected. The top area's content is rebuilt by a converter from ColorPoints, Selected and the
 * area's size; the bottom Border3D's background is painted by another converter from the same
 * three inputs. Mouse clicks focus a marker polygon or insert a new stop, dragging moves an inner
 * stop's sample, and a global mouse hook ends the drag. An attached ColorPickerControlPanel and
 * the focused stop are kept in step both ways: picker edits are written into the focused stop, and
 * focusing a stop loads its colours into the picker.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Holds no data of its own beyond the bound ColorPoints and Selected; everything shown is
    /// derived from them through the two multi-bindings built in the constructor.
    /// </summary>
    internal class TakeTurnEditPanel : UserControl, IDisposable
    {
        public static DependencyProperty ColorPointsProperty =
            DependencyProperty.Register("ColorPoints", typeof(ObservableCollection<ColorPoint>),
                typeof(TakeTurnEditPanel),
                new PropertyMetadata(new ObservableCollection<ColorPoint>()));

        public static DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(Selected), typeof(TakeTurnEditPanel),
                new PropertyMetadata(new Selected()));

        /// <summary>
        /// On change, handlers are detached from the old picker before being attached to the new
        /// one, so at most the current picker drives this panel.
        /// </summary>
        public static DependencyProperty ColorPickerControlPanelProperty =
            DependencyProperty.Register("ColorPickerControlPanel", typeof(ColorPickerControlPanel),
                typeof(TakeTurnEditPanel),
                new PropertyMetadata(null,
                    (sender, e) =>
                    {
                        TakeTurnEditPanel takeTurnEditPanel = sender as TakeTurnEditPanel;
                        if (takeTurnEditPanel == null)
                            return;

                        ColorPickerControlPanel colorPickerControlPanelOld = e.OldValue as ColorPickerControlPanel;
                        if (colorPickerControlPanelOld != null)
                            StopEvent(colorPickerControlPanelOld, takeTurnEditPanel);

                        ColorPickerControlPanel colorPickerControlPanelNew = e.NewValue as ColorPickerControlPanel;
                        if (colorPickerControlPanelNew != null)
                            RunEvent(colorPickerControlPanelNew, takeTurnEditPanel);
                    }));

        /// <summary>
        /// Marker polygons that mouse presses hit-test against; the same list is handed to the
        /// content converter, and new and dragged markers are added to it after the canvas is
        /// rebuilt.
        /// </summary>
        protected Quaneno.Quick_IO.Core.BaseOption<ObservableCollection<TakeTurnEditPolygon>>
            SelectPolygons { get; }

        /// <summary>
        /// Non-null only while an inner stop is being dragged; MouseMove uses it as the drag target
        /// and the global mouse-up handler clears it.
        /// </summary>
        protected TakeTurnEditPolygon EditModePolygon { get; set; }

        /// <summary>
        /// Kept so handlers can force the converters to run again after ColorPoints is changed in
        /// place, because inserting into or editing the collection does not change the bound
        /// property value and so does not re-evaluate the bindings.
        /// </summary>
        protected internal MultiBindingExpression PolygonsMultiBindingExpression { get; }
        protected internal MultiBindingExpression BackgroundMultiBindingExpression { get; }

        public ObservableCollection<ColorPoint> ColorPoints
        {
            get => (ObservableCollection<ColorPoint>)GetValue(ColorPointsProperty);
            set => SetValue(ColorPointsProperty, value);
        }

        public Selected Selected
        {
            get => (Selected)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        /// <summary>
        /// The parameters are ignored; the new value is read from the picker. Only the first
        /// focused polygon is handled, because the loop always breaks after one item, and a focused
        /// polygon without a ColorPoint tag ends the loop with no change.
        /// </summary>
        private void GradualChangeValueChanged(bool oldValue, bool newValue)
        {
            foreach (ColorPoint colorPoint in DependencyFactory.GetChildOfTypes<TakeTurnEditPolygon>(this)
                         .Where(polygon => (bool)polygon.GetValue(TakeTurnEditPolygon.SelectFocusProperty))
                         .Select(polygon => polygon.GetValue(TagProperty) as ColorPoint))
            {
                if (colorPoint == null)
                    break;
                colorPoint.GradualChange.Value = ColorPickerControlPanel.GradualChange.Value;
                // Only the background depends on the gradual flag, so the marker content is not
                // rebuilt.
                BackgroundMultiBindingExpression?.UpdateTarget();
                break;
            }
        }

        /// <summary>
        /// Copies the picker's full RGB triple into the first focused stop whenever any one channel
        /// changes, then repaints the background preview.
        /// </summary>
        private void RGBColorValueChanged(byte oldvalue, byte newvalue)
        {
            foreach (ColorPoint colorPoint in DependencyFactory.GetChildOfTypes<TakeTurnEditPolygon>(this)
                         .Where(polygon => (bool)polygon.GetValue(TakeTurnEditPolygon.SelectFocusProperty))
                         .Select(polygon => polygon.GetValue(TagProperty) as ColorPoint))
            {
                colorPoint?.RGBColor.Chnage(ColorPickerControlPanel.RGBColor.Red.Value,
                    ColorPickerControlPanel.RGBColor.Green.Value,
                    ColorPickerControlPanel.RGBColor.Blue.Value);
                BackgroundMultiBindingExpression?.UpdateTarget();
                break;
            }
        }

        /// <summary>
        /// Same as the RGB handler but for hue, saturation and luminosity; a focused polygon with
        /// no ColorPoint tag is passed over silently and the loop still ends.
        /// </summary>
        private void HSLColorValueChanged(byte oldValue, byte newValue)
        {
            foreach (ColorPoint colorPoint in DependencyFactory.GetChildOfTypes<TakeTurnEditPolygon>(this)
                         .Where(polygon => (bool)polygon.GetValue(TakeTurnEditPolygon.SelectFocusProperty))
                         .Select(polygon => polygon.GetValue(TagProperty) as ColorPoint))
            {
                colorPoint?.HSLColor.Chnage(ColorPickerControlPanel.HSLColor.Hue.Value,
                    ColorPickerControlPanel.HSLColor.Saturation.Value,
                    ColorPickerControlPanel.HSLColor.Luminosity.Value);
                BackgroundMultiBindingExpression?.UpdateTarget();
                break;
            }
        }

        public ColorPickerControlPanel ColorPickerControlPanel
        {
            get => (ColorPickerControlPanel)GetValue(ColorPickerControlPanelProperty);
            set => SetValue(ColorPickerControlPanelProperty, value);
        }

        internal TakeTurnEditPanel()
        {
            // Starts empty; the content converter receives this same instance, so both sides share
            // one list.
            SelectPolygons = new Quick_IO.Core.BaseOption<ObservableCollection<TakeTurnEditPolygon>>(
                new ObservableCollection<TakeTurnEditPolygon>(), true);

            Grid contentGrid = new Grid();

            // The marker area takes two thirds of the height and the background preview one third.
            contentGrid.RowDefinitions.Add(new RowDefinition()
                { Height = new GridLength(2d, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition()
                { Height = new GridLength(1d, GridUnitType.Star) });

            UserControl userControl = new UserControl();

            userControl.SetValue(Grid.RowProperty, 0);
            // A transparent rather than null background makes the whole area hit-testable, so
            // clicks on empty space reach the MouseDown handler and can insert stops.
            userControl.SetValue(BackgroundProperty, Brushes.Transparent);

            // Starts as Size.Empty and follows the marker area's size, so both multi-bindings
            // re-run and the markers and preview are laid out again on every resize.
            var userControlContentSize = new BaseOption<Size>(Size.Empty, true);

            userControl.SizeChanged += (sender, e) => userControlContentSize.Value = e.NewSize;
            // The converter builds the marker canvas; later handlers expect Content to be a Canvas
            // holding TakeTurnEditPolygon children whose Tag is their ColorPoint.
            userControl.SetBinding(ContentProperty,
                new MultiBinding()
                {
                    Converter = new GenerateSynthesizeTakeTurnEditPolygonContent(SelectPolygons, this),
                    Mode = BindingMode.OneWay,
                    Bindings =
                    {
                        new Binding()
                        {
                            Path = new PropertyPath("ColorPoints"),
                            Source = this, Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path = new PropertyPath("Selected"),
                            Source = this, Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path = new PropertyPath("Value"),
                            Source = userControlContentSize, Mode = BindingMode.OneWay
                        }
                    }
                });

            // Only single presses of the left or right button are handled; double clicks and other
            // buttons do nothing.
            userControl.MouseDown += (sender, args) =>
            {
                if (args.ButtonState == MouseButtonState.Pressed && args.ClickCount == 1)
                {
                    if (args.ChangedButton == MouseButton.Left || args.ChangedButton == MouseButton.Right)
                    {
                        bool isExist = false;
                        // A marker counts as hit when the press lies inside a 13 by 30 box from
                        // the marker's own origin; rounding to four decimals absorbs tiny layout
                        // errors at the edges. For example a point at (13.00001, 10) rounds to 13
                        // and still hits. Only the first hit marker is used.
                        foreach (TakeTurnEditPolygon selectPolygon in SelectPolygons.Value
                                     .Select(selectPolygon =>
                                         new { selectPolygon, position = args.GetPosition(selectPolygon) })
                                     .Where(a => Math.Round(a.position.X, 4, MidpointRounding.AwayFromZero) >= 0)
                                     .Where(a => Math.Round(a.position.Y, 4, MidpointRounding.AwayFromZero) >= 0)
                                     .Where(a => Math.Round(a.position.X - 13, 4, MidpointRounding.AwayFromZero) <= 0)
                                     .Where(a => Math.Round(a.position.Y - 30, 4, MidpointRounding.AwayFromZero) <= 0)
                                     .Select(a => a.selectPolygon))
                        {
                            selectPolygon.SetValue(TakeTurnEditPolygon.SelectFocusProperty, true);
                            ColorPoint colorPoint = selectPolygon.GetValue(TagProperty) as ColorPoint;
                            if (colorPoint != null)
                            {
                                // Handlers are detached while the picker is loaded with this
                                // stop's colours, so setting its channels one at a time does not
                                // write half-updated values back into the focused stop; they are
                                // reattached right after.
                                StopEvent(ColorPickerControlPanel, this);
                                ColorPickerControlPanel.HSLColor.Chnage(colorPoint.HSLColor.Hue.Value,
                                    colorPoint.HSLColor.Saturation.Value,
                                    colorPoint.HSLColor.Luminosity.Value);
                                ColorPickerControlPanel.RGBColor.Chnage(colorPoint.RGBColor.Red.Value,
                                    colorPoint.RGBColor.Green.Value,
                                    colorPoint.RGBColor.Blue.Value);
                                ColorPickerControlPanel.GradualChange.Value = colorPoint.GradualChange.Value;
                                RunEvent(ColorPickerControlPanel, this);
                            }

                            // Unfocuses every other marker on the canvas, so after a hit exactly
                            // one marker is focused.
                            if (userControl.Content is Canvas canvas)
                            {
                                foreach (var polygon in canvas.Children.OfType<TakeTurnEditPolygon>()
                                             .Where(polygon => !polygon.Equals(selectPolygon)))
                                {
                                    polygon.SetValue(TakeTurnEditPolygon.SelectFocusProperty, false);
                                }
                            }

                            isExist = true;
                            break;
                        }

                        if (!isExist)
                        {
                            // A right press on empty space neither inserts a stop nor starts a
                            // drag.
                            if (args.ChangedButton == MouseButton.Right) return;

                            Point currentPoint = args.GetPosition(userControl);
                            // Inserts only when the press lies within the area less a 6 pixel
                            // margin on each side, the same margin given to the preview border
                            // below.
                            if (Math.Round(currentPoint.X - 6, 4, MidpointRounding.AwayFromZero) >= 0
                                && Math.Round(userControl.ActualWidth - 6 - currentPoint.X, 4, MidpointRounding.AwayFromZero) >= 0)
                            {
                                // Maps x across the inner width onto Selected.Length, offset by
                                // the first stop's sample. For example width 312, x 156, length
                                // 100 and first sample 0 give (150 / 300) * 100 = 50. Assumes
                                // ColorPoints holds at least one stop.
                                int sample = Convert.ToInt32(
                                                 Math.Round((currentPoint.X - 6) /
                                                            (userControl.ActualWidth - 12) *
                                                            Selected.Length, MidpointRounding.AwayFromZero)) +
                                             ColorPoints[0].Sample.Value;

                                bool isExistColorPoint = ColorPoints.Any(colorPoint => colorPoint.Sample.Value == sample);
                                ColorPoint newColorPoint = new ColorPoint(sample,
                                    new HSLColor(ColorPickerControlPanel.HSLColor.Hue.Value,
                                        ColorPickerControlPanel.HSLColor.Saturation.Value,
                                        ColorPickerControlPanel.HSLColor.Luminosity.Value),
                                    new RGBColor(ColorPickerControlPanel.RGBColor.Red.Value,
                                        ColorPickerControlPanel.RGBColor.Green.Value,
                                        ColorPickerControlPanel.RGBColor.Blue.Value));

                                // A new stop is added only when no stop already has that sample
                                // and both picker colour models report Success; otherwise the
                                // press still falls through to the drag logic below.
                                if (!isExistColorPoint && ColorPickerControlPanel.HSLColor.Success &&
                                    ColorPickerControlPanel.RGBColor.Success)
                                {
                                    // Counts the stops with a sample at or below the new one,
                                    // which keeps the list sorted: samples 0, 40, 100 and a new
                                    // sample 50 give index 2. Because duplicates are rejected
                                    // above, the equal case never occurs.
                                    int newPointIndex = ColorPoints.TakeWhile(colorPoint => colorPoint.Sample.Value <= sample).Count();
                                    ColorPoints.Insert(newPointIndex, newColorPoint);
                                    // Both converters must run again because the collection
                                    // changed in place; the content rebuild creates the marker for
                                    // the new stop.
                                    PolygonsMultiBindingExpression?.UpdateTarget();
                                    BackgroundMultiBindingExpression?.UpdateTarget();

                                    if (userControl.Content is Canvas canvas)
                                    {
                                        // Finds the freshly generated marker by its tag, registers
                                        // it for hit-testing, focuses it and loads its colours
                                        // into the picker, again with the handlers detached.
                                        foreach (TakeTurnEditPolygon polygon in canvas.Children.OfType<TakeTurnEditPolygon>().Where(polygon => polygon.GetValue(TagProperty).Equals(newColorPoint) && SelectPolygons.Value.IndexOf(polygon) == -1))
                                        {
                                            SelectPolygons.Value.Add(polygon);
                                            polygon.SetValue(TakeTurnEditPolygon.SelectFocusProperty, true);

                                            StopEvent(ColorPickerControlPanel, this);
                                            ColorPickerControlPanel.HSLColor.Chnage(
                                                newColorPoint.HSLColor.Hue.Value,
                                                newColorPoint.HSLColor.Saturation.Value,
                                                newColorPoint.HSLColor.Luminosity.Value);
                                            ColorPickerControlPanel.RGBColor.Chnage(
                                                newColorPoint.RGBColor.Red.Value,
                                                newColorPoint.RGBColor.Green.Value,
                                                newColorPoint.RGBColor.Blue.Value);
                                            ColorPickerControlPanel.GradualChange.Value =
                                                newColorPoint.GradualChange.Value;
                                            RunEvent(ColorPickerControlPanel, this);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Each press starts with no drag target; right presses stop here, so only
                        // the left button can drag.
                        EditModePolygon = null;

                        if (args.ChangedButton == MouseButton.Right) return;

                        if (userControl.Content is Canvas markerCanvas)
                        {
                            // The last focused marker found becomes the drag target, and the
                            // global hook is armed so the release is seen even if the pointer
                            // leaves the control.
                            foreach (TakeTurnEditPolygon polygon in markerCanvas.Children.OfType<TakeTurnEditPolygon>()
                                         .Where(polygon => (bool)polygon.GetValue(TakeTurnEditPolygon.SelectFocusProperty)))
                            {
                                EditModePolygon = polygon;
                                MouseHook.GlobalMouseUp += MouseHookOnOnMouseUp;
                                MouseHook.Enabled = true;
                            }
                        }

                        if (EditModePolygon != null)
                        {
                            // The first and last stops mark the ends of the range and cannot be
                            // dragged, so selecting one disarms the hook at once. This also
                            // guarantees that every drag target has a stop on each side.
                            if (EditModePolygon.GetValue(TagProperty).Equals(ColorPoints[0]) || 
                                EditModePolygon.GetValue(TagProperty).Equals(ColorPoints[ColorPoints.Count - 1]))
                            {
                                EditModePolygon = null;
                                MouseHook.GlobalMouseUp -= MouseHookOnOnMouseUp;
                                MouseHook.Enabled = false;
                            }
                        }
                    }
                }
            };

            // While dragging, follows the pointer and moves the stop's sample without rebuilding
            // the marker canvas; only the marker's position and the preview are updated.
            userControl.MouseMove += (sender, args) =>
            {
                if (EditModePolygon != null)
                {
                    var position = args.GetPosition(userControl);
                    ColorPoint colorPoint = EditModePolygon.GetValue(TagProperty) as ColorPoint;
                    if (colorPoint != null)
                    {
                        int colorPointIndex = ColorPoints.IndexOf(colorPoint);
                        if (colorPointIndex != -1)
                        {
                            // Maps x onto the sample range using a 7 pixel margin, the stored area
                            // size and Selected.StartAddress. For example width 314, x 157, length
                            // 100 and start address 0 give (150 / 300) * 100 = 50.
                            int sample = Convert.ToInt32(
                                             Math.Round((position.X - 7) /
                                                        (userControlContentSize.Value.Width - 14)
                                                        * Selected.Length, MidpointRounding.AwayFromZero))
                                         + Selected.StartAddress;

                            // A move is accepted only when the new sample lies strictly between
                            // the neighbouring stops, so stops cannot cross or coincide and the
                            // list stays sorted; the index arithmetic relies on endpoints never
                            // being drag targets.
                            if (sample > ColorPoints[colorPointIndex - 1].Sample.Value &&
                                sample < ColorPoints[colorPointIndex + 1].Sample.Value)
                            {
                                // The marker's Canvas.Left is set to the rounded x minus the same
                                // 7 pixel offset used for the sample, so marker and sample agree.
                                EditModePolygon.SetValue(Canvas.LeftProperty,
                                    Math.Round(position.X - 7, 0, MidpointRounding.AwayFromZero));
                                colorPoint.Sample.Value = sample;
                                BackgroundMultiBindingExpression?.UpdateTarget();
                            }
                        }
                    }
                }
            };
            contentGrid.Children.Add(userControl);

            // The 6 pixel side margins line the preview up with the 6 pixel margin used to map
            // clicks in the marker area.
            Border3D border = new Border3D();
            border.SetValue(MarginProperty, new Thickness(6, 0, 6, 0));
            border.SetValue(Grid.RowProperty, 1);
            border.SetBinding(BackgroundProperty,
                new MultiBinding()
                {
                    Converter = new TakeTurnEditBackgroundConverter(),
                    Mode = BindingMode.OneWay,
                    Bindings =
                    {
                        new Binding()
                        {
                            Path = new PropertyPath("ColorPoints"),
                            Source = this, Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path = new PropertyPath("Selected"),
                            Source = this, Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path = new PropertyPath("Value"),
                            Source = userControlContentSize, Mode = BindingMode.OneWay
                        }
                    }
                });
            contentGrid.Children.Add(border);
            // Taken after SetBinding, since the expressions exist only once the bindings are
            // applied.
            PolygonsMultiBindingExpression =
                BindingOperations.GetMultiBindingExpression(userControl, ContentProperty);
            BackgroundMultiBindingExpression = BindingOperations.GetMultiBindingExpression(border, BackgroundProperty);

            Content = contentGrid;
        }

        /// <summary>
        /// Ends a drag. The drag target is cleared first, and then the content is rebuilt, which
        /// may replace the marker instances, so the stop's marker is looked up again by tag,
        /// registered for hit-testing, focused, and its colours loaded into the picker.
        /// </summary>
        private void MouseHookOnOnMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            if (EditModePolygon != null)
            {
                ColorPoint colorPoint = EditModePolygon.GetValue(TagProperty) as ColorPoint;
                EditModePolygon = null;
                PolygonsMultiBindingExpression?.UpdateTarget();
                if (colorPoint != null)
                {
                    foreach (TakeTurnEditPolygon polygon in DependencyFactory.GetChildOfTypes<TakeTurnEditPolygon>(this)
                                 .Where(polygon =>
                                     polygon.GetValue(TagProperty).Equals(colorPoint)))
                    {
                        if (SelectPolygons.Value.IndexOf(polygon) == -1)
                        {
                            SelectPolygons.Value.Add(polygon);
                        }

                        polygon.SetValue(TakeTurnEditPolygon.SelectFocusProperty, true);

                        // Unlike the click paths, the handlers stay attached here, so each channel
                        // set on the picker also runs the ValueChanged handlers against the
                        // focused stop.
                        ColorPickerControlPanel.HSLColor.Chnage(
                            colorPoint.HSLColor.Hue.Value,
                            colorPoint.HSLColor.Saturation.Value,
                            colorPoint.HSLColor.Luminosity.Value);
                        ColorPickerControlPanel.RGBColor.Chnage(
                            colorPoint.RGBColor.Red.Value,
                            colorPoint.RGBColor.Green.Value,
                            colorPoint.RGBColor.Blue.Value);
                        ColorPickerControlPanel.GradualChange.Value = colorPoint.GradualChange.Value;
                        break;
                    }
                }
            }
            else
            {
                EditModePolygon = null;
            }

            // The hook is disarmed on every release, whether or not a drag was in progress.
            MouseHook.GlobalMouseUp -= MouseHookOnOnMouseUp;
            MouseHook.Enabled = false;
        }

        /// <summary>
        /// Detaches this panel's handlers from the current picker; the property's change callback
        /// does the same when the picker is replaced.
        /// </summary>
        public void Dispose()
        {
            if (ColorPickerControlPanel != null)
            {
                StopEvent(ColorPickerControlPanel, this);
            }
        }

        /// <summary>
        /// Removes exactly the seven subscriptions that RunEvent adds. The two must be called in
        /// pairs, because each RunEvent call adds another subscription to every channel.
        /// </summary>
        private static void StopEvent(ColorPickerControlPanel colorPickerControlPanel, TakeTurnEditPanel takeTurnEditPanel)
        {
            colorPickerControlPanel.HSLColor.Hue.ValueChanged -= takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.HSLColor.Saturation.ValueChanged -= takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.HSLColor.Luminosity.ValueChanged -= takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.RGBColor.Red.ValueChanged -= takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.RGBColor.Green.ValueChanged -= takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.RGBColor.Blue.ValueChanged -= takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.GradualChange.ValueChanged -= takeTurnEditPanel.GradualChangeValueChanged;
        }

        /// <summary>
        /// Hooks every HSL channel, every RGB channel and the gradual flag, so a change to any one
        /// of them is written into the focused stop.
        /// </summary>
        private static void RunEvent(ColorPickerControlPanel colorPickerControlPanel, TakeTurnEditPanel takeTurnEditPanel)
        {
            colorPickerControlPanel.HSLColor.Hue.ValueChanged += takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.HSLColor.Saturation.ValueChanged += takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.HSLColor.Luminosity.ValueChanged += takeTurnEditPanel.HSLColorValueChanged;
            colorPickerControlPanel.RGBColor.Red.ValueChanged += takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.RGBColor.Green.ValueChanged += takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.RGBColor.Blue.ValueChanged += takeTurnEditPanel.RGBColorValueChanged;
            colorPickerControlPanel.GradualChange.ValueChanged += takeTurnEditPanel.GradualChangeValueChanged;
        }
    }
}
