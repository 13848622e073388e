/*
 * Wraps a DataGridColumnHeader style for check-box columns in a style whose template is built in
 * code. The template is a Border holding a Grid, with a ContentPresenter in column 0 and a
 * collapsed resize Thumb in column 1. Convert takes the base header style and an is-check-box
 * flag, and returns DefaultValue for other columns or bad input. The Grid's two columns are added
 * by AddHeaderColumns when the Grid loads.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Wrapping Basedon DataGridColumnHeader's Template and Style to DataGridCheckBoxColumnHeaderStyle
    /// </summary>
    internal class DataGridCheckBoxColumnHeaderStyleConverter : IMultiValueConverters
    {
        #region Constructor

        public DataGridCheckBoxColumnHeaderStyleConverter() : base(2, null) { }

        #endregion

        #region Implementation of IMultiValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[0] must be exactly a Style and values[1] a boxed bool.
                if (!VerifyValues(values) || (values[0]?.GetType() != typeof(Style) || values[1].GetType() != typeof(bool)))
                    return DefaultValue;

                Style dataGridColumnHeaderStyle = values[0] as Style;
                bool isCheckBoxColumn = (bool)values[1];
                // Only check-box columns get a style here, and the default value is returned for others.
                if (dataGridColumnHeaderStyle == null || !isCheckBoxColumn || dataGridColumnHeaderStyle.TargetType !=
                    typeof(DataGridColumnHeader))
                    return DefaultValue;

                // BasedOn keeps the base style's other setters; the Template setter added at the
                // end replaces only the template.
                Style handlerPropertyStyle = new(typeof(DataGridColumnHeader))
                {
                    BasedOn = dataGridColumnHeaderStyle
                };

                #region Template

                // The FrameworkElementFactory tree becomes the header's visual tree when WPF
                // applies the template.
                ControlTemplate controlTemplate = new(typeof(DataGridColumnHeader));

                #region -/Border

                FrameworkElementFactory borderTemplate = new(typeof(Border));

                // Height, BorderBrush and Background follow the header itself through
                // TemplatedParent bindings.
                borderTemplate.SetBinding(FrameworkElement.HeightProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("Height"),
                });
                // Only the right and bottom edges are drawn, one unit thick.
                borderTemplate.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
                borderTemplate.SetBinding(Border.BorderBrushProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("BorderBrush"),
                });
                borderTemplate.SetBinding(Border.BackgroundProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("Background"),
                });

                #region --/Grid

                // ColumnDefinitions is not a dependency property, so the factory cannot set it.
                // The Loaded handler fills it instead, and until then the Grid has a single
                // implicit column.
                FrameworkElementFactory cellGridTemplate = new(typeof(Grid));

                #region Rows & Columns

                // The header's columns are added to the Grid when it is loaded.
                cellGridTemplate.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(AddHeaderColumns));

                #endregion

                #region ---/ContentPresenter

                // A ContentPresenter in a ControlTemplate with a target type shows the header's
                // Content by default. Its alignment and pixel snapping come from the header.
                FrameworkElementFactory cellContentPresenterTemplate = new(typeof(ContentPresenter));
                cellContentPresenterTemplate.SetValue(Grid.ColumnProperty, 0);
                cellContentPresenterTemplate.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("HorizontalContentAlignment"),
                });
                cellContentPresenterTemplate.SetBinding(FrameworkElement.SnapsToDevicePixelsProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("SnapsToDevicePixels"),
                });
                cellContentPresenterTemplate.SetBinding(FrameworkElement.VerticalAlignmentProperty, new Binding
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Path = new PropertyPath("VerticalContentAlignment"),
                });

                cellGridTemplate.AppendChild(cellContentPresenterTemplate);

                #endregion

                #region ---/Thumb

                FrameworkElementFactory thumbRightHeaderGripperTemplate = new(typeof(Thumb));
                // DataGridColumnHeader looks up a template part by this name to use as its right
                // resize gripper.
                thumbRightHeaderGripperTemplate.SetValue(FrameworkElement.NameProperty, "PART_RightHeaderGripper");
                thumbRightHeaderGripperTemplate.SetValue(Grid.ColumnProperty, 1);
                thumbRightHeaderGripperTemplate.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                thumbRightHeaderGripperTemplate.SetValue(FrameworkElement.WidthProperty, 1.0);
                thumbRightHeaderGripperTemplate.SetValue(Control.BorderThicknessProperty, new Thickness(1));
                // Collapsed, so the gripper takes no space and can't be hit, even though the
                // SizeWE cursor is set.
                thumbRightHeaderGripperTemplate.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                thumbRightHeaderGripperTemplate.SetValue(FrameworkElement.CursorProperty, Cursors.SizeWE);
                thumbRightHeaderGripperTemplate.SetValue(Control.BorderBrushProperty, Brushes.Transparent);

                cellGridTemplate.AppendChild(thumbRightHeaderGripperTemplate);

                #endregion

                borderTemplate.AppendChild(cellGridTemplate);

                #endregion

                controlTemplate.VisualTree = borderTemplate;

                #endregion

                // The template replaces the one the base style would supply.
                handlerPropertyStyle.Setters.Add(new Setter(Control.TemplateProperty, controlTemplate));

                #endregion

                return handlerPropertyStyle;
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion

        /// <summary>
        /// Gives the template Grid a star column for the content and an auto column for the
        /// gripper.
        /// </summary>
        private static void AddHeaderColumns(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            // Loaded can fire again when the header re-enters the visual tree, and this check
            // keeps the columns from being added twice.
            if (grid == null || grid.ColumnDefinitions.Count > 0) { return; }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
        }
    }
}
