/*
 * Edit actions in the action window, valued 0 to 15; values 10 to 15 name changes to the selected
 * range, either inward, outward, or moving one side left or right.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public enum EditType
    {
        None = 0,
        Previous = 1,
        Next = 2,
        SetCursorLineOffset = 3,
        SetSelectedRange = 4,
        ZoomIn = 5,
        ZoomOut = 6,
        NodeMoved = 7,
        StartValueChanged = 8,
        DeleteKey = 9,
        SelectedRangeInward = 10,
        SelectedRangeOutward = 11,
        SelectedRangeLeftSideToLeft = 12,
        SelectedRangeLeftSideToRight = 13,
        SelectedRangeRightSideToLeft = 14,
        SelectedRangeRightSideToRight = 15,
    }
}
