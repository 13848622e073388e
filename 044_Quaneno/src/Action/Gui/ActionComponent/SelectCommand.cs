/*
 * Names the commands that move a selection's edges inward, outward, left or right.
 */
namespace Quaneno.Action.Gui.ActionComponent
{
    #region Enumeration
    public enum SelectCommand
    {
        AdjustSelectionInward,
        AdjustSelectionOutward,
        LeftSideToLeft,
        LeftSideToRight,
        RightSideToLeft,
        RightSideToRight
    }
    #endregion
}
