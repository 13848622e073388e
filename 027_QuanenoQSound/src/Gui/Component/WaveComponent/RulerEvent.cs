/*
 * Display modes for the horizontal and vertical rulers, unit and status selectors, and callbacks
 * that report a mode change, a new text value, the base line position or a selection given as
 * start and length.
 */
namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    internal enum HorizontalRulerMode{ Sample, Second, Time }
    internal enum VerticalRulerMode { Percentage, DB }
    internal enum UnitType { Second, Time, Samples, Percent, DB }
    internal enum SelectedItemType { Start, End, Length }
    internal enum StatusItemType { Start, End, Length }

    internal delegate void HRulerModeChangedEventHandle(HorizontalRulerMode mode);
    internal delegate void VRulerModeChangedEventHandle(VerticalRulerMode mode);
    internal delegate void ValueChangeEventHandle(string Text);
    internal delegate void BaseLineChangedEventHandle(int baseLinePosition);
    internal delegate void SelectedAreaChangedEventHandle(int baseLinePosition, int length);
}
