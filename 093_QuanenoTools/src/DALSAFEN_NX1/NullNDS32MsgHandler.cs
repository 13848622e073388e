/*
 * Discards every message; InvokeMakeInDirectory uses it when no handler is passed.
 */
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    class NullNDS32MsgHandler: INDS32MsgHandler
    {
        public void OnMessage(NDS32MsgSource src, MessageSeverity level, string filename, int line_number, string message) { }
    }
}
