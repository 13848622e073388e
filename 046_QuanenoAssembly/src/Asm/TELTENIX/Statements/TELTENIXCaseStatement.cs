/*
 * Accepts a case directive, and its only effect is to check the argument.
 */
using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXCaseStatement : AbstractStatement
    {
        private readonly IdToken value;
        
        public TELTENIXCaseStatement(ISrcLoc location, IdToken value) : base(location)
        {
            this.value = value;
        }

        /// <summary>
        /// Only the keywords on and off pass, in any letter case. Any other word produces E00151 at
        /// this location, and nothing else changes.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            //没啥用，只是为了兼容
            if (value.Text.Equals("on", StringComparison.OrdinalIgnoreCase) == false &&
                value.Text.Equals("off", StringComparison.OrdinalIgnoreCase) == false)
            {
                context.AddMessage(Location, MessageCode.E00151, value.Text);
            }
        }
    }
}
