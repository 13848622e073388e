namespace Quaneno.Assembly.Asm.Listings
{
    /// <summary>
    /// Listing writer that writes nothing, put in place while the listing is off (".list off", the
    /// passes before pass 2, hidden labels). It keeps the writer it replaced, which UnWrap gives
    /// back; macro buffering and macro tags still reach that writer, so its state stays paired.
    /// </summary>
    internal class EmptyListingWriter : IListingWriter, IMacroRollBackable
    {
        private readonly IListingWriter _inner;

        public EmptyListingWriter(IListingWriter inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// The writer that was in use before this one; null when there was none.
        /// </summary>
        public IListingWriter UnWrap()
        {
            return _inner;
        }

        public void Write(IAddress address, ISrcLoc srcLoc, IListingData data)
        {
        }

        public void Write(ISrcLoc srcLoc, string message)
        {
        }

        public void Write(ISrcLoc srcLoc)
        {
        }

        public void WriteLatter(string s)
        {
        }

        public void Seperator()
        {
        }

        public void WriteMessage(string message)
        {
        }

        public void EnterMacroDefine()
        {
            _inner?.EnterMacroDefine();
        }

        public void LeaveMacroDefine()
        {
            _inner?.LeaveMacroDefine();
        }

        public void EnterMacroExpand()
        {
            _inner?.EnterMacroExpand();
        }

        public void LeaveMacroExpand()
        {
            _inner?.LeaveMacroExpand();
        }

        public void BeginMacro()
        {
            _inner?.BeginMacro();
        }

        public void RollBackMacro()
        {
            _inner?.RollBackMacro();
        }

        public void AcceptMacro()
        {
            _inner?.AcceptMacro();
        }
    }
}
