/*
 * Holds debugger settings as public fields with their default values; no behaviour is attached
 * here.
 */
namespace Debugger
{
    public class Options
    {
        public bool EnableJustMyCode = true;
        public bool StepOverAllProperties = false;
        public bool StepOverSingleLineProperties = false;
        public bool StepOverNoSymbols = true;
        public bool StepOverDebuggerAttributes = true;
        public bool StepOverFieldAccessProperties = true;

        public bool Verbose = false;
        /// <summary>
        /// Defaults to an empty array, not null.
        /// </summary>
        public string[] SymbolsSearchPaths = new string[0];
    }
}
