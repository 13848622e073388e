/*
 * Produces a DataGridCell style derived from a bound base style that routes drag enter, leave,
 * over and drop on each cell to a given VoiceSectionDataGrid. It takes the same three values as
 * AutoCellStyleConverter but adds no press or hover handlers.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Core
{
    internal class CellStyleConverter : IMultiValueConverters
    {

        public CellStyleConverter()
            : base(3, null)
        {
        }
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                // Each of the three slots is checked for its exact type; a missing or differently
                // typed value returns DefaultValue.
                if (!this.VerifyValues(values) || values[0]?.GetType() != typeof(Style) || values[1]?.GetType() != typeof(VoiceSectionDataGrid) || values[2]?.GetType() != typeof(Boolean))
                    return this.DefaultValue;
                Style baseStyle = values[0] as Style;
                VoiceSectionDataGrid section = values[1] as VoiceSectionDataGrid;
                Boolean isReadOnly = (Boolean)values[2];
                if ((baseStyle == null) || section == null || baseStyle.TargetType != typeof(DataGridCell))
                    return this.DefaultValue;
                // A fresh style per conversion ties the handlers to this grid instance, while
                // BasedOn keeps every setter of the base style.
                var style = new Style(typeof(DataGridCell)) { BasedOn = baseStyle };
                style.Setters.Add(new EventSetter(UIElement.DragEnterEvent, new DragEventHandler(section.DataGridCellDragEnter)));
                style.Setters.Add(new EventSetter(UIElement.DragLeaveEvent, new DragEventHandler(section.DataGridCellDragLeave)));
                style.Setters.Add(new EventSetter(UIElement.DragOverEvent, new DragEventHandler(section.DataGridCellDragOver)));
                style.Setters.Add(new EventSetter(UIElement.DropEvent, new DragEventHandler(section.DataGridCellDrop)));
                return style;
            }
            catch
            {
                return this.DefaultValue;
            }
        }
    }
}
