using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    /// <summary>
    /// Receives what the assembler's console lines report: errors and warnings, and progress.
    /// </summary>
    public interface INyasmConsoleMessageHandler : IProgressHandler
    {
        void ErrorMessage(NyasmConsoleError msg);
    }
}
