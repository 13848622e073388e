/*
 * Plain record of one inlined call: its name, the caller's file, line and column, and a
 * LowPC/HighPC address pair. Its setters are internal, so only this assembly fills it in.
 */
namespace Quaneno.ElfFormat
{
    /// <summary>
    /// CDebugInfoInlineSubroutine
    /// 函式內嵌模組
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("CDebugInfoInlineSubroutine {Name}")]
    public class CDebugInfoInlineSubroutine
    {
        #region Properties

        public string callerFileName { get; internal set; }

        public uint callerLineNumber { get; internal set; }

        public uint callerColumnNumber { get; internal set; }

        public uint HighPC { get; internal set; }

        public uint LowPC { get; internal set; }

        public string Name { get; internal set; }

        #endregion Properties
    }
}
