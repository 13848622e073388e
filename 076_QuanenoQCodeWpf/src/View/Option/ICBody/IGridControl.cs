/*
 * Declares a single call asking a grid control to scroll into view.
 */
namespace Quaneno.QCode.Wpf.View.Option.ICBody
{
    interface IGridControl
    {
        void ScrollToView();
    }
}
