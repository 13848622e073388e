/*
 * Provides an editable curve of anchor points over a colour palette. A multi-binding converter
 * builds the visible content from the control's size, palette type, ShowOnDisabled and Loop, with
 * the control itself passed as the parameter. A left press on an anchor starts a drag: the edit
 * and editIndex fields hold the drag from that press until a global mouse-up releases it, and
 * mouse moves in between patch the existing segments and anchor in place. A left press elsewhere
 * inserts or appends a point, and a right press on an anchor removes it. After each change,
 * UpdateContentLayout re-runs the content bindings. Child visuals are told apart by brush identity
 * and by whether a polyline is dashed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Audio;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;

namespace Quaneno.Quick_IO.Gui
{
    public class ColorRoundPickerPanel : UserControl
    {
        /// <summary>
        /// CirclePaletteColorType依赖属性
        /// </summary>
        public static DependencyProperty CirclePaletteColorTypeProperty =
            DependencyProperty.Register("CirclePaletteColorType", typeof(CirclePaletteColorType),
                typeof(ColorRoundPickerPanel),
                new PropertyMetadata(CirclePaletteColorType.Color));

        /// <summary>
        /// 色带模式
        /// </summary>
        public CirclePaletteColorType CirclePaletteColorType
        {
            get => (CirclePaletteColorType)GetValue(CirclePaletteColorTypeProperty);
            set => SetValue(CirclePaletteColorTypeProperty, value);
        }

        /// <summary>
        /// ShowOnDisabled gates all of the mouse handling below. When it is false, presses, moves
        /// and the global mouse-up all do nothing.
        /// </summary>
        public static DependencyProperty ShowOnDisabledTypeProperty =
            DependencyProperty.Register("ShowOnDisabled", typeof(bool),
                typeof(ColorRoundPickerPanel),
                new PropertyMetadata(true));

        /// <summary>
        /// 是否Disabled时显示锚点
        /// </summary>
        public bool ShowOnDisabled
        {
            get => (bool)GetValue(ShowOnDisabledTypeProperty);
            set => SetValue(ShowOnDisabledTypeProperty, value);
        }

        public static DependencyProperty PointCollectionProperty =
            DependencyProperty.Register("PointCollection", typeof(ObservableCollection<Point>), typeof(ColorRoundPickerPanel),
                new PropertyMetadata(NewDefaultPointCollection()));

        /// <summary>
        /// The two default anchor points, as a new collection on every call.
        /// </summary>
        private static ObservableCollection<Point> NewDefaultPointCollection() =>
            new ObservableCollection<Point>(){new Point(121,320.5),new Point(320.5,121)};

        /// <summary>
        /// Anchor points in curve order. From the move handler, polyline i joins point i to point
        /// i+1, and in loop mode with three or more points the last polyline joins the last point
        /// back to point 0.
        /// </summary>
        internal ObservableCollection<Point> PointCollection
        {
            get => (ObservableCollection<Point>)GetValue(PointCollectionProperty);
            set => SetValue(PointCollectionProperty, value);
        }
        
        /// <summary>
        /// When true and at least three points exist, the curve also has a closing segment from the
        /// last point to the first.
        /// </summary>
        public static DependencyProperty LoopProperty =
            DependencyProperty.Register("Loop", typeof(bool), typeof(ColorRoundPickerPanel), new PropertyMetadata(false));
        
        /// <summary>
        /// 是否闭合
        /// </summary>
        public bool Loop
        {
            get => (bool)GetValue(LoopProperty);
            set => SetValue(LoopProperty, value);
        }

        public ColorRoundPickerPanel()
        {
            // Holds the latest control size as a bindable Value, so that a resize re-runs the
            // content converter. It starts as Size.Empty.
            BaseOption<Size> contentSize = new BaseOption<Size>(Size.Empty, true);
            // The metadata default is one collection created once for the property. Setting a
            // fresh collection here gives each panel its own points to edit.
            SetCurrentValue(PointCollectionProperty, NewDefaultPointCollection());
            SizeChanged += (sender, e) => { contentSize.Value = e.NewSize; };
            // PointCollection is not one of these binding sources, so point edits reach the
            // content only when UpdateContentLayout forces the binding to update.
            SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeRoundColorPickerContent(),
                ConverterParameter = this,
                Bindings =
                {
                    new Binding()
                    {
                        Mode = BindingMode.OneWay,
                        Path = new PropertyPath("Value"),
                        Source = contentSize
                    },
                    new Binding()
                    {
                        Mode = BindingMode.OneWay,
                        Path = new PropertyPath("CirclePaletteColorType"),
                        Source = this
                    },
                    new Binding()
                    {
                        Mode = BindingMode.OneWay,
                        Path = new PropertyPath("ShowOnDisabled"),
                        Source = this
                    },
                    new Binding()
                    {
                        Mode = BindingMode.OneWay,
                        Path = new PropertyPath("Loop"),
                        Source = this
                    }
                }
            });
            // NewValue arrives boxed, hence Equals(true). The content is rebuilt each time the
            // panel becomes visible.
            IsVisibleChanged += (sender, args) =>
            {
                if (args.NewValue.Equals(true))
                {
                    UpdateContentLayout();
                }
            };
        }

        /// <summary>
        /// With no drag in progress, the handler first tries to grab an anchor. If none is hit, it
        /// adds a point, but only while fewer than 30 exist.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (ShowOnDisabled)
            {
                if (!edit)
                {
                    var borderCollection = DependencyFactory.GetChildOfTypes<Border>(this);
                    // Anchors are the borders whose Background and BorderBrush are exactly the
                    // shared White and Black brushes. The pointer counts as inside when all four
                    // edge distances, rounded to four decimals, are non-negative. Example: a
                    // border 15 wide with the pointer at X 15.00001 gives -0.00001, which rounds
                    // to 0 and so counts as a hit.
                    foreach (var border in borderCollection.Where(border =>
                                ReferenceEquals(border.Background, Brushes.White) &&
                                ReferenceEquals(border.BorderBrush, Brushes.Black))
                            .Where(border =>
                                Math.Round(e.GetPosition(border).X, 4,
                                    MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(e.GetPosition(border).Y, 4,
                                    MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(border.ActualWidth - e.GetPosition(border).X, 4,
                                    MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(border.ActualHeight - e.GetPosition(border).Y, 4,
                                    MidpointRounding.AwayFromZero) >=
                                0d))
                    {
                        // The anchor's Tag is its index in PointCollection. A global mouse hook
                        // ends the drag, so a release outside the control still clears edit.
                        editIndex = (int)border.GetValue(TagProperty);
                        edit = true;
                        MouseHook.GlobalMouseUp += MouseHookOnOnMouseUp;
                        MouseHook.Enabled = true;
                        // Only the first anchor hit is dragged, and no point is added on this
                        // press.
                        return;
                    }

                    if (PointCollection.Count < 30)
                    {
                        if (!Loop)
                        {
                            // Undashed polylines are the curve segments. A hovered segment yields
                            // the index of its end point, and the new point is inserted at that
                            // index. Example: hovering the segment from point 2 to point 3 gives
                            // 3, so the click becomes point 3 and the old point 3 moves to 4.
                            // IndexOf compares by value, so duplicate coordinates resolve to the
                            // first match.
                            var indexes = DependencyFactory.GetChildOfTypes<Polyline>(this)
                                .Where(polyline => polyline.StrokeDashArray.Count == 0).ToList()
                                .Where(polyline => polyline.IsMouseOver)
                                .Select(polyline => PointCollection.IndexOf(polyline.Points[1])).ToList();
                            foreach (var index in indexes)
                            {
                                if (index != -1)
                                {
                                    PointCollection.Insert(index, new Point(e.GetPosition(this).X, e.GetPosition(this).Y));
                                    UpdateContentLayout();
                                }

                                // The handler stops after the first hovered segment even when its
                                // index was -1, so no append follows.
                                return;
                            }
                        }

                        var quanenoCanvases = DependencyFactory.GetChildOfTypes<QuanenoCanvas>(this);
                        // In a closed loop, a point is inserted only while the pointer is over a
                        // white, red-bordered border. Otherwise, the else branch appends the point
                        // when the click lands on a clipped canvas.
                        if (Loop && PointCollection.Count >= 3)
                        {
                            foreach (var border in borderCollection.Where(border =>
                                         ReferenceEquals(border.Background, Brushes.White) &&
                                         ReferenceEquals(border.BorderBrush, Brushes.Red) &&
                                         border.IsMouseOver))
                            {
                                // Uses the first clipped canvas, so the click position is measured
                                // in that canvas's coordinates.
                                foreach (var canvas in quanenoCanvases.Where(canvas => canvas.Clip != null))
                                {
                                    var position = e.GetPosition(canvas);
                                    // Maps each point index to its straight-line distance from the
                                    // click.
                                    Dictionary<int, double> disDictionary = new Dictionary<int, double>();
                                    for (int i = 0; i < PointCollection.Count; i++)
                                    {
                                        disDictionary.Add(i, Math.Sqrt(Math.Pow(PointCollection[i].X - position.X, 2) +
                                                                       Math.Pow(PointCollection[i].Y - position.Y,
                                                                           2)));
                                    }

                                    // Finds the nearest point. The strict comparison keeps the
                                    // lower index on ties.
                                    double minCur = double.MaxValue;
                                    var indexCur = -1;
                                    foreach (var pair in disDictionary)
                                    {
                                        if (minCur > pair.Value)
                                        {
                                            indexCur = pair.Key;
                                            minCur = pair.Value;
                                        }
                                    }

                                    // Picks whichever of the nearest point's two ring neighbours
                                    // is closer, wrapping from index 0 to the last index and back.
                                    minCur = double.MaxValue;
                                    var indexSec = -1;
                                    foreach (var pair in disDictionary)
                                    {
                                        if (minCur > pair.Value &&
                                            pair.Key != indexCur && (pair.Key == (indexCur == 0 ? PointCollection.Count - 1 : indexCur - 1) || pair.Key == (indexCur == PointCollection.Count - 1 ? 0 : indexCur + 1)))
                                        {
                                            indexSec = pair.Key;
                                            minCur = pair.Value;
                                        }
                                    }

                                    // Both points belong to one segment. For the closing segment,
                                    // appending places the new point between the last and first
                                    // points. Otherwise the point goes at the higher of the two
                                    // indices. Example with 5 points: nearest 2 and neighbour 3
                                    // inserts at 3, nearest 3 and neighbour 2 also inserts at 3,
                                    // and nearest 0 with neighbour 4 appends as index 5.
                                    if ((indexSec == 0 && indexCur == PointCollection.Count-1) || (indexCur == 0 && indexSec == PointCollection.Count-1))
                                    {
                                        PointCollection.Add(new Point(position.X, position.Y));
                                    }
                                    else if(indexSec > indexCur)
                                    {
                                        PointCollection.Insert(indexSec, new Point(position.X, position.Y));
                                    }
                                    else
                                    {
                                        PointCollection.Insert(indexCur, new Point(position.X, position.Y));
                                    }
                                    UpdateContentLayout();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Reached in open mode when no segment is hovered, and in loop mode
                            // with fewer than three points. The click is appended as the new last
                            // point.
                            foreach (var canvas in quanenoCanvases.Where(canvas => canvas.Clip != null && canvas.IsMouseOver))
                            {
                                PointCollection.Add(new Point(e.GetPosition(canvas).X, e.GetPosition(canvas).Y));
                                UpdateContentLayout();
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the anchor under the pointer. This happens only when no drag is active and more
        /// than two points exist, so at least two always remain.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            if (ShowOnDisabled)
            {
                if (!edit)
                {
                    if (PointCollection.Count > 2)
                    {
                        foreach (var border in DependencyFactory.GetChildOfTypes<Border>(this).Where(border =>
                                     ReferenceEquals(border.Background, Brushes.White) &&
                                     ReferenceEquals(border.BorderBrush, Brushes.Black)))
                        {
                            if (Math.Round(e.GetPosition(border).X, 4, MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(e.GetPosition(border).Y, 4, MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(border.ActualWidth - e.GetPosition(border).X, 4,
                                    MidpointRounding.AwayFromZero) >= 0d &&
                                Math.Round(border.ActualHeight - e.GetPosition(border).Y, 4,
                                    MidpointRounding.AwayFromZero) >=
                                0d)
                            {
                                // editIndex is reused here only to hold the index of the removed
                                // point. Only the first hit anchor is removed.
                                editIndex = (int)border.GetValue(TagProperty);
                                PointCollection.RemoveAt(editIndex);
                                UpdateContentLayout();
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        private bool edit;

        private int editIndex;

        /// <summary>
        /// Ends a drag: it detaches the hook handler, disables the hook, clears edit and rebuilds
        /// the content from the final points.
        /// </summary>
        private void MouseHookOnOnMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            if (ShowOnDisabled)
            {
                if (edit)
                {
                    MouseHook.GlobalMouseUp -= MouseHookOnOnMouseUp;
                    MouseHook.Enabled = false;
                    edit = false;
                    UpdateContentLayout();
                }
            }
        }
        
        /// <summary>
        /// While dragging over a clipped canvas, the handler moves the point and updates the
        /// affected segments and anchor directly, without rebuilding the content.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ShowOnDisabled)
            {
                if (edit)
                {
                    foreach (var canvas in DependencyFactory.GetChildOfTypes<QuanenoCanvas>(this)
                                 .Where(border => border.Clip != null && border.IsMouseOver))
                    {
                        // Hides every visible white, red-bordered border while the point moves.
                        var fineTuneCollection = DependencyFactory.GetChildOfTypes<Border>(this).Where(border =>
                            ReferenceEquals(border.Background, Brushes.White) &&
                            ReferenceEquals(border.BorderBrush, Brushes.Red) &&
                            Equals(border.Visibility, Visibility.Visible)).ToList();
                        foreach (var border in fineTuneCollection)
                        {
                            border.Visibility = Visibility.Collapsed;
                        }

                        PointCollection[editIndex] = new Point(e.GetPosition(canvas).X, e.GetPosition(canvas).Y);
                        var polylines = DependencyFactory.GetChildOfTypes<Polyline>(this).Where(polyline => polyline.StrokeDashArray.Count == 0).ToList();
                        // countCur leaves out the closing segment in loop mode, so the two checks
                        // below only touch open segments. Example: a 4-point loop has 4 polylines
                        // and countCur 3. Dragging point 3 updates polylines[2] (2 to 3) here, and
                        // the loop branch then sets polylines[3] to join 3 and 0.
                        var countCur = polylines.Count + (Loop && PointCollection.Count >= 3 ? -1 : 0);
                        fineTuneCollection = DependencyFactory.GetChildOfTypes<Border>(this).Where(border =>
                            ReferenceEquals(border.Background, Brushes.White) &&
                            ReferenceEquals(border.BorderBrush, Brushes.Black)).ToList();
                        // Updates the incoming segment, from the previous point to the dragged
                        // one.
                        if (editIndex != 0 && countCur > editIndex - 1)
                        {
                            polylines[editIndex - 1].SetValue(Polyline.PointsProperty, new PointCollection(){PointCollection[editIndex - 1],PointCollection[editIndex]});
                        }

                        // Updates the outgoing segment, from the dragged point to the next one.
                        if (editIndex != PointCollection.Count - 1 && countCur > editIndex)
                        {
                            polylines[editIndex].SetValue(Polyline.PointsProperty, new PointCollection(){PointCollection[editIndex],PointCollection[editIndex+1]});
                        }

                        if (Loop && PointCollection.Count >= 3)
                        {
                            if (editIndex == PointCollection.Count - 1 && polylines.Count > editIndex)
                            {
                                polylines[editIndex].SetValue(Polyline.PointsProperty, new PointCollection(){PointCollection[editIndex],PointCollection[0]});
                            }
                            
                            if (editIndex == 0 && polylines.Count > editIndex)
                            {
                                // Dragging point 0 in a loop rewrites the closing segment, stored
                                // as the last polyline.
                                polylines[PointCollection.Count-1].SetValue(Polyline.PointsProperty, new PointCollection(){PointCollection[editIndex],PointCollection[PointCollection.Count-1]});
                            }
                        }
                        
                        // This relies on the black-bordered anchors appearing in the same order as
                        // PointCollection, so that entry editIndex is the dragged anchor.
                        if (fineTuneCollection.Count > editIndex)
                        {
                            fineTuneCollection[editIndex].SetValue(Canvas.LeftProperty, PointCollection[editIndex].X - 7.5);
                            fineTuneCollection[editIndex].SetValue(Canvas.TopProperty, PointCollection[editIndex].Y - 8);
                        }

                        // Re-evaluates the Background multi-binding of the first Border in the
                        // window that has one. The break leaves any later ones untouched.
                        fineTuneCollection = DependencyFactory.GetChildOfTypes<Border>(GuiFactory.GetWindow(this));
                        foreach (var expression in fineTuneCollection.Select(border =>
                                     BindingOperations.GetMultiBindingExpression(border,
                                         BackgroundProperty)).Where(expression => expression != null))
                        {
                            expression.UpdateTarget();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forces the Content multi-binding of each UserControl that GetChildOfTypes finds under
        /// the current content to update. It then refreshes the first window Border that has a
        /// Background multi-binding, as the move handler does.
        /// </summary>
        private void UpdateContentLayout()
        {
            var element = Content as DependencyObject;
            if (element != null)
            {
                foreach (var bindingExpression in DependencyFactory.GetChildOfTypes<UserControl>(element)
                             .Select(userControl => BindingOperations.GetMultiBindingExpression(userControl, ContentProperty)))
                {
                    bindingExpression?.UpdateTarget();
                }
            }
            foreach (var expression in DependencyFactory.GetChildOfTypes<Border>(
                             GuiFactory.GetWindow(this)).Select(border =>
                         BindingOperations.GetMultiBindingExpression(border,
                             BackgroundProperty)).Where(expression => expression != null))
            {
                expression.UpdateTarget();
                break;
            }
        }

        /// <summary>
        /// Hides the visible white, red-bordered borders and the visible dashed polylines, then
        /// closes every open ToolTip attached to a Canvas in the panel.
        /// </summary>
        internal void CollapsedToolTip()
        {
            var borderCollection = DependencyFactory.GetChildOfTypes<Border>(this);
            foreach (var border in borderCollection.Where(border =>
                         ReferenceEquals(border.Background, Brushes.White) &&
                         ReferenceEquals(border.BorderBrush, Brushes.Red) &&
                         Equals(border.Visibility, Visibility.Visible)))
            {
                border.SetValue(VisibilityProperty, Visibility.Collapsed);
            }

            var polylines = DependencyFactory.GetChildOfTypes<Polyline>(this)
                .Where(polyline => polyline.StrokeDashArray.Count>0 && Equals(polyline.Visibility,Visibility.Visible)).ToList();
            foreach (var polyline in polylines)
            {
                polyline.SetValue(VisibilityProperty, Visibility.Collapsed);
            }
            
            foreach (var toolTip in DependencyFactory.GetChildOfTypes<Canvas>(this).Where(canvas => canvas.ToolTip != null).Select(canvas => canvas.ToolTip as ToolTip).Where(toolTip => toolTip != null && toolTip.IsOpen))
            {
                toolTip.IsOpen = false;
            }
        }
    }
}
