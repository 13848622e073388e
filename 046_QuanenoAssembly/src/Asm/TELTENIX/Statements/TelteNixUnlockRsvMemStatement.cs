/*
 * Sets UnlockRsvMem in the configuration, so .org statements processed afterwards skip the
 * reserved address check. It takes no argument and writes its listing line.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixUnlockRsvMemStatement : AbstractStatement
    {
        public TelteNixUnlockRsvMemStatement(ISrcLoc location) : base(location){ }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.Config.UnlockRsvMem = true;
            context.ListingWriter.Write(Location);
        }
    }
}
