/*
 * Value type holding one LowPC/HighPC address pair. Copies are independent, and only this assembly
 * can set the values.
 */
namespace Quaneno.ElfFormat
{
    [System.Diagnostics.DebuggerDisplay("CDebugInfoPcRange {LowPC}~{HighPC}")]
    public struct CDebugInfoPcRange
    {
        #region Properties

        public uint HighPC { get; internal set; }

        public uint LowPC { get; internal set; }

        #endregion Properties
    }
}
