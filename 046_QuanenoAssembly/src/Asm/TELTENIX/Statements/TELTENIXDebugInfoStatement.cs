/*
 * Only validates its argument. Any value other than on or off, in any letter case, reports E00151
 * with the given text. Valid values change nothing, and no listing line is written.
 */
using System;

using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXDebugInfoStatement : AbstractStatement
    {
        private readonly IdToken value;

        public TELTENIXDebugInfoStatement(ISrcLoc location, IdToken value) : base(location)
        {
            this.value = value;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (!value.Text.Equals("on", StringComparison.OrdinalIgnoreCase) &&
                !value.Text.Equals("off", StringComparison.OrdinalIgnoreCase))
            {
                context.AddMessage(Location, MessageCode.E00151, value.Text);
            }
        }
    }
}
