/*
 * Lists the modes reported by IDebugger.Mode and passed to its RaiseModeChage callback.
 */
namespace Quaneno.QCode.Wpf.Service
{
    public enum DebugMode
    {
        None,
        FreeRun,
        Debug
    }
}
