/*
 * Reads an on or off value, in any letter case, into a local flag and writes the listing line. Any
 * other value counts as off with no message. The flag is not used beyond this method.
 */
using System;

using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXSmartStatement : AbstractStatement
    {
        private readonly IdToken value;

        public TELTENIXSmartStatement(ISrcLoc location, IdToken value) : base(location)
        {
            this.value = value;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            bool smart;
            if (value.Text.Equals("on", StringComparison.OrdinalIgnoreCase))
            { smart = true;}
            else if (value.Text.Equals("off", StringComparison.OrdinalIgnoreCase))
            { smart = false;}
            else { smart = false; }
            context.ListingWriter.Write(Location);
        }
    }
}
