using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// Receives the errors and warnings the compiler and the linker report during make.
    /// </summary>
    public interface INDS32MsgHandler
    {
        void OnMessage(NDS32MsgSource src, MessageSeverity level, string filename, int line_number, string message);
    }
}
