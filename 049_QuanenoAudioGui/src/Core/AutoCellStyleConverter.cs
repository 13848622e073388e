/*
 * Builds a new DataGridCell style on each binding evaluation. The style inherits a bound base
 * style and routes each cell's press, drag-and-drop and, in read-only mode, hover events to
 * handlers on one VoiceSectionDataGrid. The three bound values are the base style, the grid and a
 * read-only flag. A mismatch or any exception yields DefaultValue instead of a style.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Core
{
    internal class AutoCellStyleConverter : IMultiValueConverters
    {

        public AutoCellStyleConverter()
            : base(3, null)
        {
        }
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                // The GetType comparisons require the exact types, so a subclass of Style or of
                // the grid is rejected as well.
                if (!this.VerifyValues(values) || values[0]?.GetType() != typeof(Style) || values[1]?.GetType() != typeof(VoiceSectionDataGrid) || values[2]?.GetType() != typeof(Boolean))
                    return this.DefaultValue;
                Style baseStyle = values[0] as Style;
                VoiceSectionDataGrid section = values[1] as VoiceSectionDataGrid;
                Boolean isReadOnly = (Boolean)values[2];
                // BasedOn needs a base whose target type fits DataGridCell; an incompatible base
                // would fail once the style is applied, so it is refused here.
                if ((baseStyle == null) || section == null || baseStyle.TargetType != typeof(DataGridCell))
                    return this.DefaultValue;
                var style = new Style(typeof(DataGridCell)) { BasedOn = baseStyle };
                style.Setters.Add(new EventSetter(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(section.DataGridCellPreviewMouseLeftButtonDown)));
                style.Setters.Add(new EventSetter(UIElement.DragEnterEvent, new DragEventHandler(section.DataGridCellDragEnter)));
                style.Setters.Add(new EventSetter(UIElement.DragLeaveEvent, new DragEventHandler(section.DataGridCellDragLeave)));
                style.Setters.Add(new EventSetter(UIElement.DragOverEvent, new DragEventHandler(section.DataGridCellDragOver)));
                style.Setters.Add(new EventSetter(UIElement.DropEvent, new DragEventHandler(section.DataGridCellDrop)));
                // Hover handlers are added only in read-only mode, on top of the press and
                // drag-and-drop handlers that apply in both modes.
                if (isReadOnly)
                {
                    style.Setters.Add(new EventSetter(UIElement.MouseEnterEvent, new MouseEventHandler(section.DataGridCellMouseEnter)));
                    style.Setters.Add(new EventSetter(UIElement.MouseLeaveEvent, new MouseEventHandler(section.DataGridCellMouseLeave)));
                }
                return style;
            }
            catch
            {
                return this.DefaultValue;
            }
        }
    }
}
