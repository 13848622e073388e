/*
 * Abstract base for debug-information providers. It holds the one shared piece of state, the
 * parsed flag exposed as AlreadyParsed, and leaves both ParseDebugInformation overloads and every
 * lookup to subclasses.
 */
namespace Debugger.DebugInfomation
{
    public abstract class DebugInformationProviderBase : IDebugInformationProvider
    {
        public bool AlreadyParsed 
        {
            get { return _alreadyParsed; }
            set { _alreadyParsed = value; }
        }

        public abstract bool ParseDebugInformation(string elfFileName);
        public abstract bool ParseDebugInformation(string listingFileName, string debugInfoFileName);
        public abstract bool GetDisassemblerInfo();
        public abstract bool GetSymbolInfo(string symbolName, out string value, out string type);
        public abstract bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);
        public abstract bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue);
        public abstract bool GetFileNameByIndex(int fileIndex, out string fileName);
        public abstract bool GetFileIndexByFileName(string fileName, out int fileIndex);

        /// <summary>
        /// Both shown subclasses set this from their parse result, and the public setter lets
        /// callers reset it.
        /// </summary>
        protected bool _alreadyParsed = false;
    }
}
