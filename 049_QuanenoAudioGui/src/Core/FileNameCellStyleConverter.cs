/*
 * Derives a DataGridCell style for the file-name column from a base cell style and a
 * VoiceSectionDataGrid. The derived style adds a tooltip and sends the four drag-and-drop events
 * to the grid's handlers. Inputs of the wrong exact type, or a base style that does not target
 * DataGridCell, give DefaultValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Wrapping Basedon DataGridCell's Style to FileNameCellStyle
    /// </summary>
    internal class FileNameCellStyleConverter : IMultiValueConverters
    {
        #region Constructor

        public FileNameCellStyleConverter() : base(2, null) { }

        #endregion

        #region Implementation of IMultiValueConverters

        /// <summary>
        /// Convert to Style
        /// </summary>
        /// <returns>DefaultValue: Exception, Others: Save Style Success</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // GetType() equality rejects subclasses of Style and of VoiceSectionDataGrid.
                if (!VerifyValues(values) || values[0] == null || values[0].GetType() != typeof(Style) ||
                    values[1].GetType() != typeof(VoiceSectionDataGrid))
                    return DefaultValue;

                Style dataGridCellStyle = values[0] as Style;
                VoiceSectionDataGrid dataGrid = values[1] as VoiceSectionDataGrid;
                if (dataGridCellStyle == null || dataGrid == null || dataGridCellStyle.TargetType != typeof(DataGridCell))
                    return DefaultValue;

                // BasedOn keeps the base cell style; the setters here only add to it.
                Style handlerPropertyStyle = new(typeof(DataGridCell))
                {
                    BasedOn = dataGridCellStyle,
                    Setters =
                    {
                        new Setter(FrameworkElement.ToolTipProperty, new Binding("Path.Value")),
                        new EventSetter(UIElement.DragEnterEvent, new DragEventHandler(dataGrid.DataGridCellDragEnter)),
                        new EventSetter(UIElement.DragLeaveEvent, new DragEventHandler(dataGrid.DataGridCellDragLeave)),
                        new EventSetter(UIElement.DragOverEvent, new DragEventHandler(dataGrid.DataGridCellDragOver)),
                        new EventSetter(UIElement.DropEvent, new DragEventHandler(dataGrid.DataGridCellDrop))
                    }
                };

                return handlerPropertyStyle;
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
