/*
 * Builds a fresh DataGridCell style on each binding update. It layers foreground brushes, a
 * selection trigger, and click, drag and optional hover handlers from the given
 * VoiceSectionDataGrid on top of the bound cell style. Any input that is rejected or throws yields
 * DefaultValue instead.
 */
namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Core;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// MultiValueConverter that takes 5
///   [0] : The binded Cell Style : Can be null. (<see cref="Style"/>)
///   [1] : Foreground Color. (<see cref="Brush"/>)
///   [2] : Selected Foreground Color. (<see cref="Brush"/>)
///   [3] : parent for events.
///   [4] : <see cref="bool"/> to also add the mouse enter/leave events.
/// </summary>
/// <returns>
/// A <see cref="Style"/> with setters, including desired <see cref="Brush"/> and <see cref="EventSetter"/>.
/// </returns>
internal class ForegroundAutoCellStyleConverter : IMultiValueConverters {

    public ForegroundAutoCellStyleConverter() : base(5, null) { }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        try {
            // The style, grid and flag must have these exact runtime types. A null in slot 3
            // throws here and is caught below, which also returns DefaultValue.
            if(!VerifyValues(values) || values[0]?.GetType() != typeof(Style) || values[3].GetType() != typeof(VoiceSectionDataGrid) || values[4]?.GetType() != typeof(bool)) return DefaultValue;
            Style? inStyle = values[0] as Style;
            Brush? foreBrush = values[1] as Brush;
            Brush? inSelectedForegroundBrush = values[2] as Brush;
            VoiceSectionDataGrid? dataGrid = values[3] as VoiceSectionDataGrid;
            bool mouseHover = (bool)values[4];

            // Either brush may be null, but not both. The input style must target DataGridCell so
            // it can serve as BasedOn for the new DataGridCell style.
            if(inStyle is null || (foreBrush is null && inSelectedForegroundBrush is null) || dataGrid is null || inStyle.TargetType != typeof(DataGridCell)) return DefaultValue;
            // The missing brush copies the other one, so when only the selected brush is given,
            // the cell uses it in both states.
            foreBrush ??= inSelectedForegroundBrush;
            inSelectedForegroundBrush ??= foreBrush;

            // A new style is built on every call rather than editing the bound one, and BasedOn
            // keeps the bound style's own setters.
            Style style = new(typeof(DataGridCell)) { BasedOn = inStyle };

            style.Setters.Add(new EventSetter(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(dataGrid.DataGridCellPreviewMouseLeftButtonDown)));
            style.Setters.Add(new Setter(Control.ForegroundProperty, foreBrush));
            // This trigger overrides the plain foreground setter only while the cell is selected.
            style.Triggers.Add(new Trigger { Property = DataGridCell.IsSelectedProperty, Value = true, Setters = { new Setter(Control.ForegroundProperty, inSelectedForegroundBrush) } });
            // Drag and drop events on every cell are routed to the grid's handlers.
            style.Setters.Add(new EventSetter(UIElement.DragEnterEvent, new DragEventHandler(dataGrid.DataGridCellDragEnter)));
            style.Setters.Add(new EventSetter(UIElement.DragLeaveEvent, new DragEventHandler(dataGrid.DataGridCellDragLeave)));
            style.Setters.Add(new EventSetter(UIElement.DragOverEvent, new DragEventHandler(dataGrid.DataGridCellDragOver)));
            style.Setters.Add(new EventSetter(UIElement.DropEvent, new DragEventHandler(dataGrid.DataGridCellDrop)));
            // Hover handlers are attached only when the fifth input is true.
            if(mouseHover) {
                style.Setters.Add(new EventSetter(UIElement.MouseEnterEvent, new MouseEventHandler(dataGrid.DataGridCellMouseEnter)));
                style.Setters.Add(new EventSetter(UIElement.MouseLeaveEvent, new MouseEventHandler(dataGrid.DataGridCellMouseLeave)));
            }
            return style;
        }
        catch {
            return DefaultValue;
        }
    }
}
