/*
 * Accepts every listing call and every macro rollback call and does nothing with them, so the
 * assembler can make the same calls when no listing is wanted.
 */
namespace Quaneno.Assembly.Asm.Listings
{
    /// <summary>
    /// Both interfaces are met with empty bodies; Dispose releases nothing, because no stream is
    /// held.
    /// </summary>
    internal class NullListingWriter : IListingWriter, IMacroRollBackable
    {
        public void WriteMessage(string message)
        {
            
        }

        public void EnterMacroDefine()
        {
            
        }

        public void LeaveMacroDefine()
        {
            
        }

        public void EnterMacroExpand()
        {
            
        }

        public void LeaveMacroExpand()
        {
            
        }

        public void WriteLatter(string s)
        {
            
        }

        public void Seperator()
        {
            
        }

        public void IncTabLevel()
        {
            
        }

        public void DecTabLevel()
        {
            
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

        public void Dispose()
        {
            
        }

        public void BeginMacro()
        {
            
        }

        /// <summary>
        /// Since nothing is recorded, rolling back or accepting a macro leaves no state to restore.
        /// </summary>
        public void RollBackMacro()
        {
            
        }

        public void AcceptMacro()
        {
            
        }
    }
}
