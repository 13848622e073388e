/*
 * Pairs a device result with the conduct mode it came from. DebugService raises these through its
 * static OnExecused event.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// 執行結果
    /// </summary>
    public class ExecuseResult
    {
        /// <summary>
        /// 傳回值
        /// </summary>
        public IDeviceResult Result { get; }
        /// <summary>
        /// 執行模式
        /// </summary>
        public ConductMode Mode { get; }
        public ExecuseResult(IDeviceResult result, ConductMode mode)
        {
            Result = result;
            Mode = mode;
        }
    }
}
