/*
 * A DataGrid of the project's voice-recognition sections, with six fixed columns, three of them
 * editable in place. It copies its selection into a bindable dependency property. A double-click
 * on a row runs the view model's double-click command for this section kind, and the Delete key
 * runs the remove command. Both commands are looked up in ViewModel.Commands when the input
 * happens.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// The voice recognition sections: file, label, adaptation, alignment, padding and size.
    /// </summary>
    public class CyberonVoiceRecognitionDataGrid : absDataGrid
    {
        /// <summary>
        /// Registered with a null default, so it stays null until the first selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register(nameof(SelectedItemsList), typeof(IList), typeof(CyberonVoiceRecognitionDataGrid), new PropertyMetadata(null));

        public CyberonVoiceRecognitionDataGrid()
        {
            // Rows come only from the bound list: no columns are generated, and the grid itself
            // neither adds nor deletes rows.
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            SelectionMode = DataGridSelectionMode.Extended;

            // The star width gives the file name column whatever width the other columns leave.
            Columns.Add(new DataGridTextColumn { Header = ColumnType.FileName.GetDescription(), Binding = new Binding(nameof(CyberonVoiceRecognition_Section.FileName)) { Mode = BindingMode.OneWay }, IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            Columns.Add(new DataGridTextColumn { Header = ColumnType.Label.GetDescription(), Binding = new Binding(nameof(CyberonVoiceRecognition_Section.Label)) { Mode = BindingMode.OneWay }, IsReadOnly = true });
            // Bound two-way through the converter, so ticking the box writes Enable or Disable
            // back to VRAdapt.Value.
            Columns.Add(new DataGridCheckBoxColumn { Header = "Adapt", Binding = new Binding("VRAdapt.Value") { Mode = BindingMode.TwoWay, Converter = new SwitchTypeToBooleanConverter() } });
            // Alignment and Padding are edited as text and written back through their Value
            // properties.
            Columns.Add(new DataGridTextColumn { Header = "Alignment", Binding = new Binding("Alignment.Value") { Mode = BindingMode.TwoWay } });
            Columns.Add(new DataGridTextColumn { Header = "Padding", Binding = new Binding("Padding.Value") { Mode = BindingMode.TwoWay } });
            Columns.Add(new DataGridTextColumn { Header = ColumnType.RomSize.GetDescription(), Binding = new Binding(nameof(CyberonVoiceRecognition_Section.RomSize)) { Mode = BindingMode.OneWay }, IsReadOnly = true });

            SelectionChanged += (sender, args) => { SelectedItemsList = SelectedItems; };
        }

        /// <summary>
        /// Bindable mirror of SelectedItems, refreshed on every SelectionChanged.
        /// </summary>
        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // A double-click on a row replaces that section's file.
            if (ViewModel == null || !(ContainerFromElement(this, e.OriginalSource as DependencyObject) is DataGridRow row))
                return;
            // Reached only for a click inside a row: ContainerFromElement walks up from the
            // clicked element to its DataGridRow, and a click on a header or on empty space finds
            // none and returns early.
            var command = ViewModel.Commands[MenuItemType.CyberonVoiceRecognitionSection_MouseDoubleClick].Command;
            // The [window, index] shape is the one the double-click commands expect; GetIndex is
            // the row's position in the grid.
            var parameter = new object[] { Window.GetWindow(this), row.GetIndex() };
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Delete runs the remove command when it accepts this grid.
            if (e.Key != Key.Delete || ViewModel == null)
                return;
            var command = ViewModel.Commands[MenuItemType.CyberonVoiceRecognitionSection_Remove].Command;
            // Here the grid itself is the parameter, not the window used by the double-click.
            if (command.CanExecute(this))
            {
                command.Execute(this);
                // The key is marked handled only when the command actually runs; otherwise Delete
                // passes on.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows the adaptation switch as a check box.
        /// </summary>
        private class SwitchTypeToBooleanConverter : IValueConverter
        {
            /// <summary>
            /// Only SwitchType.Enable shows as ticked; any other value, null included, shows as
            /// unticked.
            /// </summary>
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => value is Quaneno.Bin.Core.Options.SwitchType type && type == Quaneno.Bin.Core.Options.SwitchType.Enable;

            /// <summary>
            /// Only a boxed true maps to Enable; false or null maps to Disable.
            /// </summary>
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => value is true ? Quaneno.Bin.Core.Options.SwitchType.Enable : Quaneno.Bin.Core.Options.SwitchType.Disable;
        }
    }
}
