/*
 * Builds, entirely in code, a WPF Style for ComboBox whose control template replaces the standard
 * look. The constructor calls Initialization, which adds plain setters and a template. Each
 * template property, when read, assembles a fresh FrameworkElementFactory tree in which each
 * getter appends the next getter's result. The tree runs from a dotted-frame border down through a
 * full-width toggle button with an arrow, a content area for the selected item, and a drop-down
 * popup that hosts the items. The toggle button's IsChecked and the popup's IsOpen are both bound
 * to the ComboBox's IsDropDownOpen, which is how pressing the control opens the list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Data;
using System;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// Derived styles inherit the whole setter list because Initialization runs in this
    /// constructor; PinComboBoxStyle appends its own setter after these.
    /// </summary>
    class ComboBoxStyle : Style
    {
        /// <summary>
        /// BorderBrush is set as the ComboBox's own BorderBrush in Initialization; the other three
        /// are used only by the toggle button's disabled trigger to tint its Chrome border, its
        /// background and the Arrow.
        /// </summary>
        private readonly SolidColorBrush BorderBrush = new SolidColorBrush(GuiFactory.StringToColor("#FF707070"));
        private readonly SolidColorBrush EnabledBorderBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFADB2B5"));
        private readonly SolidColorBrush EnabledBackground = new SolidColorBrush(GuiFactory.StringToColor("#FFF4F4F4"));
        private readonly SolidColorBrush EnabledFill = new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"));

        /// <summary>
        /// 初始化类型<see cref="ComboBoxStyle" />的新实例
        /// </summary>
        public ComboBoxStyle()
        {
            // Runs before any derived constructor body, so all base setters are in place before a
            // subclass adds more; a Style must get its setters before first use, because WPF seals
            // it when applied.
            Initialization();
        }
        /// <summary>
        /// Returns a new vertical gradient on every read, with two stops at 0.5 giving a hard split
        /// between an upper and a lower band; the hover and checked triggers each read it, so each
        /// gets its own brush instance.
        /// </summary>
        private Brush IsMouseOverBackgroundBrush
        {
            get
            {
                return new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1),
                    GradientStops =
                    {
                        new GradientStop(GuiFactory.StringToColor("#FFE8F5FD"), 0),
                        new GradientStop(GuiFactory.StringToColor("#FFDBF1FC"), 0.5),
                        new GradientStop(GuiFactory.StringToColor("#FFC5E9FD"), 0.5),
                        new GradientStop(GuiFactory.StringToColor("#FFABDBF6"), 1)
                    }
                };
            }
        }
        /// <summary>
        /// Same banded vertical layout as the hover gradient, used as the Chrome border's resting
        /// background until a trigger replaces it.
        /// </summary>
        private Brush DefaultBackgroundBrush
        {
            get
            {
                return new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1),
                    GradientStops =
                    {
                        new GradientStop(GuiFactory.StringToColor("#FFF2F2F2"), 0),
                        new GradientStop(GuiFactory.StringToColor("#FFECECEC"), 0.5),
                        new GradientStop(GuiFactory.StringToColor("#FFDEDEDE"), 0.5),
                        new GradientStop(GuiFactory.StringToColor("#FFD0D0D0"), 1)
                    }
                };
            }
        }           

        /// <summary>
        /// Reading ComboBoxControlTemplate in the Template setter builds the whole element-factory
        /// tree at this point, once per style instance.
        /// </summary>
        void Initialization()
        {
            TargetType = typeof(ComboBox);
            Setters.Add(new Setter(UIElement.SnapsToDevicePixelsProperty, true));
            Setters.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled));
            Setters.Add(new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto));
            Setters.Add(new Setter(ScrollViewer.CanContentScrollProperty, true));
            // Clearing FocusVisualStyle removes the default keyboard focus rectangle; focus is
            // shown instead by the dotted frame that the template's focus trigger turns black.
            Setters.Add(new Setter(FrameworkElement.FocusVisualStyleProperty, null));
            Setters.Add(new Setter(Control.BorderBrushProperty, BorderBrush));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            // Tag carries the enabled foreground brush: the template's IsEnabled=true trigger
            // binds Foreground to Tag, so a ComboBox can change its enabled text colour by setting
            // Tag.
            Setters.Add(new Setter(FrameworkElement.TagProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.TemplateProperty, ComboBoxControlTemplate));
        }
        ControlTemplate ComboBoxControlTemplate
        {
            get
            {
                ControlTemplate controlTemplate = new ControlTemplate(typeof(ComboBox));
                controlTemplate.VisualTree = GetComboBoxBorderFrameworkElementFactory;
                // enabled setters
                Trigger enabledTrigger = new Trigger
                {
                    Property = UIElement.IsEnabledProperty,
                    Value = false,
                };
                // The disabled and enabled triggers test opposite IsEnabled values, so exactly one
                // of them sets Foreground at any time.
                enabledTrigger.Setters.Add(new Setter(Control.ForegroundProperty,
                    new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));

                // normal setters
                Trigger normalTrigger = new Trigger() { Property = UIElement.IsEnabledProperty, Value = true };
                // With no TargetName this setter applies to the ComboBox itself, and
                // RelativeSource Self resolves to that ComboBox, so Foreground follows its Tag.
                normalTrigger.Setters.Add(new Setter(Control.ForegroundProperty,
                    new Binding()
                    {
                        Path = new PropertyPath("Tag"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.Self)
                    }
                ));
                // isfocused
                Trigger fousedTrigger = new Trigger() { Property = UIElement.IsFocusedProperty, Value = true };
                // "Border" is the QuanenoBorder at the template root, so focus turns its dashed
                // frame black.
                fousedTrigger.Setters.Add(new Setter(Border.BorderBrushProperty, Brushes.Black, "Border"));
                // mousedown
                EventTrigger mousedownTrigger = new EventTrigger(UIElement.MouseDownEvent) { SourceName = "Grid" };
                // A single discrete key frame sets IsDropDownOpen to true; FillBehavior.Stop
                // releases the animated value once the storyboard completes.
                BooleanAnimationUsingKeyFrames keyFrames = new BooleanAnimationUsingKeyFrames();
                Storyboard storyboard = new Storyboard() { FillBehavior = FillBehavior.Stop };
                Storyboard.SetTargetProperty(keyFrames, new PropertyPath("IsDropDownOpen"));

                DiscreteBooleanKeyFrame keyFrame = new DiscreteBooleanKeyFrame();
                // KeyTime zero makes the switch to true immediate rather than timed.
                keyFrame.SetValue(BooleanKeyFrame.KeyTimeProperty, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0)));
                keyFrame.SetValue(BooleanKeyFrame.ValueProperty, true);
                keyFrames.KeyFrames.Add(keyFrame);
                storyboard.Children.Add(keyFrames);
                BeginStoryboard beginStoryboard = new BeginStoryboard()
                {
                    Storyboard = storyboard
                };
                mousedownTrigger.Actions.Add(beginStoryboard);

                // Later triggers win when two set the same property; here the only shared target,
                // Foreground, is set by two mutually exclusive triggers, so the order does not
                // decide anything.
                controlTemplate.Triggers.Add(normalTrigger);
                controlTemplate.Triggers.Add(enabledTrigger);
                controlTemplate.Triggers.Add(fousedTrigger);
                controlTemplate.Triggers.Add(mousedownTrigger);
                return controlTemplate;
            }
        }
        FrameworkElementFactory GetComboBoxBorderFrameworkElementFactory
        {
            get
            {
                // The root is the nested QuanenoBorder, named Border so that the focus trigger's
                // setter can reach it by TargetName.
                var factory = new FrameworkElementFactory(typeof(QuanenoBorder)) { Name = "Border" };
                factory.AppendChild(GetComboBoxGridFrameworkElementFactory);
                return factory;
            }
        }
        FrameworkElementFactory GetComboBoxGridFrameworkElementFactory
        {
            get
            {
                // Named Grid so that the MouseDown event trigger can use it as SourceName;
                // children are added in order, so the ToggleButton lies beneath the content area.
                var gridFactory = new FrameworkElementFactory(typeof(Grid)) { Name = "Grid" };
                // The columns are added to the Grid when it is loaded.
                gridFactory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(AddGridColumns));
                gridFactory.AppendChild(GetToggleButtonFrameworkElementFactory);
                gridFactory.AppendChild(GetGridFrameworkElementFactory);
                gridFactory.AppendChild(GetPopupFrameworkElementFactory);
                return gridFactory;
            }
        }
        /// <summary>
        /// Loaded can fire again when an element re-enters the visual tree, and the column check
        /// keeps the columns from being duplicated; a sender that is not a Grid is ignored. The
        /// first column takes the remaining space, and the second, with zero width, is held at the
        /// system scroll bar width by MinWidth. For example, a 120-wide ComboBox with a 17-pixel
        /// scroll bar width gives columns of 103 and 17.
        /// </summary>
        private static void AddGridColumns(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null || grid.ColumnDefinitions.Count > 0) { return; }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0), MinWidth = SystemParameters.VerticalScrollBarWidth });
        }
        FrameworkElementFactory GetToggleButtonFrameworkElementFactory
        {
            get
            {
                var factory = new FrameworkElementFactory(typeof(ToggleButton)) { Name = "ToggleButton" };
                // Spanning both columns makes the whole ComboBox surface act as the button, with
                // the arrow drawn at the right of its own template.
                factory.SetValue(Grid.ColumnSpanProperty, 2);
                // Not focusable, so keyboard focus stays on the ComboBox, where the focus trigger
                // draws the frame.
                factory.SetValue(UIElement.FocusableProperty, false);
                // Press mode toggles on mouse down rather than on release, so the list opens as
                // soon as the button is pressed.
                factory.SetValue(ButtonBase.ClickModeProperty, ClickMode.Press);
                // TemplatedParent here is the ComboBox, because this factory belongs to the
                // ComboBox template, so the button follows the ComboBox's Height.
                factory.SetBinding(FrameworkElement.HeightProperty, new Binding()
                {
                    Path = new PropertyPath("Height"),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                // TwoWay keeps IsChecked and IsDropDownOpen in step both ways: pressing the button
                // opens the list, and closing the list elsewhere unchecks the button.
                factory.SetBinding(ToggleButton.IsCheckedProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.IsDropDownOpen)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Mode = BindingMode.TwoWay
                });
                // The button gets its own nested template, so TemplatedParent bindings inside that
                // template resolve to this ToggleButton, not to the ComboBox.
                factory.SetValue(Control.TemplateProperty, GetToggleButtonControlTemplate);

                return factory;
            }
        }
        ControlTemplate GetToggleButtonControlTemplate
        {
            get
            {
                var controlTemplate = new ControlTemplate(typeof(ToggleButton));
                controlTemplate.VisualTree = GetBorderFrameworkElementFactory;

                // When the button is disabled, the three setters recolour the Chrome border, its
                // background and the Arrow with the shared field brushes.
                var enabledTrigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
                enabledTrigger.Setters.Add(new Setter { TargetName = "Chrome", Property = Border.BorderBrushProperty, Value = EnabledBorderBrush });
                enabledTrigger.Setters.Add(new Setter { TargetName = "Chrome", Property = Border.BackgroundProperty, Value = EnabledBackground });
                enabledTrigger.Setters.Add(new Setter { TargetName = "Arrow", Property = Shape.FillProperty, Value = EnabledFill });

                var isMouseOverTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
                isMouseOverTrigger.Setters.Add(new Setter() { Property = Border.BackgroundProperty, Value = IsMouseOverBackgroundBrush, TargetName = "Chrome" });

                // Hover and checked both apply the hover gradient, so the button stays highlighted
                // while the drop-down is open; being added after the disabled trigger, the checked
                // trigger wins over the disabled background when both hold.
                var checkedTrigger = new Trigger { Property = ToggleButton.IsCheckedProperty, Value = true };
                checkedTrigger.Setters.Add(new Setter() { Property = Border.BackgroundProperty, Value = IsMouseOverBackgroundBrush, TargetName = "Chrome" });

                controlTemplate.Triggers.Add(enabledTrigger);
                controlTemplate.Triggers.Add(isMouseOverTrigger);
                controlTemplate.Triggers.Add(checkedTrigger);
                return controlTemplate;
            }
        }
        FrameworkElementFactory GetBorderFrameworkElementFactory
        {
            get
            {
                // Named Chrome so that the toggle button's triggers can target it; the 1-pixel
                // border and 3-pixel corner radius give the rounded outline.
                var border = new FrameworkElementFactory(typeof(Border)) { Name = "Chrome" };
                border.SetValue(Border.SnapsToDevicePixelsProperty, true);
                border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                border.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
                border.SetValue(Border.BackgroundProperty, DefaultBackgroundBrush);
                // At this level TemplatedParent is the ToggleButton, so the outline uses the
                // ToggleButton's BorderBrush, not the ComboBox's.
                border.SetBinding(Border.BorderBrushProperty, new Binding()
                {
                    Path = new PropertyPath("BorderBrush"),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                border.AppendChild(GetBorderGridFrameworkElementFactory);
                return border;
            }
        }
        FrameworkElementFactory GetBorderGridFrameworkElementFactory
        {
            get
            {
                // A 20-wide strip pinned to the right edge of Chrome holds the arrow.
                var grid = new FrameworkElementFactory(typeof(Grid));
                grid.SetValue(FrameworkElement.WidthProperty, 20.0);
                grid.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                grid.AppendChild(GetBorderPathFrameworkElementFactory);
                return grid;
            }
        }
        FrameworkElementFactory GetBorderPathFrameworkElementFactory
        {
            get
            {
                var arrow = new FrameworkElementFactory(typeof(System.Windows.Shapes.Path)) { Name = "Arrow" };
                arrow.SetValue(Shape.FillProperty, Brushes.Black);
                arrow.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                arrow.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                // The path traces a closed downward triangle 7 wide and 4 tall, centred in the
                // 20-wide strip.
                arrow.SetValue(System.Windows.Shapes.Path.DataProperty, System.Windows.Media.Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z"));
                return arrow;
            }
        }
        /// <summary>
        /// Has no Grid.Column, so it sits in the first, star-sized column of the outer grid and
        /// keeps clear of the narrow right column; the 3-pixel side margins inset the selected
        /// item.
        /// </summary>
        FrameworkElementFactory GetGridFrameworkElementFactory {
            get {
                var factory = new FrameworkElementFactory(typeof(Grid));
                factory.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 3, 0));
                factory.AppendChild(GetContentPresenterFrameworkElementFactory);
                return factory;
            }
        }
        FrameworkElementFactory GetContentPresenterFrameworkElementFactory {
            get {
                var factory = new FrameworkElementFactory(typeof(ContentPresenter));
                // Hit testing is off, so clicks on the shown item fall through to the ToggleButton
                // underneath and still open the list.
                factory.SetValue(UIElement.IsHitTestVisibleProperty, false);
                // Shows the ComboBox's SelectionBoxItem with the matching template, and uses the
                // ItemTemplateSelector as the template selector.
                factory.SetBinding(ContentPresenter.ContentProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.SelectionBoxItem)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                factory.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.SelectionBoxItemTemplate)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                factory.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.ItemTemplateSelector)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                factory.SetBinding(FrameworkElement.VerticalAlignmentProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(Control.VerticalContentAlignment)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                factory.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(Control.HorizontalContentAlignment)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                factory.SetBinding(UIElement.SnapsToDevicePixelsProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(UIElement.SnapsToDevicePixels)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                // The ComboBox's Padding becomes this presenter's Margin, on top of the parent
                // grid's 3-pixel side margins; with a Padding of 2 the item sits 5 pixels in from
                // each side.
                factory.SetBinding(FrameworkElement.MarginProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(Control.Padding)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                return factory;
            }
        }
        FrameworkElementFactory GetPopupFrameworkElementFactory
        {
            get
            {
                // PART_Popup is the template part name that ComboBox looks up for its drop-down.
                var popupFactory = new FrameworkElementFactory(typeof(Popup)) { Name = "PART_Popup" };
                popupFactory.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
                // AllowsTransparency is needed for the Slide animation to play and lets the
                // drop-down border's rounded corners show without a square backing.
                popupFactory.SetValue(Popup.AllowsTransparencyProperty, true);
                popupFactory.SetValue(UIElement.FocusableProperty, false);
                popupFactory.SetValue(Popup.PopupAnimationProperty, PopupAnimation.Slide);
                popupFactory.SetValue(Grid.ColumnSpanProperty, 2);
                // IsOpen follows IsDropDownOpen, the same property that the ToggleButton drives,
                // so the list and the button stay in step.
                popupFactory.SetBinding(Popup.IsOpenProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.IsDropDownOpen)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                popupFactory.AppendChild(GetPopupBorderFrameworkElementFactory);
                return popupFactory;
            }
        }
        FrameworkElementFactory GetPopupBorderFrameworkElementFactory
        {
            get
            {
                var popupBorderFactory = new FrameworkElementFactory(typeof(Border)) { Name = "DropDownBorder" };
                popupBorderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                popupBorderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
                popupBorderFactory.SetValue(Border.SnapsToDevicePixelsProperty, true);
                popupBorderFactory.SetBinding(Border.BackgroundProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.Background)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });

                // MinWidth tracks the ComboBox's ActualWidth, so the list is never narrower than
                // the control but can grow wider for long items.
                popupBorderFactory.SetBinding(FrameworkElement.MinWidthProperty, new Binding()
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                // MaxHeight follows MaxDropDownHeight; past that height, the ScrollViewer below
                // scrolls the items.
                popupBorderFactory.SetBinding(FrameworkElement.MaxHeightProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.MaxDropDownHeight)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });

                popupBorderFactory.SetBinding(Border.BorderBrushProperty, new Binding()
                {
                    Path = new PropertyPath(nameof(ComboBox.BorderBrush)),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });

                var popupScrollViewerFactory = new FrameworkElementFactory(typeof(ScrollViewer));
                popupScrollViewerFactory.SetValue(ScrollViewer.SnapsToDevicePixelsProperty, true);
                var popupStackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
                // IsItemsHost makes this StackPanel the panel that receives the ComboBox's
                // generated items; Cycle makes arrow-key navigation wrap from the last item to the
                // first and back.
                popupStackPanelFactory.SetValue(StackPanel.IsItemsHostProperty, true);
                popupStackPanelFactory.SetValue(KeyboardNavigation.DirectionalNavigationProperty, KeyboardNavigationMode.Cycle);
                popupScrollViewerFactory.AppendChild(popupStackPanelFactory);

                popupBorderFactory.AppendChild(popupScrollViewerFactory);
                return popupBorderFactory;
            }
        }

        /// <summary>
        /// Draws a dotted frame from its own BorderBrush, which this template sets only through the
        /// focus trigger, so the frame appears when the ComboBox has focus.
        /// </summary>
        class QuanenoBorder : Border
        {
            protected override void OnRender(DrawingContext drawingContext)
            {
                // Dash lengths are in multiples of the pen thickness, so {0, 2} means zero-length
                // dashes two units apart, which the pen's default square dash caps turn into dots.
                var pen = new Pen(BorderBrush, 1)
                {
                    DashStyle = new DashStyle()
                    {
                        Dashes = new DoubleCollection { 0, 2 },
                    }
                };
                // The frame covers the full ActualWidth and ActualHeight and is drawn before
                // base.OnRender, so whatever the base Border paints lies on top of it.
                drawingContext.DrawRoundedRectangle(null, pen, new Rect(0, 0, ActualWidth, ActualHeight), -1, -1);
                base.OnRender(drawingContext);
            }
        }
    }
}
