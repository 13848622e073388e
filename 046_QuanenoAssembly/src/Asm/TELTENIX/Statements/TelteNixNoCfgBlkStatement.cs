/*
 * Sets the NoCfgBlk flag in the shared configuration and writes the listing line. Nothing in this
 * statement clears the flag again.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixNoCfgBlkStatement : AbstractStatement
    {
        public TelteNixNoCfgBlkStatement(ISrcLoc location) : base(location) { }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.Config.NoCfgBlk = true;
            context.ListingWriter.Write(Location);
        }
    }
}
