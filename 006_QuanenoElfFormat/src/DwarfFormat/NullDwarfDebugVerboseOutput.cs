/*
 * A verbose-output sink that ignores every message, so tracing calls in the line-program actions
 * produce no output.
 */
namespace Quaneno.ElfFormat.DwarfFormat {
    internal class NullDwarfDebugVerboseOutput : IDwarfDebugVerboseOutput {
        public void Verbose(string category, string message) {
        }
        public void Verbose(string category, string messageFormat, params object[] args) {
        }
    }
}
