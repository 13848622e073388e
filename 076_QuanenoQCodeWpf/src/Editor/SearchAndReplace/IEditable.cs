/*
 * Search direction, where Forward is 1 and Backward is 2, and the search or replace mode.
 */
namespace Quaneno.QCode.Wpf.Editor.SearchAndReplace
{
    public enum SearchAndReplaceDirection
    {
        Forward = 1,
        Backward
    }

    enum SearchAndReplaceMode
    {
        Search,
        Replace,
    }
}
