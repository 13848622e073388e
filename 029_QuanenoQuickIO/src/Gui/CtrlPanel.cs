/*
 * Draws the marks of a loaded file as draggable polygons over a horizontal ruler, and lets the
 * user move, renumber, insert and delete them. The panel stacks two layers in a grid: a ruler
 * layer and a mark layer. Each layer's content comes from a multi-value converter that is re-run
 * whenever the control's size, the ruler range or the Marks collection changes. A left-button
 * press picks a polygon and starts a global mouse hook. Mouse moves then slide that polygon. On
 * release, its centre is turned back into a sample position and applied through an undoable
 * position-change action. The context menu is rebuilt from the view model's commands each time the
 * DataContext becomes a ViewModel.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Undo;
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;
using Shape = System.Windows.Shapes.Shape;

namespace Quaneno.Quick_IO.Gui
{
    public class CtrlPanel : UserControl
    {
        /// <summary>
        /// Feeds the third binding of the mark layer, so assigning a new collection re-runs
        /// GenerateSynthesizeCtrlContent and redraws every polygon.
        /// </summary>
        public static DependencyProperty MarksProperty = DependencyProperty.Register("Marks",
            typeof(ObservableCollection<Mark>),
            typeof(CtrlPanel), new PropertyMetadata(new ObservableCollection<Mark>()));

        /// <summary>
        /// The polygon being dragged: set by a hit in OnMouseLeftButtonDown and cleared on the
        /// global mouse-up, so a non-null value means a drag is in progress.
        /// </summary>
        private CtrlEditPolygon _isMovePolygon;
        /// <summary>
        /// Holds the last size reported by SizeChanged; it starts as Size.Empty, which the
        /// converters reject, so nothing is drawn until the first layout pass.
        /// </summary>
        private readonly BaseOption<Size> UserControlSize = new BaseOption<Size>(Size.Empty, true);

        /// <summary>
        /// Last mark picked with the mouse; it is used to highlight the matching polygon on redraw
        /// and as the target of ChangeNumberMarkCommand, and the mouse-up handler leaves it set.
        /// </summary>
        internal Mark EditMark { get; set; }

        internal bool IsEditing => _isMovePolygon != null;

        public ObservableCollection<Mark> Marks
        {
            get { return (ObservableCollection<Mark>)GetValue(MarksProperty); }
            set { SetValue(MarksProperty, value); }
        }

        internal Linear_RulerProperties RulerProperties { get; }

        /// <summary>
        /// Multi-value converter that builds a fresh canvas of mark polygons from the panel size,
        /// the ruler range and the mark collection, falling back to DefaultValue (a white-backed
        /// canvas) when the inputs can't be drawn.
        /// </summary>
        internal class GenerateSynthesizeCtrlContent : AbstractCanvasContent
        {
            protected Linear_RulerProperties RulerProperties { get; }
            protected Size Size { get; private set; }
            protected ObservableCollection<Mark> Marks { get; private set; }
            protected CtrlPanel CtrlPanel { get; }

            public GenerateSynthesizeCtrlContent(
                Linear_RulerProperties rulerProperties,
                CtrlPanel ctrlPanel)
            : base(3, new QuanenoCanvas())
            {
                CtrlPanel = ctrlPanel;
                RulerProperties = rulerProperties;
                DefaultValue.SetValue(BackgroundProperty, Brushes.White);
            }

            public override Object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    // Expected inputs are [0] the panel size, [1] the ruler range (used only so a
                    // range change triggers a redraw) and [2] the mark collection.
                    if (!VerifyValues(values) || values[0].GetType() != typeof(Size) ||
                        values[2].GetType() != typeof(ObservableCollection<Mark>))
                        return DefaultValue;

                    Size = (Size)values[0];
                    Marks = (ObservableCollection<Mark>)values[2];

                    // Rejects an empty size, a height that rounds to zero or less, and any width
                    // not larger than TotalOffset, because the last case would make the
                    // pixels-per-sample value zero or negative.
                    if (Size.IsEmpty ||
                        Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0.0 ||
                        Math.Round((RulerProperties.TotalOffset - Size.Width), 4, MidpointRounding.AwayFromZero) >= 0)
                        return DefaultValue;

                    var canvas = new QuanenoCanvas();
                    canvas.SetValue(ClipProperty, new System.Windows.Media.RectangleGeometry(new Rect(0, 0, Size.Width, Size.Height)));

                    int min = (int)RulerProperties.Minimum;
                    // Pixels per sample across the drawable width; for example, width 1010,
                    // TotalOffset 10 and Range 1000 give 1.0.
                    var widthPerSample = ((Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range);

                    foreach (var mark in Marks)
                    {
                        // Marks outside the visible [Minimum, Maximum] window, bounds inclusive,
                        // get no polygon.
                        if (RulerProperties.Minimum <= mark.Position && RulerProperties.Maximum >= mark.Position)
                        {
                            // With 1.0 pixel per sample, Minimum 0 and StartOffset 5, a mark at
                            // position 100 lands at x = 105.
                            var x = widthPerSample * ((long)mark.Position - min) + RulerProperties.StartOffset;
                            var polygon = new CtrlEditPolygon();
                            polygon.SetBinding(CtrlEditPolygon.NumberProperty, new Binding()
                            {
                                Mode = BindingMode.OneWay,
                                Source = mark,
                                Path = new PropertyPath("Number")
                            });
                            polygon.SetValue(TagProperty, mark);
                            // The polygon's left edge is placed 8.5 pixels left of x and rounded
                            // away from zero to a whole pixel, so x = 105 gives Left = round(96.5)
                            // = 97.
                            polygon.SetValue(Canvas.LeftProperty, Math.Round((x - 8.5),0,MidpointRounding.AwayFromZero));
                            // The mark being edited is matched by both position and number, and
                            // drawn in aqua so it stays highlighted across redraws.
                            if (CtrlPanel.EditMark != null &&
                                mark.Position.Equals(CtrlPanel.EditMark.Position) &&
                                mark.Number.Equals(CtrlPanel.EditMark.Number))
                            {
                                polygon.SetValue(Shape.FillProperty, Brushes.Aqua);
                            }
                            canvas.Children.Add(polygon);
                        }
                    }
                    return canvas;
                }
                catch
                {
                    // Any failure while building the canvas leaves the empty default content in
                    // place instead of breaking the binding.
                    return DefaultValue;
                }
            }
        }

        /// <summary>
        /// Opens the modal mark-editing window for EditMark; it uses the owner window that
        /// CanExecute captured from the command parameter.
        /// </summary>
        internal class ChangeNumberMarkCommand : ICommands
        {
            public ChangeNumberMarkCommand(ViewModel viewModel, CtrlPanel ctrlPanel)
            {
                CtrlPanel = ctrlPanel;
                Window = null;
                ViewModel = viewModel;
            }

            public override void Execute(object parameter)
            {
                try
                {
                    // Dropping is turned off and playback stopped while the dialog is open; the
                    // finally block restores AllowDrop even if the dialog throws.
                    ViewModel.AllowDrop = false; 
                    ViewModel.Player?.Stop();
                    ViewModel.MarkEditViewModel.Iinitialization(CtrlPanel.EditMark);
                    // Owner is the window cached by CanExecute, so Execute depends on CanExecute
                    // having run at least once with a Window parameter.
                    var window = new EditMarkWindow()
                    {
                        Owner = this.Window,
                        Title = GuiFactory.GetXmlDataProviderString("ChangeNumberTitle"),
                        DataContext = ViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize,
                    };
                    window.ShowDialog();
                }
                finally
                {
                    ViewModel.AllowDrop = true;
                }
            }

            public sealed override bool CanExecute(object parameter)
            {
                // A Window parameter is cached for later calls; a null parameter keeps the
                // previously cached window.
                var window = parameter as Window;
                if (window != null)
                    Window = window;

                if (window == null && Window == null)
                    return false;

                // Enabled only when a file with sample data is loaded and the picked mark is still
                // present in that file's marks.
                return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                       CtrlPanel.EditMark != null &&
                       ViewModel.TelrevanFile.Marks.Any(mark => mark.Equals(CtrlPanel.EditMark));
            }

            protected ViewModel ViewModel { get; }
            protected Window Window { get; private set; }
            protected CtrlPanel CtrlPanel { get; }
        }

        /// <summary>
        /// Builds the two layers in one grid; the mark layer is added second so it draws on top of
        /// the ruler.
        /// </summary>
        internal CtrlPanel(Linear_RulerProperties hRulerProperties)
        {
            RulerProperties = hRulerProperties;

            var grid = new Grid();
            grid.SetValue(BackgroundProperty, Brushes.Black);

            var userControlRuler = new UserControl();
            userControlRuler.SetValue(BackgroundProperty, Brushes.Transparent);
            // Ruler layer: redrawn when the size or the ruler range changes.
            userControlRuler.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeHLineContent(hRulerProperties),
                Bindings = {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = this.UserControlSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Range"),
                        Source = hRulerProperties,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            grid.Children.Add(userControlRuler);

            var userControlPanel = new UserControl();
            userControlPanel.SetValue(BackgroundProperty, Brushes.Transparent);
            // Mark layer: redrawn when the size, the ruler range or the Marks collection changes;
            // the converter keeps a reference back to this panel to read EditMark.
            userControlPanel.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeCtrlContent(hRulerProperties, this),
                Bindings = {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = this.UserControlSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Range"),
                        Source = hRulerProperties,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Marks"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            grid.Children.Add(userControlPanel);

            Content = grid;
            // Pushing the new size into UserControlSize is what triggers both converters to redraw
            // after a resize.
            SizeChanged += (sender, e) => { UserControlSize.Value = e.NewSize; };
            // The context menu is built only for a ViewModel DataContext, and is built again from
            // scratch on each such change.
            DataContextChanged += (sender, args) =>
            {
                if (!(args.NewValue is ViewModel viewModel))
                    return;
                var contextMenu = new ContextMenu();
                
                // Delete
                foreach (var menuItemType in new[] { MenuItemType.DeleteAllMarks, MenuItemType.DeleteMark }.Where(type => viewModel.Commands.ContainsKey(type)))
                {
                    // Only the delete commands that the view model actually registers are added,
                    // in the order DeleteAllMarks, DeleteMark.
                    contextMenu.Items.Add(GenerateMenuItem(menuItemType, viewModel));
                }

                // change number
                {
                    var menuItem = new MenuItem();
                    menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding()
                    {
                        Source = Application.Current.Resources["XmlLanguageDataProvider"],
                        
                        XPath = "ChangeNumberTitle"
                    });
                    // The command parameter is the window hosting this panel, produced by the
                    // converter; ChangeNumberMarkCommand caches it for its owner.
                    menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding()
                    {
                        Source = this,
                        Converter = new UserControlToWindowConverter(),
                        Mode = BindingMode.OneWay
                    });
                    menuItem.SetValue(MenuItem.CommandProperty, new ChangeNumberMarkCommand(viewModel, this));
                    contextMenu.Items.Add(menuItem);
                    contextMenu.Items.Add(new Separator());
                }

                // Insert numbers
                for (var i = 0; i < 15; i++)
                {
                    // Fifteen quick-insert items: i = 0 shows "M01" and i = 14 shows "M15", while
                    // the command receives the zero-based index i.
                    var menuItem = new MenuItem();
                    menuItem.SetValue(HeaderedItemsControl.HeaderProperty, $"M{i + 1:D2}");
                    menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding()
                    {
                        Source = this,
                        Converter = new UserControlToWindowConverter(),
                        Mode = BindingMode.OneWay
                    });
                    menuItem.SetValue(MenuItem.CommandProperty, new InsertNumberMarkCommand(viewModel, i));
                    contextMenu.Items.Add(menuItem);
                }
                contextMenu.Items.Add(new Separator());

                // Insert
                {
                    MenuItem menuItem = new MenuItem();
                    menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding()
                    {
                        Source = Application.Current.Resources["XmlLanguageDataProvider"],
                        
                        XPath = "MoreTitle"
                    });
                    menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding()
                    {
                        Source = this,
                        Converter = new UserControlToWindowConverter(),
                        Mode = BindingMode.OneWay
                    });
                    menuItem.SetValue(MenuItem.CommandProperty, new InsertMarkCommand(viewModel));
                    contextMenu.Items.Add(menuItem);
                    contextMenu.Items.Add(new Separator());
                }

                // Functions
                foreach (var menuItemType in new[] { MenuItemType.ConvertCueToMark }.Where(type => viewModel.Commands.ContainsKey(type)))
                {
                    contextMenu.Items.Add(GenerateMenuItem(menuItemType, viewModel));
                }
                // Replacing the whole menu means items from a previous DataContext are dropped
                // rather than duplicated.
                this.ContextMenu = contextMenu;
            };
        }
        /// <summary>
        /// Builds a menu item whose title, command, gesture text, visibility, tooltip and enabled
        /// state are all bound one-way to the view model's command entry for the given type, with
        /// the hosting window as the command parameter.
        /// </summary>
        private MenuItem GenerateMenuItem(MenuItemType type, ViewModel viewModel)
        {
            var menuItem = new MenuItem();
            menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding()
            {
                Path = new PropertyPath("Title"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding()
            {
                Path = new PropertyPath("Command"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding()
            {
                Source = this,
                Converter = new UserControlToWindowConverter(),
                Mode = BindingMode.OneWay
            });
            menuItem.SetBinding(MenuItem.InputGestureTextProperty, new Binding()
            {
                Path = new PropertyPath("InputGestureText"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            menuItem.SetBinding(VisibilityProperty, new Binding()
            {
                Path = new PropertyPath("Visibility"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            var toolTip = new ToolTip();
            toolTip.SetBinding(ContentProperty, new Binding()
            {
                Path = new PropertyPath("ToolTip"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            // The tooltip collapses when its bound content is an empty string or null, so commands
            // without tooltip text show no empty popup.
            toolTip.Style = new Style(typeof(ToolTip))
            {
                Triggers =
                    {
                        new Trigger()
                        {
                            Property = ContentProperty,
                            Value = string.Empty,
                            Setters =
                            {
                                new Setter
                                {
                                    Property = VisibilityProperty,
                                    Value = Visibility.Collapsed
                                }
                            }
                        },
                        new Trigger()
                        {
                            Property = ContentProperty,
                            Value = null,
                            Setters =
                            {
                                new Setter
                                {
                                    Property = VisibilityProperty,
                                    Value = Visibility.Collapsed
                                }
                            }
                        }
                    }
            };
            menuItem.SetValue(ToolTipProperty, toolTip);
            // The icon is chosen by the converter from the menu item type passed as the converter
            // parameter.
            menuItem.SetBinding(MenuItem.IconProperty, new Binding()
            {
                Source = this,
                Converter = new StringToIconConverter(),
                ConverterParameter = type,
                Mode = BindingMode.OneWay
            });
            menuItem.SetBinding(IsEnabledProperty, new Binding()
            {
                Path = new PropertyPath("Enabled"),
                Source = viewModel.Commands[type],
                Mode = BindingMode.OneWay
            });
            return menuItem;
        }

        /// <summary>
        /// Slides the dragged polygon so its centre follows the cursor, but only while the cursor
        /// maps to a sample inside the ruler window.
        /// </summary>
        internal void OnMouseMove(MouseEventArgs args)
        {
            var min = RulerProperties.Minimum;
            var widthPerSample = ((ActualWidth - RulerProperties.TotalOffset)/(RulerProperties.Range));

            if (_isMovePolygon == null)
                return;
            // Inverse of the drawing mapping: with 1.0 pixel per sample, StartOffset 5 and Minimum
            // 0, mouse x = 205 gives position 200.
            var position = (args.GetPosition(this).X - RulerProperties.StartOffset) / widthPerSample + min;
            // Both bounds are inclusive after rounding to four decimals; outside them the polygon
            // simply stays where it was.
            if (Math.Round(position - RulerProperties.Minimum, 4, MidpointRounding.AwayFromZero) >= 0 &&
                Math.Round(RulerProperties.Maximum - position, 4, MidpointRounding.AwayFromZero) >= 0)
                _isMovePolygon?.SetValue(Canvas.LeftProperty, (args.GetPosition(this).X - _isMovePolygon.ActualWidth / 2));
        }

        /// <summary>
        /// Hit-tests every mark polygon in the panel: a polygon under the pointer turns aqua and
        /// becomes the drag target and EditMark, and every other polygon is set to red.
        /// </summary>
        internal void OnMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            foreach (var editPolygon in DependencyFactory.GetChildOfTypes<CtrlEditPolygon>(this))
            {
                var position = args.GetPosition(editPolygon);
                // The click must fall inside the polygon's bounding box, edges included, after
                // rounding to four decimals.
                if (Math.Round(position.X, 4, MidpointRounding.AwayFromZero) >= 0.0 &&
                    Math.Round((editPolygon.ActualWidth - position.X), 4, MidpointRounding.AwayFromZero) >= 0 &&
                    Math.Round(position.Y, 4, MidpointRounding.AwayFromZero) >= 0 &&
                    Math.Round((editPolygon.ActualHeight - position.Y), 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    editPolygon.SetValue(Shape.FillProperty, Brushes.Aqua);
                    _isMovePolygon = editPolygon;

                    EditMark = editPolygon.GetValue(TagProperty) as Mark;

                    // A global hook is used so the release is caught even if the pointer has left
                    // the control.
                    MouseHook.GlobalMouseUp += MouseHookOnOnMouseUp;
                    MouseHook.Enabled = true;
                }
                else
                {
                    editPolygon.SetValue(Shape.FillProperty, Brushes.Red);
                }
            }
        }

        /// <summary>
        /// Ends a drag: it converts the polygon's final centre back to a sample position and, if
        /// that differs from the mark's stored position, applies the move as an undoable action.
        /// </summary>
        private void MouseHookOnOnMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            // The handler unsubscribes and disables the hook first, so it runs once per press.
            MouseHook.GlobalMouseUp -= MouseHookOnOnMouseUp;
            MouseHook.Enabled = false;

            var mark = _isMovePolygon?.GetValue(TagProperty) as Mark;
            var viewModel = this.DataContext as ViewModel;

            if (mark != null && viewModel != null)
            {
                var min = RulerProperties.Minimum;
                var widthPerSample =
                    ((ActualWidth - RulerProperties.TotalOffset) /
                     (RulerProperties.Range));

                // Centre = Left + half the width; for example, with Left 195 and ActualWidth 10,
                // the centre 200 maps to (200 − 5) / 1.0 + 0 = 195 when StartOffset is 5, rounded
                // to a whole sample.
                double mathValue = Math.Round((((double)_isMovePolygon.GetValue(Canvas.LeftProperty) + _isMovePolygon.ActualWidth / 2 - RulerProperties.StartOffset) / widthPerSample + min), MidpointRounding.AwayFromZero);
                // Clamping to the uint range keeps the Convert.ToUInt32 call below from
                // overflowing on positions far off either end.
                if (mathValue > uint.MaxValue)
                    mathValue = uint.MaxValue;
                if (mathValue < 0)
                    mathValue = 0;
                uint value = Convert.ToUInt32(mathValue);

                if (RulerProperties.Minimum <= value && RulerProperties.Maximum >= value)
                {
                    // A move is applied only if the mark is still in the file and its position
                    // would actually change; a click without a move does nothing.
                    var movedMark = viewModel.TelrevanFile.Marks.FirstOrDefault(loopMark => loopMark.Equals(mark) && loopMark.Position != value);

                    if (movedMark != null)
                    {
                        try
                        {
#pragma warning disable S1848 // Objects should not be created to be dropped immediately without being used
                            var changePositionMarkCommand = new ChangePositionMarkAction(viewModel, mark, value);
#pragma warning restore S1848 // Objects should not be created to be dropped immediately without being used
                            // The action goes on the undo stack only when Execute reports success.
                            if (changePositionMarkCommand.Execute())
                                viewModel.UndoManager.Push(changePositionMarkCommand);
                        }
                        catch (OutOfMemoryException)
                        {
                            // Running out of memory during the move is reported with an error box
                            // owned by the hosting window, or the main form if none is found.
                            MessageFactory.MessageBoxShow(ErrorCode.E0013,
                                GuiFactory.GetWindow(this) ?? FormSingleton.MainForm,
                                MessageBoxButton.OK);
                        }
                        _isMovePolygon = null;
                    }
                }
                // The file's marks are replaced by a copy and ChangedMarks is called even when
                // nothing moved, giving listeners a new collection instance to redraw from.
                viewModel.TelrevanFile.Marks = new ObservableCollection<Mark>(viewModel.TelrevanFile.Marks);
                viewModel.TelrevanFile.ChangedMarks();
            }
            // The drag always ends here, including when no mark or view model was available.
            _isMovePolygon = null;
        }
    }
}
