/*
 * Builds a WPF Style for ComboBox entirely in code. It sets a plain black-on-white look and
 * replaces the control template with one assembled from FrameworkElementFactory trees. That
 * template has a Grid named "Grid" that holds a bordered text area in column 0, a narrow arrow
 * ToggleButton in column 1, a ContentPresenter for the selected item, and a Popup with a scrolling
 * items panel. Every getter builds new objects on each read, and the getters nest, so reading
 * ComboBoxControlTemplate once builds the whole tree. Template triggers find parts by the Name
 * values set on the factories, so a renamed factory must be matched in its trigger setters. A
 * routed MouseDown handler and an EventTrigger both open the drop-down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// Because it is a Style subclass, an instance can be assigned directly to a ComboBox's Style
    /// property. All configuration happens in the constructor.
    /// </summary>
    internal class ToolBarComboBoxStyle : Style
    {
        public ToolBarComboBoxStyle()
        {
            Initialization();
        }
        void Initialization()
        {
            // The template below is built for ComboBox, and it binds to ComboBox-only properties
            // such as IsDropDownOpen, SelectionBoxItem and MaxDropDownHeight. The target type must
            // therefore stay ComboBox.
            TargetType = typeof(ComboBox);
            Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            Setters.Add(new Setter(FrameworkElement.SnapsToDevicePixelsProperty, true));
            Setters.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled));
            Setters.Add(new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto));
            Setters.Add(new Setter(ScrollViewer.CanContentScrollProperty, true));
            Setters.Add(new Setter(TextElement.ForegroundProperty, Brushes.Black));
            // Setting FocusVisualStyle to null removes the default dotted focus rectangle.
            // Keyboard focus is shown instead by the highlight colours in the template's focus
            // trigger.
            Setters.Add(new Setter(FrameworkElement.FocusVisualStyleProperty, null));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            // The getter runs once here, so every ComboBox using this style instance shares one
            // template object.
            Setters.Add(new Setter(Control.TemplateProperty, ComboBoxControlTemplate));
            // HandledEventsToo makes the handler run even after an inner element, such as the
            // ToggleButton, has already marked the MouseDown event as handled.
            Setters.Add(new EventSetter(UIElement.MouseDownEvent, new MouseButtonEventHandler(OpenDropDown)) { HandledEventsToo = true });
        }
        static void OpenDropDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks that start on an inner element open the list, not clicks raised on the
            // ComboBox itself. SetCurrentValue changes the value without replacing any binding on
            // IsDropDownOpen.
            if (e.OriginalSource != sender)
                ((ComboBox)sender).SetCurrentValue(ComboBox.IsDropDownOpenProperty, true);
        }
        ControlTemplate ComboBoxControlTemplate
        {
            get
            {
                ControlTemplate template = new ControlTemplate(typeof(ComboBox));
                template.VisualTree = GetComboBoxGridFrameworkElementFactory;
                Trigger enableTrigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
                // Control.ForegroundProperty and TextElement.ForegroundProperty are the same
                // dependency property, so this setter competes with the white foreground set in
                // the focus trigger.
                enableTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.DisabledBrush));
                Trigger forcusTrigger = new Trigger { Property = UIElement.IsKeyboardFocusedProperty, Value = true };
                // The target names in these setters must match the Name values given to the
                // factories further down: "TextBlock", "Border", "Label" and "ToggleButton".
                forcusTrigger.Setters.Add(new Setter(TextBlock.BackgroundProperty, SystemColors.MenuHighlightBrush, "TextBlock"));
                forcusTrigger.Setters.Add(new Setter(Control.BackgroundProperty, SystemColors.MenuHighlightBrush, "Border"));
                forcusTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.White, "Label"));
                forcusTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "Border"));
                forcusTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "ToggleButton"));
                // No target name is given, so this setter changes the ComboBox's own foreground,
                // which its content inherits. Text therefore turns white on the highlight colour.
                forcusTrigger.Setters.Add(new Setter(TextElement.ForegroundProperty, Brushes.White));
                Trigger highTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
                highTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "Border"));
                highTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "ToggleButton"));
                // A mouse-down anywhere on the root "Grid" opens the list by animating
                // IsDropDownOpen to true at time zero. The animation does not hold the value; the
                // MouseDown handler sets it, so the ComboBox can set it back to false.
                EventTrigger openTrigger = new EventTrigger(UIElement.MouseDownEvent) { SourceName = "Grid" };
                {
                    BooleanAnimationUsingKeyFrames animation = new BooleanAnimationUsingKeyFrames();
                    Storyboard storyboard = new Storyboard { FillBehavior = FillBehavior.Stop };
                    Storyboard.SetTargetProperty(animation, new PropertyPath("IsDropDownOpen"));
                    DiscreteBooleanKeyFrame keyFrame = new DiscreteBooleanKeyFrame();
                    // A key time of zero applies the true value as soon as the storyboard starts,
                    // without any visible animation.
                    keyFrame.SetValue(DiscreteBooleanKeyFrame.KeyTimeProperty, KeyTime.FromTimeSpan(new TimeSpan(0)));
                    keyFrame.SetValue(DiscreteBooleanKeyFrame.ValueProperty, true);
                    animation.KeyFrames.Add(keyFrame);
                    storyboard.Children.Add(animation);
                    openTrigger.Actions.Add(new BeginStoryboard { Storyboard = storyboard });
                }
                template.Triggers.Add(forcusTrigger);
                template.Triggers.Add(highTrigger);
                template.Triggers.Add(openTrigger);
                // The disabled trigger is added last, so it wins over the focus trigger when both
                // set the foreground. A disabled but focused box therefore uses the disabled
                // brush, not white.
                template.Triggers.Add(enableTrigger);
                return template;
            }
        }
        FrameworkElementFactory GetComboBoxGridFrameworkElementFactory
        {
            get
            {
                // The name "Grid" is what the openTrigger's SourceName refers to. Renaming this
                // factory would stop that trigger from finding its source.
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Grid));
                elementFactory.Name = "Grid";
                // The columns are added to the Grid when it is loaded.
                elementFactory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(AddColumns));

                // Children are drawn in the order they are appended. The ContentPresenter has no
                // column set, so it falls into column 0 and sits on top of the Border. The Popup
                // comes last.
                elementFactory.AppendChild(GetComboBoxBorderFrameworkElementFactory);
                elementFactory.AppendChild(GetComboBoxToggleButtonFrameworkElementFactory);

                elementFactory.AppendChild(GetComboBoxContentPresenterFrameworkElementFactory);
                elementFactory.AppendChild(GetComboBoxPopupFrameworkElementFactory);
                return elementFactory;
            }
        }
        /// <summary>
        /// Loaded can fire again, for example after the element is reparented. The Count check
        /// stops a second pair of columns from being added.
        /// </summary>
        static void AddColumns(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null || grid.ColumnDefinitions.Count > 0) { return; }
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // A star weight of 0 gives this column no share of the free space, so it stays at its
            // 14-pixel minimum, which is the arrow border's fixed width. Column 0, with the
            // default star weight of 1, takes the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 14.0, Width = new GridLength(0, GridUnitType.Star) });
        }
        FrameworkElementFactory GetComboBoxBorderFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Border));
                elementFactory.Name = "Border";
                elementFactory.SetValue(Grid.ColumnProperty, 0);
                // The right edge has zero thickness, so this border joins the toggle button's
                // border without drawing a double line.
                elementFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1, 1, 0, 1));
                elementFactory.SetBinding(Border.BorderBrushProperty, new Binding { Path = new PropertyPath("BorderBrush"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(FrameworkElement.HeightProperty, new Binding { Path = new PropertyPath("Height"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.AppendChild(GetComboBoxLabelFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetComboBoxLabelFrameworkElementFactory
        {
            get
            {
                // This inner Border carries the name "Label", which the focus trigger targets to
                // set its border brush.
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Border));
                elementFactory.Name = "Label";
                elementFactory.SetValue(Grid.ColumnProperty, 0);
                elementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                elementFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                elementFactory.SetValue(Border.BorderBrushProperty, Brushes.White);
                elementFactory.AppendChild(GetComboBoxTextBlockFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetComboBoxTextBlockFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(TextBlock));
                elementFactory.Name = "TextBlock";
                elementFactory.SetValue(Grid.ColumnProperty, 0);
                elementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                // The transparent foreground hides this TextBlock's own text. The visible
                // selection comes from the ContentPresenter drawn above it, while the TextBlock
                // supplies the background area that the focus trigger repaints.
                elementFactory.SetValue(TextBlock.ForegroundProperty, Brushes.Transparent);
                elementFactory.SetValue(TextBlock.BackgroundProperty, Brushes.White);
                // The TextBlock binds to SelectedValue, not SelectionBoxItem, so it can show a
                // different value than the ContentPresenter when SelectedValuePath is set.
                elementFactory.SetBinding(TextBlock.TextProperty, new Binding { Path = new PropertyPath("SelectedValue"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                return elementFactory;
            }
        }
        FrameworkElementFactory GetComboBoxToggleButtonFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(ToggleButton));
                elementFactory.Name = "ToggleButton";
                elementFactory.SetValue(Grid.ColumnProperty, 1);
                elementFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                // The button takes no focus, so keyboard focus stays on the ComboBox and the
                // IsKeyboardFocused trigger keeps applying.
                elementFactory.SetValue(UIElement.FocusableProperty, false);
                // In Hover mode the button raises Click as soon as the pointer moves over it,
                // without any press.
                elementFactory.SetValue(ButtonBase.ClickModeProperty, ClickMode.Hover);
                elementFactory.SetValue(ToggleButton.TemplateProperty, GetToggleButtonTemplate);
                elementFactory.SetBinding(Control.BorderBrushProperty, new Binding { Path = new PropertyPath("BorderBrush"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(FrameworkElement.HeightProperty, new Binding { Path = new PropertyPath("Height"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                return elementFactory;
            }
        }
        ControlTemplate GetToggleButtonTemplate
        {
            get
            {
                ControlTemplate template = new ControlTemplate(typeof(ToggleButton));
                template.VisualTree = GetToggleButtonGridFrameworkElementFactory;
                Trigger enableTrigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
                // The target name "Path" matches the arrow factory below, so a disabled button
                // shows the arrow in the disabled brush.
                enableTrigger.Setters.Add(new Setter(Shape.FillProperty, Settings.DisabledBrush, "Path"));
                template.Triggers.Add(enableTrigger);
                return template;
            }
        }
        FrameworkElementFactory GetToggleButtonGridFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Grid));
                // Inside this nested template, TemplatedParent is the ToggleButton, not the
                // ComboBox. The ToggleButton's border brush and height are in turn bound to the
                // ComboBox.
                elementFactory.SetBinding(Panel.BackgroundProperty, new Binding { Path = new PropertyPath("Background"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.AppendChild(GetToggleButtonBorderFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetToggleButtonBorderFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Border));
                // A width of 14 matches the MinWidth of the Grid's second column, so the arrow box
                // fills that column exactly.
                elementFactory.SetValue(FrameworkElement.WidthProperty, 14.0);
                elementFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                elementFactory.SetBinding(Border.BorderBrushProperty, new Binding { Path = new PropertyPath("BorderBrush"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(Border.BorderThicknessProperty, new Binding { Path = new PropertyPath("BorderThickness"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.AppendChild(GetToggleButtonPathFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetToggleButtonPathFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Path));
                elementFactory.Name = "Path";
                elementFactory.SetValue(Shape.FillProperty, Brushes.Black);
                elementFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                elementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                // The points (0,0), (3.5,4) and (7,0) form a downward-pointing triangle 7 units
                // wide and 4 tall.
                elementFactory.SetValue(Path.DataProperty, Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z"));
                return elementFactory;
            }
        }
        FrameworkElementFactory GetComboBoxContentPresenterFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(ContentPresenter));
                elementFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                elementFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 5, 0));
                elementFactory.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding { Path = new PropertyPath("HorizontalContentAlignment"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                // SelectionBoxItem, together with its template and the ItemTemplateSelector, is
                // what the ComboBox provides for showing the current selection in the closed box.
                elementFactory.SetBinding(ContentPresenter.ContentProperty, new Binding { Path = new PropertyPath("SelectionBoxItem"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding { Path = new PropertyPath("SelectionBoxItemTemplate"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding { Path = new PropertyPath("ItemTemplateSelector"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                return elementFactory;
            }
        }
        FrameworkElementFactory GetComboBoxPopupFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Popup));
                elementFactory.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
                elementFactory.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
                elementFactory.SetValue(Popup.AllowsTransparencyProperty, true);
                elementFactory.SetValue(UIElement.FocusableProperty, false);
                elementFactory.SetValue(Popup.PopupAnimationProperty, PopupAnimation.None);
                // Popup.IsOpen binds two-way by default, so when the popup closes itself, for
                // example on a click outside, IsDropDownOpen is written back to false.
                elementFactory.SetBinding(Popup.IsOpenProperty, new Binding { Path = new PropertyPath("IsDropDownOpen"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.AppendChild(GetPopupGridFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetPopupGridFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Grid));
                elementFactory.SetValue(FrameworkElement.SnapsToDevicePixelsProperty, true);
                // Binding MinWidth to the ComboBox's ActualWidth makes the list at least as wide
                // as the box. The MaxHeight binding caps its height, and the ScrollViewer scrolls
                // anything past that.
                elementFactory.SetBinding(FrameworkElement.MinWidthProperty, new Binding { Path = new PropertyPath("ActualWidth"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(FrameworkElement.MaxHeightProperty, new Binding { Path = new PropertyPath("MaxDropDownHeight"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.AppendChild(GetPopupBorderFrameworkElementFactory);
                // The Border and the ScrollViewer share the Grid's single cell. The Border is
                // appended first, so it draws the background and frame behind the list.
                elementFactory.AppendChild(GetPopupScrollViewerFrameworkElementFactory);
                return elementFactory;
            }
        }
        FrameworkElementFactory GetPopupBorderFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(Border));
                elementFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
                elementFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(0));
                elementFactory.SetBinding(Border.BackgroundProperty, new Binding { Path = new PropertyPath("Background"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                elementFactory.SetBinding(Border.BorderBrushProperty, new Binding { Path = new PropertyPath("BorderBrush"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                return elementFactory;
            }
        }
        FrameworkElementFactory GetPopupScrollViewerFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory elementFactory = new FrameworkElementFactory(typeof(ScrollViewer));
                {
                    elementFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 0, 0, 0));
                    elementFactory.SetValue(FrameworkElement.SnapsToDevicePixelsProperty, true);
                }
                FrameworkElementFactory itemsHost = new FrameworkElementFactory(typeof(StackPanel));
                {
                    // IsItemsHost tells the ComboBox to place its generated items in this panel.
                    // Without it the drop-down would show no items.
                    itemsHost.SetValue(StackPanel.IsItemsHostProperty, true);
                    // Contained mode makes arrow-key navigation stop at the first and last items
                    // instead of moving focus out of the list.
                    itemsHost.SetValue(KeyboardNavigation.DirectionalNavigationProperty, KeyboardNavigationMode.Contained);
                }
                elementFactory.AppendChild(itemsHost);
                return elementFactory;
            }
        }
    }
}
